/*
 * Draws a document at a zoom factor inside a scrollable canvas and turns mouse and keyboard input
 * into calls on the IControlCallbacks object. Every mouse point goes through
 * RelativeMousePosition, which removes the scroll offset and divides by the zoom, so the callbacks
 * always get document coordinates. A left press is dispatched on the toolbar button the callback
 * reports. With the selection tool, the press picks a box or line and may start a move or a
 * resize, capturing the mouse. m_PickedBox, m_fMoving and m_fResizing carry that state through the
 * following moves to the release, which ends the operation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ERWon
{
    public partial class Control : UserControl
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Box creation, picking, moving and resizing go through this object; arrow-key nudging in
        /// DragSelected changes boxes directly.
        /// </summary>
        private IControlCallbacks m_Callback;
        private IDocument m_Document;
        private IBox m_PickedBox;
        private ILine m_PickedLine;
        private bool m_fMoving = false;
        private bool m_fResizing;
        /// <summary>
        /// Rebuilt on every paint from the boxes only, so lines do not enlarge the scroll area.
        /// </summary>
        private Rectangle m_DocumentBounds = new Rectangle();
        /// <summary>
        /// Scale from document units to pixels: 1 is actual size, and the zoom tools double, halve
        /// or reset it.
        /// </summary>
        private float _zoom = 1;

        public Control(IControlCallbacks Callback, IDocument Document)
        {
            InitializeComponent();
            // With double buffering each frame is drawn off-screen first, and AllPaintingInWmPaint
            // skips the separate background erase; OnPaint clears the background itself.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            m_Callback = Callback;
            m_Document = Document;
            this.BackColor = System.Drawing.Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AutoScroll = true;
            this.ForeColor = SystemColors.Window;
            this.Name = "Control";
            this.Size = new System.Drawing.Size(150, 112);
            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.Paint += new PaintEventHandler(OnPaint);
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.DoubleClick += new EventHandler(Control_DoubleClick);
            this.MouseMove += new MouseEventHandler(OnMouseMove);
            this.MouseDown += new MouseEventHandler(OnMouseDown);
        }

        /// <summary>
        /// Walks from the end of the list, where the element painted last and so on top sits, so
        /// the topmost hit wins.
        /// </summary>
        private IDocumentElement GetPicked(System.Collections.ArrayList List, Point pt)
        {
            for (int i = List.Count - 1; i >= 0; i--)
            {
                IDocumentElement Element = (IDocumentElement)List[i];
                if (Element.Hit(pt.X, pt.Y)) return Element;
            }
            return null;
        }

        private IDocumentElement GetPicked(System.Collections.ArrayList List, MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            return GetPicked(List, p);
        }

        /// <summary>
        /// Each selected box moves by the same delta, in document units.
        /// </summary>
        private void DragSelected(int iDeltaX, int iDeltaY)
        {
            foreach (IBox Box in m_Document.Boxes)
                if (((DocElement)Box).Selected)
                {
                    Box.X0 += iDeltaX; Box.X1 += iDeltaX;
                    Box.Y0 += iDeltaY; Box.Y1 += iDeltaY;
                }
        }

        /// <summary>
        /// Brings the scrollbars up to date with the document's bounds, so that the scroll area
        /// reaches every box at the current zoom.
        /// </summary>
        private void Update_Scrollbars()
        {
            // The empty starting rectangle sits at the origin, so the union always reaches back to
            // (0,0). A single 80x90 box at (100,50) gives bounds up to (180,140), and at zoom 2 a
            // scroll size of 360x280.
            m_DocumentBounds = new Rectangle();
            foreach (IBox Box in m_Document.Boxes)
                m_DocumentBounds = Rectangle.Union(m_DocumentBounds, new Rectangle(Box.Left, Box.Top, Box.Width, Box.Height));
            AutoScrollMinSize = new Size(Convert.ToInt32(m_DocumentBounds.Right * _zoom), Convert.ToInt32(m_DocumentBounds.Bottom * _zoom));
        }

        private void OnPaint(object Sender, PaintEventArgs Args)
        {

            Update_Scrollbars();

            Args.Graphics.Clear(m_Document.Background);

            System.Drawing.Drawing2D.Matrix ma = new System.Drawing.Drawing2D.Matrix();

            // The scale is set first and the translation is prepended, so the scroll offset, given
            // in pixels, is divided by the zoom. At zoom 2 a scroll position of (-100,0) shifts
            // the drawing by -50 document units, which is -100 pixels on screen.
            ma.Scale(_zoom, _zoom, System.Drawing.Drawing2D.MatrixOrder.Append);

            Args.Graphics.Transform = ma;
            ma.Dispose();
            System.Drawing.Point ap = AutoScrollPosition;
            Args.Graphics.TranslateTransform(ap.X / _zoom, ap.Y / _zoom);

            // Lines are painted before boxes, so boxes cover line ends; the document then draws
            // its own selection frame last.
            foreach (ILine Line in m_Document.Lines)
                Line.Draw(Args.Graphics);

            foreach (IBox Box in m_Document.Boxes)
                Box.Draw(Args.Graphics);

            m_Document.Draw(Args.Graphics, this);
        }

        /// <summary>
        /// Only the left button acts. The entity, comment, non-identifying relationship and zoom
        /// tools call Toolbar_Reset after one click, so they act once, while the selection tool
        /// stays active.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // A click gives the canvas the keyboard focus, so the arrow keys reach OnKeyDown.
            Focus();

            // Left Click
            if (e.Button == MouseButtons.Left)
                switch (m_Callback.BotaoSelecionado())
                {

                    case botao_toolbar.Add_Entity:
                        Click_AddEntity(e);
                        m_Callback.Toolbar_Reset();
                        break;

                    case botao_toolbar.SelectionTool:
                        Click_SelectionTool(e);
                        break;

                    case botao_toolbar.Add_NonIdentifying_Relationship:
                        Click_Add_NonIdentifying_Relationship(e);
                        m_Callback.Toolbar_Reset();
                        break;

                    case botao_toolbar.Add_Comment:
                        Click_AddComment(e);
                        m_Callback.Toolbar_Reset();
                        break;

                    case botao_toolbar.Zoom_Inc:
                        Click_Zoom_Inc(e);
                        m_Callback.Toolbar_Reset();
                        break;
                    case botao_toolbar.Zoom_Dec:
                        Click_Zoom_Dec(e);
                        m_Callback.Toolbar_Reset();
                        break;
                    case botao_toolbar.Zoom_Clear:
                        Click_Zoom_Clear(e);
                        m_Callback.Toolbar_Reset();
                        break;
                    case botao_toolbar.Add_Identifying_Relationship:
                        break;

                }

        }

        /// <summary>
        /// A left release ends whichever operation the press began and sends the release point in
        /// document coordinates; other buttons just release the capture.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);

            if (e.Button == MouseButtons.Left)
            {
                // Since any one of these things could have happened
                if (m_fMoving)
                {
                    m_Callback.DocControl_DragEnd(p.X, p.Y);
                    m_PickedBox = null;
                    m_fMoving = false;
                }
                else if (m_fResizing)
                {
                    m_Callback.DocControl_ResizeEnd(p.X, p.Y);
                    m_PickedBox = null;
                    m_fResizing = false;
                }
            }
            else
                Capture = false;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {

            Point p = RelativeMousePosition(e.X, e.Y);

            // If we have captured the mouse, we must be doing something.
            // Think Editor->Drag = Control->Movement

            if (Capture)
            {
                // Capture is set only when the selection tool picks a box, so moves without a
                // picked box do nothing; each forwarded move repaints the whole control.
                if (m_fMoving)
                    m_Callback.DocControl_DragContinue(p.X, p.Y);
                else if (m_fResizing)
                    m_Callback.DocControl_ResizeContinue(m_PickedBox, p.X, p.Y);
                Invalidate();
            }

        }

        private void Click_AddEntity(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            IBox Box = new Entity();
            m_Callback.DocControl_CreateBox(m_Document, Box, p.X, p.Y);
        }

        private void Click_AddComment(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            m_Callback.DocControl_CreateBox(m_Document, new CommentBox(), p.X, p.Y);
        }

        private void Click_Add_NonIdentifying_Relationship(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            ILine Line = new Line();
            Line.Document = m_Document;
            m_Callback.DocControl_CreateLine(m_Document, Line, p.X, p.Y);
        }

        /// <summary>
        /// The scroll range is recomputed at the new zoom before the position is set, so the new
        /// position is not limited to the old range. The clicked point times the old zoom becomes
        /// the scroll offset: at zoom 1, a click on (200,100) gives zoom 2 and scrolls to pixel
        /// (200,100), putting document point (100,50) at the top-left.
        /// </summary>
        private void Click_Zoom_Inc(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            float z = _zoom;
            _zoom *= 2;
            Update_Scrollbars();
            AutoScrollPosition = new Point(Convert.ToInt32(p.X * z), Convert.ToInt32(p.Y * z));
            Invalidate();
        }

        /// <summary>
        /// The scroll range is not recomputed here, so the position is set against the old range
        /// until the next paint rebuilds it. At zoom 2, a click on document point (100,50) gives
        /// zoom 1 and asks for pixel (200,100).
        /// </summary>
        private void Click_Zoom_Dec(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            float z = _zoom;
            _zoom /= 2;
            AutoScrollPosition = new Point(Convert.ToInt32(p.X * z), Convert.ToInt32(p.Y * z));
            Invalidate();
        }

        private void Click_Zoom_Clear(MouseEventArgs e)
        {
            Point p = RelativeMousePosition(e.X, e.Y);
            float z = _zoom;
            _zoom = 1;
            AutoScrollPosition = new Point(Convert.ToInt32(p.X * z), Convert.ToInt32(p.Y * z));
            Invalidate();
        }

        /// <summary>
        /// fSingle is false only when exactly Control or exactly Shift is held, so Ctrl+Shift
        /// counts as a single pick. A box under the point takes precedence over a line there.
        /// </summary>
        private void Click_SelectionTool(MouseEventArgs e)
        {

            Point p = RelativeMousePosition(e.X, e.Y);
            // Figure out what the user clicked on
            bool fSingle = ((ModifierKeys != Keys.Control) && (ModifierKeys != Keys.Shift));
            m_PickedBox = GetPicked(m_Document.Boxes, e) as IBox;
            m_PickedLine = GetPicked(m_Document.Lines, e) as ILine;
            m_fMoving = false;

            // If there's a box, we can either move it around, or
            // resize it
            if (m_PickedBox != null)
            {
                // A handle click resizes only a box that is already selected; on an unselected box
                // it picks and drags like any other click.
                Box_Corner Corner = m_PickedBox.GetCorner(p.X, p.Y);
                if ((((DocElement)m_PickedBox).Selected) && (!Corner.Equals(Box_Corner.None)))
                {
                    m_fResizing = true;
                    m_Callback.DocControl_ResizeBegin(m_Document, m_PickedBox, Corner, p.X, p.Y);
                }
                else
                {
                    m_fMoving = true;
                    m_Callback.DocControl_BoxPicked(m_PickedBox, fSingle);
                    m_Callback.DocControl_DragBegin(m_Document, p.X, p.Y);
                }

                // Capture is what lets OnMouseMove forward the drag or resize.
                Capture = true;
            }
            else if (m_PickedLine != null)
                m_Callback.DocControl_LinePicked(m_PickedLine, fSingle);
            else
                m_Callback.DocControl_DocumentPicked(m_Document, fSingle);

        }

        /// <summary>
        /// Selected boxes move 3 document units per key press, which is 3 times the zoom in pixels.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // drag/nudge the selected box.
            switch (e.KeyCode)
            {
                case Keys.Left:
                    DragSelected(-3, 0);
                    Invalidate();
                    break;
                case Keys.Right:
                    DragSelected(3, 0);
                    Invalidate();
                    break;
                case Keys.Up:
                    DragSelected(0, -3);
                    Invalidate();
                    break;
                case Keys.Down:
                    DragSelected(0, 3);
                    Invalidate();
                    break;
            }
        }

        /// <summary>
        /// Without this, WinForms treats the arrow keys as navigation keys and OnKeyDown never sees
        /// them.
        /// </summary>
        protected override bool IsInputKey(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }

        /// <summary>
        /// Only an Entity opens the editor, since any other box becomes null through the as Entity
        /// cast. The callback must be the MainForm, or the cast for the dialog throws. Refresh
        /// repaints at once after the modal dialog closes.
        /// </summary>
        private void Control_DoubleClick(object sender, EventArgs e)
        {

            // The hit test uses the current cursor position, because a DoubleClick event carries
            // no coordinates; it is taken into document units as a click is.
            Point p = PointToClient(MousePosition);
            m_PickedBox = GetPicked(m_Document.Boxes, RelativeMousePosition(p.X, p.Y)) as Entity;
            if (m_PickedBox != null)
            {
                frmEditEntity ent = new frmEditEntity(m_PickedBox as Entity, (MainForm)m_Callback, m_Document);
                ent.ShowDialog();
                ent.Dispose();
                Refresh();
            }



        }

        /// <summary>
        /// AutoScrollPosition is zero or negative, so subtracting it adds the scroll offset; the
        /// result is divided by the zoom and rounded by Convert.ToInt32. Mouse (50,40) with scroll
        /// (-100,0) at zoom 2 gives (75,20).
        /// </summary>
        private Point RelativeMousePosition(int X, int Y)
        {
            int x = Convert.ToInt32((X - this.AutoScrollPosition.X) / _zoom);
            int y = Convert.ToInt32((Y - this.AutoScrollPosition.Y) / _zoom);
            return new Point(x, y);
        }

        /// <summary>
        /// The whole area is invalidated because the document's selection frame is laid out from
        /// the client rectangle.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.Invalidate();
            base.OnResize(e);
        }
    }
}
