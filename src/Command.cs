using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace ERWon
{
	//
	// COMMAND ADD
	//
	public class AddBox : Command
	{
		// State

		/// <summary>
		/// The box that we are adding.
		/// </summary>
		private Box      m_Box;

		/// <summary>
		/// The previously selected objects
		/// </summary>
		private Object[] m_OldPropertySelection;

		/// <summary>
		/// Pointer to the main form.
		/// </summary>
		private MainForm m_MainForm;

		// Methods

		/// <summary>
		/// Accessor for the ParentDocument property.
		/// </summary>
		public override Document ParentDocument
		{
			// The root document is reached through the box.
			get { return m_Box.ParentDocument(); }
		}

		/// <summary>
		/// The constructor.
		/// </summary>
		public AddBox(Box NewBox, MainForm MainForm, object[] OldPropertySelection)
		{
			m_strShortDescription = "Add Box";
			m_fCanUndo = true;
			m_Box = NewBox;
			m_MainForm = MainForm;
			m_OldPropertySelection = OldPropertySelection;
		}

		/// <summary>
		/// Execute or redo the command.
		/// </summary>
		public override void Execute()
		{
			// The box's Document must be set before Execute. Add files the box into that document.
			Document Doc = m_Box.Document as Document;
			Doc.Add((DocElement)m_Box);
			// The selection is replaced by the new box alone.
			m_MainForm.m_SelectionSet.Empty();			//Make the new box the selection
			m_MainForm.m_SelectionSet.Select(m_Box);
			(m_Box.Document as Document).UpdateAllViews();
		}

		/// <summary>
		/// Undo the command.
		/// </summary>
		public override void Undo()
		{
			Document Doc = m_Box.Document as Document;
			Doc.Delete(m_Box);
			m_MainForm.m_SelectionSet.Empty();			//Restore the original selection
			// Restores the earlier selection. Entries that are not DocElements are skipped.
			foreach (object o in m_OldPropertySelection)
			{
				DocElement de = o as DocElement;
				if (de != null)
				{
					m_MainForm.m_SelectionSet.Select(de);
					(de.Document as Document).UpdateAllViews();
				}
			}
		}
	}


	public class AddLine : Command
	{
		// State

		/// <summary>
		/// The line we are adding.
		/// </summary>
		private Line	 m_Line;
		
		/// <summary>
		/// The previously selected objects
		/// </summary>
		private Object[] m_OldPropertySelection;

		/// <summary>
		/// Pointer to the main form.
		/// </summary>
		private MainForm m_MainForm;

		// Methods

		/// <summary>
		/// Accessor for the ParentDocument property.
		/// </summary>
		public override Document ParentDocument
		{
			get { return m_Line.ParentDocument(); }
		}

		/// <summary>
		/// The constructor.
		/// </summary>
		public AddLine(Line NewLine, MainForm MainForm, object[] OldPropertySelection)
		{
			m_strShortDescription = "Add Line";
			m_fCanUndo = true;
			m_Line = NewLine;
			m_MainForm = MainForm;
			m_OldPropertySelection = OldPropertySelection;
		}

		/// <summary>
		/// Execute or redo the command.
		/// </summary>
		public override void Execute()
		{
			Document Doc = m_Line.Document as Document;
			Doc.Add((DocElement)m_Line);
			m_MainForm.m_SelectionSet.Empty();			//Make the new Line the selection
			m_MainForm.m_SelectionSet.Select(m_Line);
			(m_Line.Document as Document).UpdateAllViews();
		}
		
		/// <summary>
		/// Undo the command.
		/// </summary>
		public override void Undo()
		{
			Document Doc = m_Line.Document as Document;
			Doc.Delete(m_Line);
			m_MainForm.m_SelectionSet.Empty();
			foreach (Object o in m_OldPropertySelection)
			{
				DocElement de = o as DocElement;
				if (de != null)
				{
					m_MainForm.m_SelectionSet.Select(de);
					(de.Document as Document).UpdateAllViews();
				}
			}
		}
	}

	//
	// COMMAND EDIT DELETE
	//
	public class EditDelete : Command
	{
		// STATE

		private Document		m_Parent;
		private DocSubset		m_Selection;
		private ArrayList       m_Objects;
		private ArrayList       m_DeletedObjects = new ArrayList();


		// Constructor
		public override Document ParentDocument
		{
			get { return m_Parent.ParentDocument(); }
		}

		public EditDelete(Document Parent, DocSubset Selection) 
		{
			m_strShortDescription = "Delete";
			m_fCanUndo = true;
			m_Parent = Parent;
			m_Selection = Selection;

			// The selection is copied here, so later selection changes do not alter what is
			// deleted or restored.
			m_Objects = new ArrayList(m_Selection.m_Elements);
		}

		// Methods
		public override void Execute()
		{
			Box  box;
			Line line;
			Document Doc;

			m_DeletedObjects.Clear();
			foreach (DocElement objTemp in m_Objects)
			{
				box  = objTemp as Box;
				line = objTemp as Line;

				if (box != null)
				{
					Doc = box.Document as Document;
					// Only elements belonging to m_Parent are removed, but every box and line is
					// recorded and dropped from the selection.
					if (Doc == m_Parent)
						Doc.Delete(box);
					m_DeletedObjects.Add(objTemp);
				}

				if (line != null)
				{
					Doc = line.Document as Document;
					if (Doc == m_Parent)
						Doc.Delete(line);
					m_DeletedObjects.Add(objTemp);
				}
			}

			m_Selection.Remove(m_DeletedObjects);
		}

		public override void Undo()
		{
			Box  box;

			Document Doc;

			// Boxes are put back before lines, so boxes are present again before any line that
			// refers to them.
			foreach (DocElement objTemp in m_DeletedObjects)
			{
				box   = objTemp as Box;
				if (box != null)
				{
					Doc = box.Document as Document;
					if ( (Doc == m_Parent) ) 
						Doc.Add((DocElement)box);
				}
			}
			Line line;
			foreach (DocElement objTemp in m_DeletedObjects)
			{
				line  = objTemp as Line;
				if (line != null)
				{
					Doc = line.Document as Document;
					if ( (Doc == m_Parent) ) 
						Doc.Add((DocElement)line);
				}
			}

			// After undo, everything that was deleted is selected again.
			m_Selection.Empty();
			foreach (DocElement objTemp in m_DeletedObjects)
				m_Selection.Select(objTemp);
		}
	}


	//
	// COMMAND EDIT PASTE
	//
	public class EditPaste : Command
	{
		// STATE

		private Document	m_Parent;
		private ArrayList   m_NewObjects;

		// Constructor
		public override Document ParentDocument
		{
			get { return m_Parent.ParentDocument(); }
		}


		public EditPaste(Document Parent, ArrayList NewObjects) 
		{
			m_fCanUndo = true;
			m_strShortDescription = "Paste";
			m_Parent = Parent;
			m_NewObjects = NewObjects;
		}

		// Methods
		public override void Execute()
		{
			m_Parent.Paste(m_NewObjects);
		}

		public override void Undo()
		{
			// Undo removes the pasted objects by the same references that were added.
			m_Parent.Delete(m_NewObjects);
		}
	}

	//
	// COMMAND EDIT CUT
	//
	public class EditCut : EditDelete 
	{
		/// <summary>
		/// Only the description differs from EditDelete.
		/// </summary>
		public EditCut(Document Parent, DocSubset Selection) : base(Parent, Selection)
		{
			m_strShortDescription = "Cut";
			m_fCanUndo = true;
		}
	}


	//
	// COMMAND PROPERTY CHANGE
	//
	public class PropertyChange : Command
	{
		// State
		private Object[]		m_Objects;
		private GridItem        m_Property;
		private Object          m_OldValue;
		private Object          m_NewValue;

		// Accessors
		public override string ShortDescription
		{
			get { return "Change " + m_Property.PropertyDescriptor.Name; }
		}

		// Constructor
		public PropertyChange(Object[] Objects,GridItem Property, Object NewValue, Object OldValue)
		{
			m_fCanUndo = true;
			m_Objects = Objects;
			m_Property = Property;
			m_OldValue = OldValue;
			m_NewValue = NewValue;
		}

		// Methods
		public override void Execute()
		{
			// A failing set on one object is swallowed so the remaining objects still change. Undo
			// does not catch failures.
			foreach (Object obj in m_Objects)
			{
				try
				{
					m_Property.PropertyDescriptor.SetValue(obj, m_NewValue);
				}
				catch (Exception)
				{
				}
			}
			UpdateViews();
		}

		public override void Undo()
		{
			foreach (Object obj in m_Objects)
				m_Property.PropertyDescriptor.SetValue(obj, m_OldValue);

			UpdateViews();
		}

		protected void UpdateViews()
		{
			Box     box;
			Line    line;
			Document doc;

			foreach (Object obj in m_Objects)
			{
				box  = obj as Box;
				line = obj as Line;
				// The document itself may be among the edited objects.
				doc  = obj as Document;

				if (box  != null) 
					doc = box.Document as Document;
				if (line != null) 
					doc = line.Document as Document;
				if (doc  != null) 
					doc.UpdateAllViews();
			}
		}
	}

	//
	// COMMAND DRAG
	//
	public class Drag : Command
	{
		// State

		/// <summary>
		/// The Object that spawned this command.
		/// </summary>
		protected Document m_Parent;

		/// <summary>
		/// The objects that we are dragging.
		/// </summary>
		protected ArrayList m_Objects;

		/// <summary>
		/// Will be set to true after the drag has been completed once.
		/// </summary>
		protected bool      m_fUsed;

		/// <summary>
		/// Set to true after everything has been dropped in the correct place.
		/// </summary>
		protected bool      m_fInvokedOnce;


		/// <summary>
		/// The initial point of the drag, x.
		/// </summary>
		protected int       m_iStartX;

		/// <summary>
		/// The initial point of the drag, y.
		/// </summary>
		protected int       m_iStartY;

		/// <summary>
		/// Horizontal delta.
		/// </summary>
		protected int       m_iDeltaX;

		/// <summary>
		/// Vertical delta.
		/// </summary>
		protected int       m_iDeltaY;

		/// <summary>
		/// Last X position.
		/// </summary>
		protected int	    m_iLastX;

		/// <summary>
		/// Last Y position.
		/// </summary>
		protected int       m_iLastY;


		/// <summary>
		/// Pointer to the parent document.
		/// </summary>
		public override Document ParentDocument
		{
			get { return m_Parent.ParentDocument(); }
		}


		/// <summary>
		/// Accessor for the used property.
		/// </summary>
		public bool Used
		{
			get { return m_fUsed; }
		}

		// Constructor
		public Drag(Document Parent, ArrayList Objects, int iStartX, int iStartY)
		{
			m_strShortDescription = "Drag";
			m_fCanUndo = true;
			m_Parent = Parent;
			m_Objects = new ArrayList();
			m_fUsed = false;
			m_fInvokedOnce = false;
			// The last position drives the step-by-step moves, and the start position drives the
			// total.
			m_iLastX = m_iStartX = iStartX;
			m_iLastY = m_iStartY = iStartY;

			foreach (DocElement de in Objects)
				m_Objects.Add(de);
		}

		// Methods

		/// <summary>
		/// Continue the drag operation.
		/// </summary>
		public void Continue(int iNewX, int iNewY)
		{
			// During the live drag, objects move by the step since the last mouse position, while
			// the total is kept for redo and undo. For example, with a start at 100 and moves to
			// 110 then 115, the steps are 10 and 5 and the total is 15.
			int iDeltaX = iNewX - m_iLastX;		//Obtain the incrementals
			int iDeltaY = iNewY - m_iLastY;

			m_iLastX    = iNewX;				//Save a reference for the next time around
			m_iLastY    = iNewY;

			DragAll (iDeltaX, iDeltaY);			//Drag including all the subboxes

			m_iDeltaX = iNewX - m_iStartX;		//Update the total delta
			m_iDeltaY = iNewY - m_iStartY;

			m_fUsed = true;						//Then run the command at least once
		}

		private void DragAll(int iDeltaX, int iDeltaY)
		{
			// A zero move is skipped, so the document is not marked changed.
			if (iDeltaX == 0 && iDeltaY == 0) 
				return;

			foreach (DocElement de in m_Objects)
				de.Drag(iDeltaX, iDeltaY);

			ParentDocument.Changed = true;
			m_Parent.UpdateAllViews();
		}

		/// <summary>
		/// Justification of the command pattern.
		/// </summary>
		public override void Execute()
		{
			// The first Execute does nothing because Continue already moved the objects during the
			// drag. Only a redo re-applies the total.
			if (m_fInvokedOnce)
				DragAll(m_iDeltaX, m_iDeltaY);

			else
				m_fInvokedOnce = true;
		}

		/// <summary>
		/// Undo the command.
		/// </summary>
		public override void Undo()
		{
			DragAll(-m_iDeltaX, -m_iDeltaY);
		}
	}

	
	//
	// COMMAND RESIZE
	//
	public class Resize : Command
	{
		// State

		/// <summary>
		/// The Object that spawned this command.
		/// </summary>
		protected Document m_Parent;

		/// <summary>
		/// Will be set to true after the drag has been completed once.
		/// </summary>
		protected bool     m_fUsed;

		/// <summary>
		/// The box that is being resized.
		/// </summary>
		protected Box      m_Box;

		/// <summary>
		/// Which corner of the box is being used.
		/// </summary>
		protected Box_Corner m_BoxCorner;

		/// <summary>
		/// New position X.
		/// </summary>
		protected int      m_iNewX;

		/// <summary>
		/// New position Y.
		/// </summary>
		protected int      m_iNewY;

		// TO UNDO

		protected int      m_oldX0;
		protected int      m_oldY0;
		protected int      m_oldX1;
		protected int      m_oldY1;

		protected int      m_iStartX;
		protected int      m_iStartY;

		public override Document ParentDocument
		{
			get { return m_Parent.ParentDocument(); }
		}

		/// <summary>
		/// Accessor for the used property.
		/// </summary>
		public bool Used
		{
			get { return m_fUsed; }
		}

		// Constructor
		public Resize(Document Parent, Box ThisBox, Box_Corner BoxCorner, int iStartX, int iStartY)
		{
			m_strShortDescription = "Resize";
			m_fCanUndo = true;
			m_Parent = Parent;
			m_Box = ThisBox;
			m_BoxCorner = BoxCorner;
			m_fUsed = false;
			m_oldX0 = m_Box.X0;
			m_oldY0 = m_Box.Y0;
			m_oldX1 = m_Box.X1;
			m_oldY1 = m_Box.Y1;
			m_iStartX = iStartX;
			m_iStartY = iStartY;
		}

		// Methods

		/// <summary>
		/// Continue the drag operation.
		/// </summary>
		public void Continue(int iNewX, int iNewY)
		{
			m_iNewX = iNewX;		//Save a reference for the next time around
			m_iNewY = iNewY;

			// Deltas are measured from the start point and applied to the saved original edges, so
			// repeated calls do not accumulate.
			int iDeltaX = m_iNewX - m_iStartX;		//Obtain the incrementals
			int iDeltaY = m_iNewY - m_iStartY;

			// Each edge follows the delta from its original place, but stops where the box would
			// fall below its minimum size.
			if (m_BoxCorner == Box_Corner.Top || m_BoxCorner == Box_Corner.TopLeft || m_BoxCorner == Box_Corner.TopRight)
				m_Box.Y0 = Math.Min(m_oldY0 + iDeltaY, m_oldY1 - m_Box.m_MinHeight);

			if (m_BoxCorner == Box_Corner.Bottom || m_BoxCorner == Box_Corner.BottomLeft || m_BoxCorner == Box_Corner.BottomRight)
				m_Box.Y1 = Math.Max(m_oldY1 + iDeltaY, m_oldY0 + m_Box.m_MinHeight);			//I'm resizing the bottom, allow hole dragged amount

			if (m_BoxCorner == Box_Corner.TopLeft || m_BoxCorner == Box_Corner.Left || m_BoxCorner == Box_Corner.BottomLeft)
				m_Box.X0 = Math.Min(m_oldX0 + iDeltaX, m_oldX1 - m_Box.m_MinWidth);			//I'm resizing the left, so we have to restore the position

			if (m_BoxCorner == Box_Corner.TopRight || m_BoxCorner == Box_Corner.Right || m_BoxCorner == Box_Corner.BottomRight)
				m_Box.X1 = Math.Max(m_oldX1 + iDeltaX, m_oldX0 + m_Box.m_MinWidth);			//Resizing the right, allow the space between the cursor and the original location

			m_fUsed = true;			//Then run the command at least once

			m_Parent.UpdateAllViews();
		}

		/// <summary>
		/// Justification of the command pattern.
		/// </summary>
		public override void Execute()
		{
			// Redo replays the last mouse position against the saved original edges.
			Continue(m_iNewX, m_iNewY);

			ParentDocument.Changed = true;

			m_Parent.UpdateAllViews();
		}

		/// <summary>
		/// Undo the Command.
		/// </summary>
		public override void Undo()
		{
			// All four edges are restored, whichever corner was dragged.
			m_Box.X0 = m_oldX0;
			m_Box.Y0 = m_oldY0;
			m_Box.X1 = m_oldX1;
			m_Box.Y1 = m_oldY1;

			ParentDocument.Changed = true;

			m_Parent.UpdateAllViews();
		}

	}

	public class DuplicateArrayList :  ArrayList
	{
		/// <summary>
		/// Linear search by OriginalElement. Returns null if no copy was made from Original.
		/// </summary>
		public DocElement GetCopyOf(DocElement Original)
		{
			foreach (DocElement copy in this)
				if (copy.OriginalElement == Original)
					return copy;

			return null;
		}
	}
}
