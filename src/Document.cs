using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace ERWon
{
	/// <summary>
	/// Document is the base class for application documents.
	/// It can create graphical boxes, lines, and groups.
	/// </summary>
	[Serializable()]
	public class Document : DocElement, IDeserializationCallback, ISerializable, IDocument
	{

		//RUNTIME

		/// <summary>
		/// Delegate for changing the changed bit.
		/// </summary>
		public delegate void SetChanged(bool fChanged);

		/// <summary>
		/// Delegate for changing the file path.
		/// </summary>
		public delegate void SetPath(string strPath);

		/// <summary>
		/// Does this Document contain changed but unsaved data?
		/// </summary>
		protected bool m_fChanged = false;

		/// <summary>
		/// The file path.
		/// </summary>
		[NonSerialized()] protected string m_strPath;

		/// <summary>
		/// Pointer to the function that is called when changed is changed.
		/// </summary>
		[NonSerialized()] public SetChanged Notify_Changed;

		/// <summary>
		/// Pointer to the function that is called when the path is changed.
		/// </summary>
		[NonSerialized()] public SetPath Notify_PathChanged;

		/// <summary>
		/// The hierarchical view associated with this document.
		/// </summary>
		[NonSerialized()] public IView m_View;


		//SERIALIZED

		/// <summary>
		/// The ArrayList of Boxes in this document. If this document is the root,
		/// the array list is completed, and boxes not resident here are ghosts.
		/// If this document is not the root, the array list contains only those
		/// boxes resident here. 
		/// </summary>
		protected ArrayList m_Boxes = new ArrayList();

		/// <summary>
		/// The ArrayList of Lines in this document. If this document is the root,
		/// the array list is completed, and lines not resident here are ghosts.
		/// If this document is not the root, the array list contains only those
		/// lines resident here. 
		/// </summary>
		protected ArrayList m_Lines = new ArrayList();

		/// <summary>
		/// Title of the document
		/// </summary>
		public string m_strTitle;

		/// <summary>
		/// Programmer's comments
		/// </summary>
		public string m_strComments;


		public Color m_BackgroundColor = Color.White;


		// PROPERTIES

		/// <summary>
		/// Path property.
		/// </summary>
		[Browsable(false)]
		public string strPath
		{
			get { return m_strPath; }
			set 
			{ 
				// Listeners are told on every set, even when the path is the same.
				m_strPath = value;
				if (Notify_PathChanged != null) 
					Notify_PathChanged(m_strPath);
			}
		}

		[Browsable(false)]
		public bool Changed
		{
			get { return m_fChanged; }
			set
			{
				// Listeners are told only when the flag actually flips. Setting the same value
				// again raises nothing.
				if (value != m_fChanged)
				{
					m_fChanged = value;
					if (Notify_Changed != null) 
						Notify_Changed(value);
				}
			}
		}


		// CONSTRUCTORS

		/// <summary>
		/// The default constructor. 
		/// </summary>
		public Document()
		{
			m_fChanged = false;
		}

		/// <summary>
		/// Constructor used during deserialization.
		/// </summary>
		protected Document(SerializationInfo Info, StreamingContext Context) 
		{
			// Keys must match those written in GetObjectData. "as ArrayList" leaves the field null
			// if the stored value is not an ArrayList.
			m_Boxes =      Info.GetValue("Boxes", typeof(object)) as ArrayList;
			m_Lines =      Info.GetValue("Lines", typeof(object)) as ArrayList;
			m_strTitle =   Info.GetString("Title");
			m_strComments = Info.GetString("Comments");
			// The colour is stored as text by Util.ColorToString, so it has to be read back with
			// StringToColor.
			m_BackgroundColor = Util.StringToColor( Info.GetString("BackgroundColor") );
		}

		/// <summary>
		/// Method used during serialization.
		/// </summary>
		/// <param name="Info"></param>
		/// <param name="Context"></param>
		public override void GetObjectData(SerializationInfo Info, StreamingContext Context)
		{
			// The base element's values are written next to this document's own keys in the same
			// SerializationInfo.
			base.GetObjectData(Info, Context);
			Info.AddValue("Boxes",     m_Boxes);
			Info.AddValue("Lines",     m_Lines);
			Info.AddValue("Title",     m_strTitle);
			Info.AddValue("Comments",  m_strComments);
			Info.AddValue("BackgroundColor", Util.ColorToString( m_BackgroundColor ) );
		}

		/// <summary>
		/// IDeserializationCallback implementation requires this method.
		/// </summary>
		/// <param name="sender">Unused parameter.</param>
		public void OnDeserialization(object sender)
		{
			// A loaded document starts unchanged. OnDeserialization runs after the whole graph is
			// read, so the lists are complete here and every box and line can be pointed back at
			// this document.
			m_fChanged = false;

			foreach (Box box in m_Boxes)
				box.Document = this;

			foreach (Line line in m_Lines)
				line.Document = this;
		}

		// OTHER FUNCTIONS
	
		/// <summary>
		/// Update the display.
		/// </summary>
		public void UpdateAllViews()
		{
			// m_View is not serialized, so a loaded document needs a view assigned before this is
			// called.
			m_View.Repaint();
		}

		/// <summary>
		/// Mark all boxes and lines as selected. The appropriate subset must be passed in.
		/// </summary>
		/// <param name="Subset">The appropriate selection subset.</param>
		public void SelectAll(DocSubset Subset)
		{
			foreach (Box box in Boxes)
				Subset.Select(box);

			foreach (Line line in Lines)
				Subset.Select(line);
		}

		//
		// PROPERTIES
		//

		/// <summary>
		/// A private accessor for ArrayList m_Boxes.
		/// </summary>
		[Browsable(false)]
		public ArrayList Boxes
		{
			get { return m_Boxes; }
		}
		
		/// <summary>
		/// A private accessor for ArrayList m_Lines.
		/// </summary>
		[Browsable(false)]
		public ArrayList Lines
		{
			get { return m_Lines; }
		}

		/// <summary>
		/// Accessor and mutator for the title property. 
		/// </summary>
		[Description("Title of this document")]
		[Category("Misc")]
		public string Title
		{
			get { return m_strTitle; }
			set { m_strTitle = value; }
		}

		/// <summary>
		/// Accessor and mutator for the comments property. 
		/// </summary>
		[Category("Misc")]
		[Description("Feel free to write whatever you wish to write")] 
		public string Comments
		{
			get { return m_strComments; }
			set { m_strComments = value; }
		}


		/// <summary>
		/// Accessor for the size property.
		/// </summary>
		[Description("Number of entities in the model")]
		[Category("Objects")]
		public uint Entities
		{
			// This counts every entry in the box list, comment boxes included.
			get { return (uint)m_Boxes.Count; }
		}

		
		/// <summary>
		/// Accessor for the size property.
		/// </summary>
		[Description("Number of relationships in the model")]
		[Category("Objects")]
		public uint Relationships
		{
			get { return (uint)m_Lines.Count; }
		}

		[Description("Background Color")]
		[Category("Appearance")]
		public Color Background
		{
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}


		//
		// ADD / DELETE
		//
		public void Add(IBox NewBox)
		{
			m_Boxes.Add(NewBox);
			// The changed flag is set on the root returned by ParentDocument(), not on this
			// document.
			ParentDocument().Changed = true;
			UpdateAllViews();
		}

		public void Add(ILine NewLine)
		{
			m_Lines.Add(NewLine);
			ParentDocument().Changed = true;
			UpdateAllViews();
		}

		public void Add(DocElement Thing)
		{
			Box	 box	 = Thing as Box;
			Line line = Thing as Line;

			// An element that is neither a Box nor a Line is ignored.
			if (box != null)
			{
				box.Parent = this;
				Add((IBox)box);
			}
			if (line != null)
			{
				line.Parent = this;
				Add((ILine)line);
			}
		}

		
		public void Paste(ArrayList objects)
		{
			// Null entries are skipped.
			foreach (DocElement element in objects)
				if (element != null)
					Add(element);

			ParentDocument().Changed = true;
		}

		//
		// DELETE
		//
		public ArrayList Delete(ArrayList DeletedElements)
		{
			ArrayList DeletedBoxes = new ArrayList();

			Box box;
			Line line;

			// Boxes and lines are removed in list order. Elements of any other type are ignored.
			foreach (DocElement element in DeletedElements)
			{
				box = element as Box;
				line = element as Line;

				if (box != null)
					DeletedBoxes.AddRange(Delete((IBox)box));

				if (line != null)
					Delete((ILine)line);
			}

			ParentDocument().Changed = true;
			return DeletedBoxes;
		}

		public ArrayList Delete(IBox DeletedBox)
		{
			// ArrayList.Remove does nothing if the box is not in the list.
			m_Boxes.Remove(DeletedBox);
			UpdateAllViews();
			ParentDocument().Changed = true;
			return new ArrayList(new object[] { DeletedBox });
		}

		public void Delete(ILine DeletedLine)
		{
			m_Lines.Remove(DeletedLine);
			ParentDocument().Changed = true;
			UpdateAllViews();
		}

		/// <summary>
		/// Only boxes are moved. A line attached by a nonzero connection ID follows its box's
		/// special point.
		/// </summary>
		public override void Drag(int iDeltaX, int iDeltaY)
		{
			foreach (Box box in m_Boxes)
				box.Drag(iDeltaX, iDeltaY);
		}

		//
		// DRAW
		//
	
		public void Draw(Graphics g, System.Windows.Forms.Control c)
		{
			// The frame is inset 5 px on each side, so it is 10 px smaller overall. For example, a
			// 400x300 client area gives a frame at (5,5) of 390x290.
			if (Selected)
			{
				Rectangle r = new Rectangle(
					c.ClientRectangle.X + 5,
					c.ClientRectangle.Y + 5,
					c.ClientRectangle.Width - 10,
					c.ClientRectangle.Height - 10 );
				using (Pen pen = new Pen(Color.Black, 3))
					g.DrawRectangle( pen, r);
			}
		}

	}
}
