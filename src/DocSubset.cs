using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;

namespace ERWon
{
	/// <summary>
	/// A DocSubset is a set of DocObjects that lie in one's document. It is largely
	/// used for representing the selected items.
	/// 
	/// WARNING: this class can affect PropertyGrids (which must be passed to the
	/// constructor). Deserialize a DocSubset as part of a clipboard paste at your
	/// own risk! Must support properties of individual objects on a per-object basis
	/// and on groups of dfferent objects.
	/// </summary>
	[Serializable]
	public class DocSubset : ISerializable
	{
		/**
		* Constructor.
		* @param Properties The property grid with which this class should interface.
		**/
		public DocSubset(PropertyGrid Properties)
		{
			m_Properties = Properties;
		}
        // The property grid containing our selected objects
		private PropertyGrid m_Properties = null;

		#region ISerializable Members
        /**
        * Serialization constructor; deserialize.
        * @param Info The serialization data.
        * @param Context Serialization context.
        **/
		protected DocSubset(SerializationInfo Info, StreamingContext Context) 
		{
			// Only the element list is restored. m_Properties stays null after deserializing, so
			// the property grid methods do nothing for a pasted DocSubset.
			m_Elements = Info.GetValue("SelectionSet", typeof(ArrayList)) as ArrayList;
		}
		
		/**
		* Serialize object.
		* @param Info Store serialized values here.
		* @param Context The context of this call.
		**/
		public virtual void GetObjectData(SerializationInfo Info, StreamingContext Context)
		{
		}
		#endregion

		// The number of objects in this selection.
		public uint Size
		{
			get { return (uint)m_Elements.Count; }
		}

		// The list of DocObjects in this selection.
		public ArrayList m_Elements = new ArrayList();

		/**
		* Create duplicate copies of the objects in this set, without links to their
		* originals. Useful for pasting/cloning things.
		* @var ActiveDocument Exclude child objects that don't belong to this document.
		* @return An ArrayList of deep-copied objects. The OriginalElement member
		*  will be null for them.
		* @note Because the copies should be pasted as a set (that doesn't reference
		*  the original objects), links among objects in our selection must be
		*  preserved; rather, links to objects not in our selection should be removed
		*  from the copies.
		**/
		public System.Collections.ArrayList CreateDuplicates(DocElement ActiveDocument)
		{
			// Maintain a set of newly-created objects
			DuplicateArrayList duplicates = new DuplicateArrayList();

			// Copy our selection into that set
			System.Collections.ArrayList workingCopy = new ArrayList(m_Elements);
			foreach( DocElement elem in workingCopy )
			{
				Box asBox = elem as Box;
				Box copyOf;
				if( asBox != null )
				{
					// Box must be a child of our ActiveDocument (e.g, don't
					// copy objects that are members of objects)
					if( !asBox.ChildOf( ActiveDocument ) ) continue;
					copyOf = asBox.CreateClipboardCopy() as Box;
					duplicates.Add( copyOf );
				}
			}
			// Each copy still points at its source through OriginalElement, so the boxes already
			// copied drop out of the working list and only lines and skipped items go to the
			// second pass.
			foreach( DocElement elem in duplicates )
				if( elem != null ) workingCopy.Remove( elem.OriginalElement );

			// Second loop: clone lines, relinking them to connect to
			// newly-created objects.
			foreach( DocElement elem in workingCopy )
			{
				Line asLine = elem as Line;
				Line copyOf;
				if( asLine != null )
				{
					// Must be a child of our ActiveDocument (e.g, don't
					// copy objects that are members of objects)
					if( !asLine.ChildOf( ActiveDocument ) ) continue;

					// Get a clipboardy clone
					copyOf = asLine.CreateClipboardCopy() as Line;

					// Hook clone to endpoints
					Box copiedSource, copiedDestination;
					// A line keeps an endpoint only when that box was copied too. An endpoint
					// outside the selection, or one that is not a Box, becomes null, so pasted
					// lines never reference original objects.
					copiedSource = duplicates.GetCopyOf(copyOf.Source as Box) as Box;
					if( copiedSource != null ) copyOf.Source = copiedSource;
					else copyOf.Source = null;
					copiedDestination = duplicates.GetCopyOf(copyOf.Destination as Box) as Box;
					if( copiedDestination != null ) copyOf.Destination = copiedDestination;
					else copyOf.Destination = null;
					
					// Add to set
					duplicates.Add(copyOf);
				}
			}
			foreach( DocElement elem in duplicates )
				if( elem != null ) workingCopy.Remove( elem.OriginalElement );

			// Anything left here was skipped because it is not a child of ActiveDocument. A box or
			// line of this document still left means it was neither copied nor removed.
			foreach( DocElement elem in workingCopy )
				Debug.Assert( !elem.ChildOf( ActiveDocument ) );

			// Nullify OriginalElement links
			foreach( DocElement elem in duplicates ) elem.OriginalElement = null;
			
			// The copies are returned in a plain ArrayList, boxes first and then lines, and their
			// OriginalElement is already null.
			return new ArrayList(duplicates);
		}

