using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;

namespace ERWon
{
	/// <summary>
	/// Line contains the logic of which boxes are attached to which boxes.
	/// </summary>
	[Serializable()] public class Line : DocElement, ILine, IDocumentElement, ISerializable
	{
		// PROPERTIES


		/// <summary>
		/// Mutator and accessor for the Source property. There are only
		/// certain circumstances under which a Line should be allowed to have
		/// a source pointer.
		/// Should include error checking later. 
		/// </summary>
		[Browsable(false)]
		public IBox Source
		{
			get { return m_Source; }
			set 
			{
				// explicit conversion - BAD
				m_Source = value as Box;
			}
		}

		/// <summary>
		/// Mutator and accessor for the Destination property. There are only
		/// certain circumstances under which a Line should be allowed to have
		/// a destination pointer.
		/// 
		/// This should include error checking later.
		/// </summary>
		[Browsable(false)]
		public IBox Destination
		{
			get { return m_Destination; }
			set 
			{
				// explicit conversion... BADDDDDD
				m_Destination = value as Box;
			}
		}
		
		private Point m_SourcePoint = new Point();
		private Point m_DestinationPoint = new Point();

		[Browsable(false)]
		public  Point SourcePoint
		{
			get
			{ 
				// A connection ID of zero means the stored point is used. A nonzero ID follows the
				// box's special point.
				if ( m_Source != null && m_SourceConnectionID > 0 )
                    return m_Source.GetSpecialPoint( m_SourceConnectionID );
				else
					return m_SourcePoint;
			}
			// The stored point changes even while the line is attached. It only shows once the
			// connection ID is zero or the box is null.
			set { m_SourcePoint = value; }
		}

		[Browsable(false)]
		public  Point DestinationPoint
		{
			get
			{
				if ( m_Destination != null && m_DestinationConnectionID > 0 )
                    return m_Destination.GetSpecialPoint( m_DestinationConnectionID );
				else
					return m_DestinationPoint;
			}
			set { m_DestinationPoint = value; }
		}

		[ Description( "Name of the Box that this Line comes from" ) ]
		public  string SourceName
		{
			get 
			{
				if ( m_Source != null )
					return m_Source.Text;
				else
					return "";
			}
		}

		[ Description( "Name of the Box that this Line goes to" ) ]
		public  string DestinationName
		{
			get 
			{
				if ( m_Destination != null )
					return m_Destination.Text;
				else
					return "";
			}
		}

		[ Category("Appearance"),
		  Description( "Line Color" ) ]
		public Color Color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		[ Description( "Line Width" ),
		  Category("Appearance") ]
		public int Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		//RUNTIME

		/// <summary>
		/// The box that is the source of this relation.
		/// </summary>
		protected Box  m_Source;

		/// <summary>
		/// The box that is the destination of this relation.
		/// </summary>
		protected Box  m_Destination;

		public uint m_SourceConnectionID;
		public uint m_DestinationConnectionID;

		private Color m_Color;
		private int m_Width;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Line()
		{
			// Width defaults to 0. A zero-width GDI+ pen draws one pixel wide.
			m_Color = Color.Black;
		}


		/// <summary>
		/// Constructor used during deserialization.
		/// </summary>
		protected Line(SerializationInfo Info, StreamingContext Context) : base(Info, Context)
		{
			// The boxes are stored as object references, so the formatter keeps them identical to
			// the entries in the document's box list.
			m_Source = Info.GetValue("Source", typeof(object)) as Box;
			m_Destination = Info.GetValue("Destination", typeof(object)) as Box;

			m_SourceConnectionID = Info.GetUInt32( "SourceConnectionID" );

			m_SourcePoint.X = Info.GetInt32( "SourcePointX" );
			m_SourcePoint.Y = Info.GetInt32( "SourcePointY" );
		
			m_DestinationConnectionID = Info.GetUInt32( "DestinationConnectionID" );

			m_DestinationPoint.X = Info.GetInt32( "DestinationPointX" );
			m_DestinationPoint.Y = Info.GetInt32( "DestinationPointY" );
	
			// Must match the ColorToString format written in GetObjectData.
			m_Color = Util.StringToColor(Info.GetString("Color"));
			m_Width = Info.GetInt32("Width");
		}


		/// <summary>
		/// Method used during serialization.
		/// </summary>
		public override void GetObjectData(SerializationInfo Info, StreamingContext Context)
		{
			base.GetObjectData(Info, Context);

			Info.AddValue("Source", m_Source);
			Info.AddValue("Destination", m_Destination);

			Info.AddValue( "SourceConnectionID", m_SourceConnectionID );

			Info.AddValue( "SourcePointX", m_SourcePoint.X );
			Info.AddValue( "SourcePointY", m_SourcePoint.Y );

			Info.AddValue( "DestinationConnectionID", m_DestinationConnectionID );

			Info.AddValue( "DestinationPointX", m_DestinationPoint.X );
			Info.AddValue( "DestinationPointY", m_DestinationPoint.Y );
		
			Info.AddValue("Color", Util.ColorToString(m_Color));
			Info.AddValue("Width", m_Width);
		}

		// GENERAL

		/// <summary>
		/// changes the Box that is the source of this line, and set to which octant it attaches.
		/// </summary>
		public void SetSource(Box SourceBox, uint ConnectionID)
		{
			// Passing ID 0 keeps the box reference but draws from the stored SourcePoint.
			m_Source = SourceBox;
			m_SourceConnectionID = ConnectionID;
		}


		/// <summary>
		/// Changes the Box that is the destination of this line, and set to which octant it attaches.
		/// </summary>
		public void SetDestination(Box DestinationBox, uint ConnectionID)
		{
			m_Destination = DestinationBox;
			m_DestinationConnectionID = ConnectionID;
		}

		/// <summary>
		/// Gives a new line its stored end points: the source at (X, Y), the destination a short
		/// way off.
		/// </summary>
		public void Init(int X, int Y)
		{
			m_SourcePoint = new Point(X, Y);
			m_DestinationPoint = new Point(X + 60, Y + 40);
		}

		/// <summary>
		/// Determines if a point is within two pixels of the line.
		/// </summary>
		public bool Hit(int iX, int iY)
		{
			Point SourcePoint = this.SourcePoint;
			Point DestinationPoint = this.DestinationPoint;

			// The end points are tested first, using the square tolerance from Util.HitTest.
			if ( Util.HitTest(SourcePoint, iX, iY) == true )
				return true;

			if ( Util.HitTest(DestinationPoint, iX, iY) == true )
				return true;

			int X1 = SourcePoint.X;
			int Y1 = SourcePoint.Y;
			int X2 = DestinationPoint.X;
			int Y2 = DestinationPoint.Y;
			
			// Distance from the point to the line through both ends, computed as the absolute
			// cross product divided by the length. For ends (0,0),(10,0) and point (5,1): numer =
			// 10, denom = 10, distance = 1, which is a hit. A point beyond either end is off the
			// segment.
			double numer   = Math.Abs((X2 - X1) * (Y1 - iY) - (X1 - iX) * (Y2 - Y1));
			double denom   = Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));
			double shortestdist = numer / denom;
			double along = ((iX - X1) * (X2 - X1) + (iY - Y1) * (Y2 - Y1)) / (denom * denom);
			if (along < 0 || along > 1)
				return false;

