/*
 * Hosts the diagram editor's main MDI window. It keeps the list of open documents, one selection
 * set bound to the property grid and shared by all windows, and a command processor that holds the
 * undo history. Child views report picks, drags, resizes and new shapes through the
 * IControlCallbacks methods. Picks change the selection directly. Drags, resizes, additions,
 * property edits, cut, paste and delete become command objects run by the processor. A drag or
 * resize spans three calls (Begin, Continue, End), and only End hands it to the processor.
 * Documents are read and written as SOAP-serialized Document graphs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Resources;

namespace ERWon
{
	public class MainForm : System.Windows.Forms.Form, IControlCallbacks
	{
		const string m_strCaption = "ERWon";
		const string m_strFileFilter = "ERWon Diagram Files (*.erd)|*.erd|All files (*.*)|*.*";
		/// <summary>
		/// Open documents: FileNew_Click and OpenFromStream add to this list, and DocumentClosed
		/// removes from it.
		/// </summary>
		ArrayList m_Documents = new ArrayList();
		/// <summary>
		/// The one undo/redo history for every window; Undo, Redo, the Edit menu texts and
		/// DocumentClosed all go through this instance.
		/// </summary>
		CommandProcessor m_CommandProcessor = new CommandProcessor();
		/// <summary>
		/// Built in the constructor around the property grid; DocControl_DragBegin reads the grid's
		/// SelectedObjects to learn what is selected.
		/// </summary>
		public DocSubset m_SelectionSet;
		/// <summary>
		/// The drag in progress between DocControl_DragBegin and DocControl_DragEnd; it is null
		/// when no drag is active, which the Continue and End handlers check.
		/// </summary>
		public Drag m_CurrentDrag;
		/// <summary>
		/// The resize in progress between DocControl_ResizeBegin and DocControl_ResizeEnd; it is
		/// null otherwise.
		/// </summary>
		public Resize m_CurrentResize;
		// Values the grid shows before an edit, by property name: Mono's PropertyValueChanged
		// gives the new value as OldValue.
		Hashtable m_OldPropertyValues = new Hashtable();
	
		
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		
		
		private System.Windows.Forms.ToolBarButton SelectionTool;
		private System.Windows.Forms.ToolBarButton Add_Entity;
		private System.Windows.Forms.ToolBarButton Add_NonIdentifying_Relationship;
		private System.Windows.Forms.ToolBarButton Add_Identifying_Relationship;
		private System.Windows.Forms.ToolBarButton Add_Comment;
		private System.Windows.Forms.ToolBarButton Zoom_Inc;
		private System.Windows.Forms.ToolBarButton Zoom_Dec;
		private System.Windows.Forms.ToolBarButton Zoom_Clear;
		
		/// <summary>
		/// Index of the pressed toolbar button, set by ToolBar_Click and Toolbar_Reset; it starts
		/// at 0, which maps to the selection tool.
		/// </summary>
		protected int botao_apertado;
		
		/// <summary>
		/// The cases follow the order in which InitializeComponent adds the buttons to toolBar1, so
		/// reordering the buttons changes what each index means; an index outside 0 to 7, such as
		/// -1 from IndexOf, yields None.
		/// </summary>
		public botao_toolbar BotaoSelecionado()
		{
			switch (botao_apertado)
			{
			case 0: return botao_toolbar.SelectionTool;
			case 1: return botao_toolbar.Add_Entity;
			case 2: return botao_toolbar.Add_NonIdentifying_Relationship;
			case 3: return botao_toolbar.Add_Identifying_Relationship;
			case 4: return botao_toolbar.Add_Comment;
			case 5: return botao_toolbar.Zoom_Inc;
			case 6: return botao_toolbar.Zoom_Dec;
			case 7: return botao_toolbar.Zoom_Clear;
			default: return botao_toolbar.None;
				
			}
		}
		
		private System.Windows.Forms.MainMenu mainMenu1;
		
		private System.Windows.Forms.ToolBar toolBar1;
		public System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.ImageList botoes_toolbar;
		private System.Windows.Forms.MenuItem File;
		private System.Windows.Forms.MenuItem New;
		private System.Windows.Forms.MenuItem Open;
		private System.Windows.Forms.MenuItem Save;
		private System.Windows.Forms.MenuItem SaveAs;
		private System.Windows.Forms.MenuItem Exit;
		private System.Windows.Forms.MenuItem Edit;
		private System.Windows.Forms.MenuItem Undo;
		private System.Windows.Forms.MenuItem Redo;
		private System.Windows.Forms.MenuItem Cut;
		private System.Windows.Forms.MenuItem Copy;
		private System.Windows.Forms.MenuItem Paste;
		private System.Windows.Forms.MenuItem Delete;
		private System.Windows.Forms.MenuItem SelectAll;
		private System.Windows.Forms.MenuItem Window;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.PropertyGrid m_Properties;
		private System.ComponentModel.IContainer components;

		public MainForm()
		{
			InitializeComponent();
			// Replaces the icon InitializeComponent loaded from resources with one made from image
			// 9 of the toolbar list.
			Bitmap bmp = botoes_toolbar.Images[9] as Bitmap; //creates an icon based on one of the bitmaps
			this.Icon = Icon.FromHandle(bmp.GetHicon());
			m_SelectionSet = new DocSubset(m_Properties); // not passed on clone
		}
		
		public ImageList Get_Toolbar() // easier for passing it on to MdiChild 's ImageList
		{
			return toolBar1.ImageList; 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.File = new System.Windows.Forms.MenuItem();
			this.New = new System.Windows.Forms.MenuItem();
			this.Open = new System.Windows.Forms.MenuItem();
			this.Save = new System.Windows.Forms.MenuItem();
			this.SaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.Exit = new System.Windows.Forms.MenuItem();
			this.Edit = new System.Windows.Forms.MenuItem();
			this.Undo = new System.Windows.Forms.MenuItem();
			this.Redo = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.Cut = new System.Windows.Forms.MenuItem();
			this.Copy = new System.Windows.Forms.MenuItem();
			this.Paste = new System.Windows.Forms.MenuItem();
			this.Delete = new System.Windows.Forms.MenuItem();
			this.SelectAll = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.Window = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.SelectionTool = new System.Windows.Forms.ToolBarButton();
			this.Add_Entity = new System.Windows.Forms.ToolBarButton();
			this.Add_NonIdentifying_Relationship = new System.Windows.Forms.ToolBarButton();
			this.Add_Identifying_Relationship = new System.Windows.Forms.ToolBarButton();
			this.Add_Comment = new System.Windows.Forms.ToolBarButton();
			this.Zoom_Inc = new System.Windows.Forms.ToolBarButton();
			this.Zoom_Dec = new System.Windows.Forms.ToolBarButton();
			this.Zoom_Clear = new System.Windows.Forms.ToolBarButton();
			this.botoes_toolbar = new System.Windows.Forms.ImageList(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_Properties = new System.Windows.Forms.PropertyGrid();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.File,
																					   this.Edit,
																					   this.menuItem1,
																					   this.Window});
			// 
			// File
			// 
			this.File.Index = 0;
			this.File.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.New,
																				 this.Open,
																				 this.Save,
																				 this.SaveAs,
																				 this.menuItem4,
																				 this.Exit});
			this.File.Text = "File";
			// 
			// New
			// 
			this.New.Index = 0;
			this.New.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.New.Text = "New";
			this.New.Click += new System.EventHandler(this.FileNew_Click);
			// 
			// Open
			// 
			this.Open.Index = 1;
			this.Open.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.Open.Text = "Open";
			this.Open.Click += new System.EventHandler(this.FileOpen_Click);
			// 
			// Save
			// 
			this.Save.Index = 2;
			this.Save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.Save.Text = "Save";
			this.Save.Click += new System.EventHandler(this.FileSave_Click);
			// 
			// SaveAs
			// 
			this.SaveAs.Index = 3;
			this.SaveAs.Text = "Save As";
			this.SaveAs.Click += new System.EventHandler(this.FileSaveAs_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 4;
			this.menuItem4.Text = "-";
			// 
			// Exit
			// 
			this.Exit.Index = 5;
			this.Exit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.Exit.Text = "Exit";
			this.Exit.Click += new System.EventHandler(this.Exit_Click);
			// 
			// Edit
			// 
			this.Edit.Index = 1;
			this.Edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.Undo,
																				 this.Redo,
																				 this.menuItem5,
																				 this.Cut,
																				 this.Copy,
																				 this.Paste,
																				 this.Delete,
																				 this.SelectAll});
			this.Edit.Text = "Edit";
			this.Edit.Popup += new System.EventHandler(this.MenuEdit_Popup);
			// 
			// Undo
			// 
			this.Undo.Index = 0;
			this.Undo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.Undo.Text = "Undo";
			this.Undo.Click += new System.EventHandler(this.EditUndo_Click);
			// 
			// Redo
			// 
			this.Redo.Index = 1;
			this.Redo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.Redo.Text = "Redo";
			this.Redo.Click += new System.EventHandler(this.EditRedo_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// Cut
			// 
			this.Cut.Index = 3;
			this.Cut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.Cut.Text = "Cut";
			this.Cut.Click += new System.EventHandler(this.EditCut_Click);
			// 
			// Copy
			// 
			this.Copy.Index = 4;
			this.Copy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.Copy.Text = "Copy";
			this.Copy.Click += new System.EventHandler(this.EditCopy_Click);
			// 
			// Paste
			// 
			this.Paste.Index = 5;
			this.Paste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.Paste.Text = "Paste";
			this.Paste.Click += new System.EventHandler(this.EditPaste_Click);
			// 
			// Delete
			// 
			this.Delete.Index = 6;
			this.Delete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.Delete.Text = "Delete";
			this.Delete.Click += new System.EventHandler(this.EditDelete_Click);
			// 
			// SelectAll
			// 
			this.SelectAll.Index = 7;
			this.SelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.SelectAll.Text = "SelectAll";
			this.SelectAll.Click += new System.EventHandler(this.EditSelectAll_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3});
			this.menuItem1.Text = "Database";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Import";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Export";
			// 
			// Window
			// 
			this.Window.Index = 3;
			this.Window.MdiList = true;
			this.Window.Text = "Window";
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.SelectionTool,
																						this.Add_Entity,
																						this.Add_NonIdentifying_Relationship,
																						this.Add_Identifying_Relationship,
																						this.Add_Comment,
																						this.Zoom_Inc,
																						this.Zoom_Dec,
																						this.Zoom_Clear});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.botoes_toolbar;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(648, 38);
			this.toolBar1.TabIndex = 1;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_Click);
			// 
			// SelectionTool
			// 
			this.SelectionTool.ImageIndex = 0;
			this.SelectionTool.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.SelectionTool.ToolTipText = "Selection";
			// 
			// Add_Entity
			// 
			this.Add_Entity.ImageIndex = 1;
			this.Add_Entity.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Add_Entity.ToolTipText = "Entity";
			// 
			// Add_NonIdentifying_Relationship
			// 
			this.Add_NonIdentifying_Relationship.ImageIndex = 2;
			this.Add_NonIdentifying_Relationship.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Add_NonIdentifying_Relationship.ToolTipText = "Non-Identifying Relationship";
			// 
			// Add_Identifying_Relationship
			// 
			this.Add_Identifying_Relationship.ImageIndex = 3;
			this.Add_Identifying_Relationship.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Add_Identifying_Relationship.ToolTipText = "Identifying Relationship";
			// 
			// Add_Comment
			// 
			this.Add_Comment.ImageIndex = 4;
			// 
			// Zoom_Inc
			// 
			this.Zoom_Inc.ImageIndex = 5;
			// 
			// Zoom_Dec
			// 
			this.Zoom_Dec.ImageIndex = 6;
			// 
			// Zoom_Clear
			// 
			this.Zoom_Clear.ImageIndex = 7;
			// 
			// botoes_toolbar
			// 
			this.botoes_toolbar.ImageSize = new System.Drawing.Size(26, 26);
			this.botoes_toolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("botoes_toolbar.ImageStream")));
			this.botoes_toolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 443);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(648, 16);
			this.statusBar1.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_Properties);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 38);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(200, 405);
			this.panel1.TabIndex = 4;
			// 
			// m_Properties
			// 
			this.m_Properties.CommandsVisibleIfAvailable = true;
			this.m_Properties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Properties.LargeButtons = false;
			this.m_Properties.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_Properties.Location = new System.Drawing.Point(0, 0);
			this.m_Properties.Name = "m_Properties";
			this.m_Properties.Size = new System.Drawing.Size(200, 405);
			this.m_Properties.TabIndex = 0;
			this.m_Properties.Text = "propertyGrid1";
			this.m_Properties.ViewBackColor = System.Drawing.SystemColors.Window;
			this.m_Properties.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.m_Properties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.m_Properties_PropertyValueChanged);
			this.m_Properties.SelectedObjectsChanged += new System.EventHandler(this.m_Properties_SelectedObjectsChanged);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 38);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 405);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(648, 459);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.toolBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = m_strCaption;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.MdiChildActivate += new System.EventHandler(this.MainForm_MdiChildActivate);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// IControlCallbacks implementation
		public void DocControl_BoxPicked(IBox Picked, bool fResetSelectionSet)
		{
			// With reset, the pick replaces the whole selection; otherwise it toggles the box, so
			// a box picked twice this way ends up deselected. The active document is then redrawn
			// so the selection marks show.
			if (fResetSelectionSet)
			{
				m_SelectionSet.Empty();
				m_SelectionSet.Select(Picked as Box);
			}
			else
			{
				Box box = Picked as Box;
				if ( box != null)
					if(box.Selected) m_SelectionSet.Deselect(box);
					else m_SelectionSet.Select(box);
			}
			GetActiveDocument().UpdateAllViews();
		}
		
		/// <summary>
		/// Uses the same replace-or-toggle rule as boxes, applied to a line.
		/// </summary>
		public void DocControl_LinePicked(ILine Picked, bool fResetSelectionSet)
		{
			if (fResetSelectionSet)
			{
				m_SelectionSet.Empty();
				m_SelectionSet.Select( Picked as Line);
			}
			else
			{
				Line line = Picked as Line;
				if(line.Selected) m_SelectionSet.Deselect(line);
				else m_SelectionSet.Select(line);
			}
			GetActiveDocument().UpdateAllViews();
		}
		
		/// <summary>
		/// Picking the document itself follows the same rule, with the document held in the
		/// selection set as a DocElement.
		/// </summary>
		public void DocControl_DocumentPicked(IDocument document, bool fResetSelectionSet)
		{
			if (fResetSelectionSet)
			{
				m_SelectionSet.Empty();
				m_SelectionSet.Select( document as DocElement );
			}
			else if (document.Selected) m_SelectionSet.Deselect( document as DocElement);
			else m_SelectionSet.Select( document as DocElement);

			GetActiveDocument().UpdateAllViews();
		}
		
		public void DocControl_DragBegin(IDocument document, int iStartX, int iStartY)
		{
			// find selected boxes which are in the doc in question
			object[] selObjects = m_Properties.SelectedObjects;
			ArrayList drag = new ArrayList();
			// The grid can hold elements from any open window, so only elements of the document
			// being dragged in are collected; objects that are not DocElements are skipped.
			foreach(object obj in selObjects)
			{
				DocElement element = obj as DocElement;
				if (element == null) continue;
				if (element.Document ==  document)
					drag.Add(element);
			}
			// Nothing is recorded for undo here; Continue moves the elements and
			// DocControl_DragEnd executes the drag as one command.
			m_CurrentDrag = new Drag(document as Document,  drag, iStartX, iStartY);
		}
		
		public void DocControl_DragContinue(int iNewX, int iNewY)
		{
			if (m_CurrentDrag == null) return;
			m_CurrentDrag.Continue(iNewX, iNewY);
		}
		
		public void DocControl_DragEnd(int iNewX, int iNewY)
		{
			// A release with no drag begun leaves m_CurrentDrag null, so it does nothing.
			if (m_CurrentDrag == null) return;
			if (m_CurrentDrag.Used) // check, since mouse can go up without the mouse first going down
			{
				// The release position is applied before executing, so the command ends exactly
				// where the mouse went up.
				m_CurrentDrag.Continue(iNewX, iNewY);
				m_CommandProcessor.Execute( m_CurrentDrag );
			}
			// The drag is cleared whether or not it was used, so the next gesture starts fresh;
			// the grid is refreshed because the positions it shows may have changed.
			m_CurrentDrag = null;
			Refresh_PropertyGrid();
		}
		
		public void DocControl_ResizeBegin(IDocument document, IBox Box, Box_Corner BoxCorner, int iStartX, int iStartY)
		{
			// Resizes one box at one corner; like a drag, it only reaches the command processor in
			// DocControl_ResizeEnd.
			m_CurrentResize =  new Resize(document as Document, Box as ERWon.Box, BoxCorner, iStartX, iStartY);
		}
		
		public void DocControl_ResizeContinue(IBox Box, int iNewX, int iNewY)
		{
			if (m_CurrentResize == null) return;
			m_CurrentResize.Continue( iNewX, iNewY );
		}
		
		public void DocControl_ResizeEnd(int iNewX, int iNewY)
		{
			if (m_CurrentResize == null) return;
			if (m_CurrentResize.Used) // check, since mouse can go up without the mouse first going down
			{
				m_CurrentResize.Continue( iNewX, iNewY );
				m_CommandProcessor.Execute ( m_CurrentResize );
			}
			m_CurrentResize = null;
			Refresh_PropertyGrid();
		}
		
		public void DocControl_CreateBox(IDocument Document, IBox NewBox, int X, int Y)
		{
			// Moves the box so its (X0, Y0) corner lands on the click point: a box at (0, 0)
			// clicked at (120, 80) is dragged by (120, 80).
			NewBox.Drag(X - NewBox.X0, Y - NewBox.Y0);
			NewBox.Document = Document;
			// Adding goes through AddBox so it can be undone; the grid's current selection is
			// passed along with it.
			AddBox Command = new AddBox( NewBox as Box, this, m_Properties.SelectedObjects );
			m_CommandProcessor.Execute( Command );
		}
		public void DocControl_CreateLine(IDocument document, ILine NewILine, int X, int Y)
		{
			Line NewLine = NewILine as Line;
			// The line is set up at the click point and then, like a box, added through an
			// undoable command.
			NewLine.Init(X, Y);				
			AddLine Command = new AddLine( NewLine, this, m_Properties.SelectedObjects );
			
			m_CommandProcessor.Execute( Command );	
		}
		
		protected void Refresh_PropertyGrid()
		{
			if (m_Properties != null) m_Properties.Refresh();
			// Calling the selection handler directly reloads m_OldPropertyValues from the current
			// values, which undo, redo, drags and resizes may have changed; without it, the next
			// grid edit would record a stale old value.
			m_Properties_SelectedObjectsChanged(null, null);
		}
		
		private void OpenFromStream(Stream File, string strFilename)
		{
			SoapFormatter soapWork = new SoapFormatter(); // class in System.Runtime.Serialization.Formatters.Soap namespace
			// access to deserialization methods; a file may only name the types a diagram is made of
			soapWork.Binder = new DiagramBinder();
			object objLoaded = null;
			// Any exception while reading leaves objLoaded null, and a result that is not a
			// Document is treated the same way: the stream is closed and no window opens.
			try { objLoaded = soapWork.Deserialize(File); }
			catch { }
			
			Document newDocument = objLoaded as Document;
			if (newDocument == null)
			{
				File.Close();
				return; // deserialization failed
			}
			// The path is stored so that Save writes back to this file and AlreadyOpen can find
			// it.
			newDocument.strPath = strFilename;
			// add doc to doc list
			m_Documents.Add(newDocument);
			OpenViewForDocument(newDocument);
			// The caller hands the stream over, and it is closed here on both paths.
			File.Close();
		}

		private void OpenViewForDocument(Document Doc)
		{
			// create a window
			MdiChild child = new MdiChild(this, Doc);
			// Both the caption notification and the Closed event lead to SetCaption, so the main
			// title follows the active window even after a window closes.
			child.Notify_CaptionChanged += new MdiChild.CaptionChanged(this.MdiChild_CaptionChanged);
			child.MdiParent = this;
			child.Closed += new System.EventHandler(this.MainForm_MdiChildActivate);

			child.Show();
		}
		
		private MdiChild AlreadyOpen(string strPath)
		{
			// Windows are matched by exact string comparison of their document's path.
			foreach(Form form in this.MdiChildren)
			{
				MdiChild child = (MdiChild) form;
				if (child.DocElement.ParentDocument().strPath == strPath) return child;
			}
			return null;
		}

		/// <summary>
		/// Returns false when the window must stay open: Cancel, or a save that did not happen.
		/// </summary>
		public bool PromptSave(MdiChild Closing)
		{
			// The closing window is activated first because FileSave_Click saves whichever
			// document is active.
			Closing.Activate();
			DialogResult Result =  MessageBox.Show(this, "You have unsaved changes.\nSave before closing?",
				"Unsaved changes", MessageBoxButtons.YesNoCancel);
			
			if (Result == DialogResult.Yes) FileSave_Click(null, null);
			// A Save As dialog that is dismissed leaves Changed set, so Yes then also returns
			// false and the window stays open.
			return Result == DialogResult.No || (Result == DialogResult.Yes && !Closing.DocElement.ParentDocument().Changed);
		}
		
		public Document GetActiveDocument()
		{
			// Returns null when no child window is active.
			MdiChild child = ActiveMdiChild as MdiChild;
			if (child == null) return null;
			return child.DocElement.ParentDocument();
		}
		
		private void FileNew_Click(object sender, System.EventArgs e)
		{
			// The new document has no path until its first save, so Save falls through to Save As.
			Document Empty = new Document();
			m_Documents.Add(Empty); // until we Save it, it isn't anything
			OpenViewForDocument(Empty);
		}
		
		private void Exit_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		public void DocumentClosed(Document Closed)
		{
			// The command processor is told about the closed document before the document leaves
			// the list.
			m_CommandProcessor.DocumentClosed(Closed);
			m_Documents.Remove(Closed);
		}
		private void MdiChild_CaptionChanged(MdiChild Sender, string strCaption)
		{
			// A caption change in a background window is ignored; the title only tracks the active
			// child.
			if (Sender == ActiveMdiChild)
				SetCaption();
		}
		private void MainForm_MdiChildActivate(object sender, System.EventArgs e)
		{
			SetCaption();
		}
		public void SetCaption()
		{
			// With no window left, the grid is cleared too, so it stops showing objects from a
			// closed document.
			if (ActiveMdiChild == null)
			{
				Text = m_strCaption;
				m_Properties.SelectedObject = null;
			}
			else
				Text = "ERWon - " + ActiveMdiChild.Text;
		}

		private void FileSave_Click(object sender, System.EventArgs e)
		{
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null) return;

			if (ActiveDoc.strPath != null)
			{
				// save current file
				SoapFormatter soapWrite = new SoapFormatter();
				System.IO.Stream outStream = 
					System.IO.File.Create(ActiveDoc.strPath);
				soapWrite.Serialize(outStream, ActiveDoc);
				outStream.Close();
				// Changed is cleared only after the write finishes; PromptSave relies on this flag
				// to tell that a save completed.
				ActiveDoc.Changed = false;
				SetCaption();
			}
			else
			{
				// save as
				FileSaveAs_Click(sender, e);
			}
		}

		private void FileSaveAs_Click(object sender, System.EventArgs e)
		{
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null) return;
			SaveFileDialog Save = new SaveFileDialog();
			
			Save.Filter = m_strFileFilter;
			Save.FilterIndex = 1 ;
			Save.RestoreDirectory = true ;
			
			if(Save.ShowDialog() == DialogResult.OK)
			{
				Stream myStream;
				if((myStream = Save.OpenFile()) != null)
				{
					SoapFormatter soapWrite = new SoapFormatter();
					soapWrite.Serialize(myStream, ActiveDoc);
					myStream.Close();
					// The path is stored after writing, so later plain Saves go straight to this
					// file without the dialog.
					ActiveDoc.strPath = Save.FileName;
					ActiveDoc.UpdateAllViews();
					ActiveDoc.Changed = false;
					SetCaption();
				}
			}
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			MainForm mainform = new MainForm();
			
			// The form runs as a modal dialog, and an exception that reaches this call is shown in
			// a message box before the program ends.
			try{ mainform.ShowDialog(); }
			catch ( Exception e) { MessageBox.Show("Erro: " + e.ToString() ); }
		}

		private void ToolBar_Click(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The buttons act as a radio group: all are released, the clicked one is pressed, and
			// its position is stored; for example, clicking Zoom_Inc, the sixth button, stores 5.
			foreach( ToolBarButton buttonToolBar in ( (ToolBar)sender ).Buttons ) buttonToolBar.Pushed = false;
			e.Button.Pushed = true;
			botao_apertado = ((ToolBar)sender).Buttons.IndexOf(e.Button);
		}

		public void Toolbar_Reset()
		{
			// Returns to button 0, which BotaoSelecionado maps to SelectionTool.
			foreach( ToolBarButton buttonToolBar in this.toolBar1.Buttons ) buttonToolBar.Pushed = false;
			toolBar1.Buttons[0].Pushed = true;
			botao_apertado = 0;
		}

		private void m_Properties_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// The new value comes from ChangedItem.Value and the old value from the cache keyed by
			// property name; a property missing from the cache gives null as the old value.
			PropertyChange Command = new PropertyChange(m_Properties.SelectedObjects, e.ChangedItem, e.ChangedItem.Value, m_OldPropertyValues[e.ChangedItem.PropertyDescriptor.Name]);
			m_CommandProcessor.Execute( Command );
			// The cache then holds the new value, so changing Name from A to B and then to C
			// records A→B and then B→C.
			m_OldPropertyValues[e.ChangedItem.PropertyDescriptor.Name] = e.ChangedItem.Value;
			GetActiveDocument().UpdateAllViews(); //so that changed properties cause visual changes
		}

		private void m_Properties_SelectedObjectsChanged(object s, System.EventArgs e)
		{
			// The cache is cleared first so values from a previous selection never serve as old
			// values; only the single SelectedObject is read.
			m_OldPropertyValues.Clear();
			if (m_Properties.SelectedObject != null)
				foreach (PropertyDescriptor Property in TypeDescriptor.GetProperties(m_Properties.SelectedObject))
					m_OldPropertyValues[Property.Name] = Property.GetValue(m_Properties.SelectedObject);
		}

		private void EditCut_Click(object sender, System.EventArgs e)
		{
			// Copying first fills the clipboard from the current selection before EditCut removes
			// it.
			EditCopy_Click(sender, e);
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null)
				return;
			EditCut Command = new EditCut(ActiveDoc, m_SelectionSet);
			m_CommandProcessor.Execute( Command );
		}

		private void EditCopy_Click(object sender, System.EventArgs e)
		{
			// gets called on ctrl-c and as first step of ctrl-x
			Document ActiveDoc = GetActiveDocument();
			// Duplicates of the selection go to the clipboard as an ArrayList, which is the format
			// EditPaste_Click and the Edit menu look for.
			ArrayList CopyBuffer = m_SelectionSet.CreateDuplicates(ActiveDoc);
			Clipboard.SetDataObject(new DataObject(CopyBuffer));
		}

		private void EditPaste_Click(object sender, System.EventArgs e)
		{
			// first see if clipboard has valid format
			IDataObject data = Clipboard.GetDataObject();
			if ( data == null ) return;
			string[] formats = data.GetFormats( true ); // show types of objects placed on Clipboard
			
			if ( formats == null || formats.Length == 0 ) return;
			
			// Only the first listed format is tried, and its data must be an ArrayList.
			if ( ! data.GetDataPresent(formats[0])) return;
			
			ArrayList CopyBuffer = data.GetData ( formats[0] ) as ArrayList;
			// will execute only if "collection of Boxes" object is in Clipboard
			if (CopyBuffer == null) return;
			// if it gets here, we have a valid collection to be pasted
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null)
				return;
			// The pasted list enters the active document as one undoable command.
			EditPaste Command = new EditPaste(ActiveDoc, CopyBuffer);
			m_CommandProcessor.Execute( Command );	
		}

		private void EditDelete_Click(object sender, System.EventArgs e)
		{
			// if this is active, can only be 1 doc
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null)
				return;
			EditDelete Command = new EditDelete(ActiveDoc, m_SelectionSet);
			m_CommandProcessor.Execute( Command);
		}

		private void EditSelectAll_Click(object sender, System.EventArgs e)
		{
			// easy, no need to make a whole command object out of it
			Document ActiveDoc = GetActiveDocument();
			if (ActiveDoc == null)
				return;
			// Selection goes straight into the shared set and is not recorded by the command
			// processor, so Undo skips it.
			ActiveDoc.SelectAll(m_SelectionSet);
			ActiveDoc.UpdateAllViews();
		}

		private void EditUndo_Click(object sender, System.EventArgs e)
		{
			// The grid refresh after Undo and Redo also resets the old-value cache to the restored
			// values.
			m_CommandProcessor.Undo();
			Refresh_PropertyGrid();
		}

		private void EditRedo_Click(object sender, System.EventArgs e)
		{
			m_CommandProcessor.Redo();
			Refresh_PropertyGrid();
		}

		private void MenuEdit_Popup(object sender, System.EventArgs e)
		{
			// These states are recomputed each time the menu opens, so they follow the current
			// history, selection and clipboard; the Undo item reads "Undo " followed by the
			// processor's UndoText.
			Undo.Enabled = m_CommandProcessor.CanUndo();
			if (Undo.Enabled) Undo.Text = "Undo " + m_CommandProcessor.UndoText();
			else Undo.Text = "Undo";
			
			Redo.Enabled = m_CommandProcessor.CanRedo(); 
			if (Redo.Enabled) Redo.Text = "Redo " + m_CommandProcessor.RedoText();
			else Redo.Text = "Redo";
			
			Cut.Enabled = !m_SelectionSet.IsEmpty();
			Copy.Enabled = !m_SelectionSet.IsEmpty();
			
			Paste.Enabled = false;
			IDataObject data = Clipboard.GetDataObject();
			if (data != null)
			{
				string[] formats = data.GetFormats( true );
				// Paste is enabled only when the clipboard also holds an ArrayList, the same type
				// EditCopy_Click places.
				if (formats != null && formats.Length > 0 && data.GetDataPresent(formats[0]))
				{
					// see if choosen format is registered with a ArrayList 
					Paste.Enabled = data.GetDataPresent(typeof(ArrayList)); // disables Paste if wrong object in Clipboard
				}
			}
			
			Delete.Enabled = !m_SelectionSet.IsEmpty();
			SelectAll.Enabled = true;
		}

		private void FileOpen_Click(object sender, System.EventArgs e)
		{
			Stream myStream;
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = m_strFileFilter ;
			openFileDialog1.FilterIndex = 1 ;
			openFileDialog1.RestoreDirectory = true ;
			
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// A file that is already open is brought forward instead of loaded again, so
				// opening it twice gives one window.
				MdiChild AlreadyOpened = AlreadyOpen(openFileDialog1.FileName);
				if (AlreadyOpened != null)
					AlreadyOpened.Activate();
				else
				{
					if ((myStream = openFileDialog1.OpenFile()) != null)
						OpenFromStream(myStream, openFileDialog1.FileName);
				}
			}
		}

		
	}
}