		/**
		* Select an item.
		**/
		public void Select(DocElement Thing)
		{
			Thing.Select();
			if( !m_Elements.Contains(Thing) )
			{
				m_Elements.Add(Thing);

				// Add to property grid
				AddToPropertyGrid(Thing);
			}
		}
		
		/**
		* Deselect an item.
		**/
		public void Deselect(DocElement Thing)
		{
			Thing.Deselect();
			m_Elements.Remove( Thing );

			// Remove from property grid
			RemoveFromPropertyGrid(Thing);
		}

		/**
		* Remove selected objects.
		**/
		public void Remove(System.Collections.ArrayList Objects)
		{
			foreach( DocElement elem in Objects )
			{
				// Only items that are still selected are deselected. Items not in this set are
				// also taken out of the list and the grid, which does nothing for them.
				if( elem.Selected ) elem.Deselect();
				m_Elements.Remove(elem);
				RemoveFromPropertyGrid(elem);
			}
		}

		/**
		* Deselect all objects, and clear this selection.
		**/
		public void Empty()
		{
			// Deselect is repeated until Selected is false, in case one call does not clear the
			// flag, for example after an item was selected more than once.
			foreach( DocElement elem in m_Elements ) while( elem.Selected ) elem.Deselect();
			m_Elements.Clear();
			if( m_Properties != null )
				m_Properties.SelectedObject = null;
		}

		/**
		* @return True if this selection is empty.
		**/
		public bool IsEmpty()
		{
			return m_Elements.Count == 0;
		}

		/**
		* Internal.
		*
		* Add an object to the property grid, making sure to select its object,
		* not the animation wrapper.
		*
		* @param Thing The object to add.
		**/
		private void AddToPropertyGrid( DocElement Thing )
		{
			if( m_Properties == null ) return;
			
			// Add our item to the list of selected objects
			int numExisting = m_Properties.SelectedObjects.Length;
			// An empty grid takes Thing as its single object.
			if( numExisting < 1 ) m_Properties.SelectedObject = Thing;
			else
			{
				// Builds a new array with one extra slot at the end for Thing. Existing
				// non-DocElement entries are skipped and leave a null gap; RemoveFromPropertyGrid
				// later ignores such gaps.
				object[] oldObjects = new object[numExisting + 1];
				int src = 0;
				foreach( object it in m_Properties.SelectedObjects )
				{
					DocElement as_docobj = it as DocElement;
					if( as_docobj != null )
					{
						oldObjects[src] = as_docobj;
						++src;
					}
					else Debug.Assert(false);
				}
				oldObjects[oldObjects.Length-1] = Thing;

				// Re-select the property grid
				m_Properties.SelectedObjects = oldObjects;
			}
		}

		/**
		* Inverse of AddToPropertyGrid.
		**/
		private void RemoveFromPropertyGrid( DocElement Thing )
		{
			if( m_Properties == null ) return;
			
			// Remove this element from the set of selected objects; one that is not in the grid
			// leaves it as it is
			if( m_Properties.SelectedObjects.Length > 1 && Array.IndexOf(m_Properties.SelectedObjects, Thing) >= 0 )
			{
				// Create a subset of selected objects
				object[] oldObjects = new object[ m_Properties.SelectedObjects.Length - 1 ];
				int to = 0;
				foreach( DocElement it in m_Properties.SelectedObjects )
					if( it != Thing && it != null )
					{
						oldObjects[to] = it;
						++to;
					}

				// Re-select the property grid
				// Note: workaround for a very evil .net bug
				try
				{
					// On failure the grid is cleared rather than left in a partial state.
					m_Properties.SelectedObjects = oldObjects;
				}
				catch( System.Exception e )
				{
					System.Console.Out.Write(e.ToString());
					m_Properties.SelectedObjects = null;
				}
			}
			else
			{
				// Select nothing
				if( m_Properties.SelectedObject == Thing ) m_Properties.SelectedObject = null;
			}

		}
	}
}