			return shortestdist < Util.hittest_precision;
		}

		public void Draw(Graphics g)
		{
			Pen        pen = null;

			if (Selected)
				pen = new Pen( Util.Highlight(m_Color), m_Width + 3 );
			else
				pen = new Pen( m_Color, m_Width );

			Point sp = this.SourcePoint;
			Point dp = this.DestinationPoint;

			g.DrawLine(pen, sp.X, sp.Y, dp.X, dp.Y);
			pen.Dispose();

			DrawSpecialPoint(g,sp.X, sp.Y);
			DrawSpecialPoint(g,dp.X, dp.Y);

		}

		/// <summary>
		/// Make a copy of this line suitable for the clipboard.
		/// </summary>
		/// <returns></returns>
		public override DocElement CreateClipboardCopy()
		{
			// The copy refers to the same boxes, not to copies of them.
			Line Copy = base.CreateClipboardCopy() as Line;

			Copy.m_Source = m_Source;
			Copy.m_Destination = m_Destination;
			Copy.m_SourceConnectionID = m_SourceConnectionID;
			Copy.m_DestinationConnectionID = m_DestinationConnectionID;
			Copy.m_SourcePoint = m_SourcePoint;
			Copy.m_DestinationPoint = m_DestinationPoint;
			Copy.Color = Color;
			Copy.Width = Width;

			return Copy;
		}
	}
}
