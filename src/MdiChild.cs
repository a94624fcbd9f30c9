/*
 * Shows one model document in an MDI child window by filling the client area with a hosted Control
 * and keeping the window caption in step with the parent document. The constructor registers the
 * form as the document's view and subscribes to the parent document's changed and path events,
 * which both rebuild the caption. SetCaption then passes the new text to any Notify_CaptionChanged
 * listener. On closing, a changed document goes through the main form's save prompt first, and the
 * main form is then told that the document closed.
 */
namespace ERWon
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.VisualBasic;

	/// <summary>
	/// Summary description for MdiChild.
	/// </summary>
	public class MdiChild : System.Windows.Forms.Form , IView
	{
		/// <summary>
		/// The caption and the close check read the ParentDocument of this element, not the element
		/// itself.
		/// </summary>
		private DocElement m_DocElement;
		public DocElement DocElement{
			get{return m_DocElement;}
		}

		private MainForm m_MainForm;
		private Control m_Control;

		public delegate void	CaptionChanged(MdiChild Sender, string strCaption);
		public CaptionChanged	Notify_CaptionChanged;

		private System.ComponentModel.Container components = null;

		public MdiChild(MainForm mainForm, DocElement Element)
		{
			m_MainForm = mainForm;
			m_DocElement=Element;

			Document doc = Element as Document;
			// Only a Document gets a view: for any other element the constructor stops after
			// storing the two fields.
			if(doc==null)return;

			doc.m_View=this;

			InitializeComponent();

			Bitmap bitmap = mainForm.Get_Toolbar().Images[9] as Bitmap;
			this.Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());		
				

			m_Control = new Control(mainForm, doc);
			m_Control.Dock = DockStyle.Fill;
			m_Control.Show();

			this.ResumeLayout(false);
			Controls.Add(m_Control);

			SetCaption();

			// The events come from the parent document, so edits anywhere in that document update
			// this caption.
			doc.ParentDocument().Notify_Changed += new Document.SetChanged(Document_SetChanged);
			doc.ParentDocument().Notify_PathChanged += new Document.SetPath(Document_SetPath);

			Activated+=new EventHandler(MdiChild_Activated);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(416, 326);
			this.ForeColor = System.Drawing.SystemColors.Window;
			this.Name = "MdiChild";
			this.Text = "ER Model";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClose);
		}
		#endregion

		private void Document_SetChanged(bool fModified)
		{
			SetCaption();
		}

		private void Document_SetPath(string Path)
		{
			SetCaption();
		}

		/// <summary>
		/// For example, path "model.erd" with unsaved changes gives "model.erd*", and no path with
		/// no changes gives "(new model)".
		/// </summary>
		public void SetCaption()
		{
			string strCaption;

			//Set Title
			if(m_DocElement.ParentDocument().strPath==null)
				strCaption="(new model)";
			else
				strCaption=m_DocElement.ParentDocument().strPath;

			if(m_DocElement.ParentDocument().Changed)
				strCaption+="*";
			
			Text= strCaption;
			
			if(Notify_CaptionChanged != null)
				Notify_CaptionChanged(this, this.Text);
		}

		public void Repaint()
		{
			m_Control.Invalidate();
		}
			
		private void OnClose(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The save prompt runs only for changed documents; Cancel, or a save that did not
			// happen, keeps the window open.
			if(m_DocElement.ParentDocument().Changed && !m_MainForm.PromptSave(this))
			{
				e.Cancel = true;
				return;
			}
			// This runs only when the close goes ahead, after any save has happened.
			m_MainForm.DocumentClosed(m_DocElement.ParentDocument());
		}

		private void MdiChild_Activated(object sender, System.EventArgs e)
		{
			// Each activation redraws the hosted control.
			Repaint();
		}
	}
}
