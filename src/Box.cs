/*
 * Holds a rectangular diagram element as two corner points, (m_X0, m_Y0) at the top-left and
 * (m_X1, m_Y1) at the bottom-right, and derives the width, height and edge properties from them.
 * Subclasses supply a count of numbered handle points and their positions. Hit testing,
 * resize-corner lookup and handle drawing all loop over IDs 1 to SpecialPoints. Text layout takes
 * two calls: SizeToFitText measures and stores the text size that DrawText later centres with, so
 * sizing must come first. GetObjectData writes the same fields that the serialization constructor
 * reads back and that CreateClipboardCopy copies.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ERWon
{
    // Reusable abstract classes for drawing GUI elements

    [Serializable]
    [DefaultProperty("EntityName")]
    public abstract class Box : DocElement, IBox, IDocumentElement, ISerializable
    {
        /// <summary>
        /// Handle IDs are 1-based: every loop runs from 1 to this count, and 0 means that no handle
        /// was hit.
        /// </summary>
        [Browsable(false)]
        public abstract uint SpecialPoints { get; }
        public abstract void Draw(Graphics g);
        public abstract Point GetSpecialPoint(uint ConnectionID);

        /// <summary>
        /// In this class these are read only by the constructor, to set the starting size;
        /// SizeToFitText clamps to 25, not to these.
        /// </summary>
        public int m_MinHeight = 40, m_MinWidth = 40;
        /// <summary>
        /// Zero until SizeToFitText runs. In that case DrawText puts the text's top-left corner at
        /// the box centre, e.g. (20,20) for a 40x40 box at the origin.
        /// </summary>
        private Size m_TextSize = new Size();
        protected string m_strText;

        // Box Dimensions
        protected int m_X0, m_X1, m_Y0, m_Y1;

        /// <summary>
        /// Setting X0 alone moves only the left edge, so the width changes; Drag moves both edges
        /// together.
        /// </summary>
        [Category("Position"), Description ("X coordinate of the Box's position")]
        public int X0
        {
            get { return m_X0; }
            set { m_X0 = value; }
        }

        [Browsable(false)]
        public int X1 { get { return m_X1; } set { m_X1 = value; } }

        [Category("Position"), Description ("Y coordinate of the Box's position")]
        public int Y0
        {
            get { return m_Y0; }
            set { m_Y0 = value; }
        }

        [Browsable(false)]
        public int Y1 { get { return m_Y1; } set { m_Y1 = value; } }

        /// <summary>
        /// Width is not stored: the setter keeps the left edge fixed and moves X1, e.g. X0 = 10
        /// with Width = 30 gives X1 = 40.
        /// </summary>
        [Category("Position"), Description ("Width of the Box")]
        public int Width { get { return m_X1 - m_X0; } set { m_X1 = m_X0 + value; } }
        [Category("Position"), Description ("Height of the Box")]
        public int Height { get { return m_Y1 - m_Y0; } set { m_Y1 = m_Y0 + value; } }

        [Category("Appearance"), Description("Text of the Box")]
        [Browsable(false)]
        public virtual string Text
        {
            get { return m_strText; }
            set { m_strText = value; }
        }

        [Browsable(false)]
        public int Left { get { return m_X0; } }

        [Browsable(false)]
        public int Right { get { return m_X1; } }

        [Browsable(false)]
        public int Top { get { return m_Y0; } }

        [Browsable(false)]
        public int Bottom { get { return m_Y1; } }

        protected Color m_Foreground = Color.White;
        protected Color m_Background = Color.Blue;

        public Color Foreground
        {
            get { return m_Foreground; }
            set { m_Foreground = value; }
        }

        public Color Background
        {
            get { return m_Background; }
            set { m_Background = value; }
        }

        /// <summary>
        /// The corners start at zero, so the box spans (0,0) to (40,40) until a subclass or caller
        /// moves it.
        /// </summary>
        public Box()
        {
            // Reasonable defaults
            Height = m_MinHeight;
            Width = m_MinWidth;
            m_strText = "";
        }

        protected Box(SerializationInfo Info, StreamingContext Context) : base(Info, Context)
        {
            m_X0 = Info.GetInt32("X0");
            m_Y0 = Info.GetInt32("Y0");
            m_X1 = Info.GetInt32("X1");
            m_Y1 = Info.GetInt32("Y1");
            m_strText = Info.GetString("Text");

            // If reading or parsing a colour entry throws, the colour falls back to the same value
            // the field initialisers give.
            try { m_Foreground = Util.StringToColor(Info.GetString("ColorForeground")); }
            catch { m_Foreground = Color.White; } // Backwards compatability

            try { m_Background = Util.StringToColor(Info.GetString("ColorBackground")); }
            catch { m_Background = Color.Blue; }

        }

        /// <summary>
        /// Keys must match those read in the serialization constructor; colours are written as
        /// strings through Util.ColorToString, the form Util.StringToColor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo Info, StreamingContext Context)
        {
            base.GetObjectData(Info, Context);
            Info.AddValue("X0", m_X0);
            Info.AddValue("Y0", m_Y0);
            Info.AddValue("X1", m_X1);
            Info.AddValue("Y1", m_Y1);
            Info.AddValue("Text", m_strText);
            Info.AddValue("ColorForeground", Util.ColorToString(m_Foreground));
            Info.AddValue("ColorBackground", Util.ColorToString(m_Background));
        }

        /// <summary>
        /// Both corners shift by the same delta, so the size is kept.
        /// </summary>
        public override void Drag(int iDeltaX, int iDeltaY)
        {
            m_X0 += iDeltaX;
            m_X1 += iDeltaX;
            m_Y0 += iDeltaY;
            m_Y1 += iDeltaY;
        }

        /// <summary>
        /// Handles are tried first, so a point on a handle counts even where it lies on or outside
        /// an edge. The interior test is strict, so X equal to Right is not inside.
        /// </summary>
        public virtual bool Hit(int X, int Y)
        {
            if (HitSpecialPoint(X, Y) > 0)
                return true;
            else if ((X > Left) && (X < Right) && (Y < Bottom) && (Y > Top))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the lowest-numbered handle that Util.HitTest accepts, so overlapping handles
        /// resolve to the smaller ID; returns 0 when none does.
        /// </summary>
        public virtual UInt32 HitSpecialPoint(int X, int Y)
        {
            for (uint i = 1; i <= SpecialPoints; i++)
                if (Util.HitTest(GetSpecialPoint(i), X, Y))
                    return i;
            return 0;
        }
        /// <summary>
        /// Maps handle IDs clockwise from the top-left corner, the order Entity.GetSpecialPoint
        /// uses; a miss or an ID above 8 gives None.
        /// </summary>
        public virtual Box_Corner GetCorner(int X, int Y)
        {
            switch (HitSpecialPoint(X, Y))
            {
                case 1: return Box_Corner.TopLeft;
                case 2: return Box_Corner.Top;
                case 3: return Box_Corner.TopRight;
                case 4: return Box_Corner.Right;
                case 5: return Box_Corner.BottomRight;
                case 6: return Box_Corner.Bottom;
                case 7: return Box_Corner.BottomLeft;
                case 8: return Box_Corner.Left;
                default: return Box_Corner.None;
            }
        }

        /// <summary>
        /// Both measurements are of the same text, so the box becomes twice the text size, half of
        /// it padding, and at least 25 on each side: text measuring 30x16 gives 60x32, and 10x8
        /// gives 25x25.
        /// </summary>
        public void SizeToFitText(Graphics g, string text)
        {
            Size sSizeEmpty = g.MeasureString(text, ms_Font).ToSize();
            m_TextSize = g.MeasureString(text, ms_Font).ToSize();
            Width = m_TextSize.Width + sSizeEmpty.Width;
            Height = m_TextSize.Height + sSizeEmpty.Height;
            Width = Math.Max(Width, 25);
            Height = Math.Max(Height, 25);
        }

        /// <summary>
        /// With the stored size, a 60x32 box at (0,0) and 30x16 text puts the text at (15,8).
        /// </summary>
        public void DrawText(Graphics g, Brush Color)
        {
            StringFormat Format = new StringFormat(StringFormatFlags.NoClip);
            // Text is centred in the box, using the size stored by the most recent SizeToFitText
            // call.
            g.DrawString(m_strText, ms_Font, Color,
                X0 + (Width - m_TextSize.Width) / 2, Y0 + (Height - m_TextSize.Height) / 2, Format);
        }

        /// <summary>
        /// Each handle is drawn as a small filled square centred on its point.
        /// </summary>
        protected void DrawSpecialPoints(Graphics g)
        {
            for (uint i = 1; i <= SpecialPoints; i++)
            {
                Point pt = GetSpecialPoint(i);
                DrawSpecialPoint(g, pt.X, pt.Y);
            }
        }

        /// <summary>
        /// Every box shares this font for both measuring and drawing, so SizeToFitText and DrawText
        /// agree on sizes.
        /// </summary>
        protected static Font ms_Font = new Font("Arial", 10);

        /// <summary>
        /// The base call makes a fresh instance of the runtime type. Parent and selection are not
        /// copied, so the copy starts unselected, with no parent, at the same coordinates.
        /// </summary>
        public override DocElement CreateClipboardCopy()
        {
            Box Copy = base.CreateClipboardCopy() as Box;
            Copy.m_X0 = m_X0;
            Copy.m_Y0 = m_Y0;
            Copy.m_X1 = m_X1;
            Copy.m_Y1 = m_Y1;
            Copy.m_strText = m_strText;
            Copy.Foreground = Foreground;
            Copy.Background = Background;
            return Copy;
        }
    }
}
