using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ERWon
{
	[Serializable()] public class CommentBox: Box
	{

		// CONSTRUCTOR

		/// <summary>
		/// The default constructor.
		/// </summary>
		public CommentBox()
		{
			// The colours are fixed rather than stored. Both constructors set the same pair, so a
			// loaded comment box is always black on white.
			m_Foreground = Color.Black;
			m_Background = Color.White;
		}


		/// <summary>
		/// Constructor used during deserialization.
		/// </summary>
		protected CommentBox(SerializationInfo Info, StreamingContext Context) :
			base(Info, Context)
		{
			m_Foreground = Color.Black;
			m_Background = Color.White;
		}



		/// <summary>
		/// Method used during serialization.
		/// </summary>
		/// <param name="Info"></param>
		/// <param name="Context"></param>
		public override void GetObjectData(SerializationInfo Info, StreamingContext Context)
		{
			base.GetObjectData(Info, Context);
		}


		/// <summary>
		/// A comment is its text, so unlike other boxes it shows Text in the property grid.
		/// </summary>
		[Category("Appearance"), Description("Text of the comment")]
		[Browsable(true)]
		public override string Text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		//DRAW

		public override void Draw(Graphics g)
		{
			// The box is resized to fit its text first, so Left, Top, Width and Height below
			// reflect the text.
			SizeToFitText(g, m_strText);

			Brush  brushbg = null;
			Brush  brushfg = null;
			Pen    pen     = null;

			brushbg = new SolidBrush(m_Background);
			brushfg = new SolidBrush(m_Foreground);
			pen     = new Pen(m_Foreground, 2);

			g.FillRectangle(  brushbg, Left, Top, Width, Height );
			g.DrawRectangle(   pen,    Left, Top, Width, Height );
			DrawText(g, brushfg);
			brushbg.Dispose();
			brushfg.Dispose();
			pen.Dispose();

			if (Selected)
			{
				// The frame sits 6 px outside the left and top edges. It uses the highlight of the
				// document background so it contrasts with the canvas.
				Pen pSel = new Pen( Util.Highlight( this.Document.Background ), 1);
				g.DrawRectangle(pSel, Left - 5 - 1, Top - 5 - 1, Width + 5 + 5, Height + 5 + 5);
				pSel.Dispose();
			}
		}

		public override DocElement CreateClipboardCopy()
		{
			return base.CreateClipboardCopy();
		}

		/// <summary>
		/// Every ID gives the origin. A line shows its stored end point only while its connection
		/// ID is zero.
		/// </summary>
		public override Point GetSpecialPoint(uint ConnectionID)
		{
			return new Point(0, 0);
		}

		public override uint SpecialPoints
		{
			get { return 0; }
		}
	};

}
