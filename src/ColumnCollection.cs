/*
 * Keeps an ordered list of Column objects in a plain array that is reallocated one slot longer on
 * each add and one shorter on each delete, and serializes the whole array under one key.
 */
using System;
using System.Data;
using System.Runtime.Serialization;


namespace ERWon
{
	[Serializable]
	public class ColumnCollection : ISerializable  {
		
		#region Variables d'instance

		public Column[] m_Columns;
		
		#endregion 
		#region Constructeur 

		public ColumnCollection() {
			m_Columns = new Column[0];
		}
		
		#endregion 
		#region Méthodes 

		
		public virtual void AddColumn (Column col) {
			Column[] temparray = new Column[m_Columns.GetLength(0) +1 ];
			m_Columns.CopyTo(temparray, 0);
			temparray[m_Columns.GetLength(0) ] = col;
			m_Columns = temparray;
		}
		
		
		/// <summary>
		/// col must be present: deleting b from [a,b,c] copies a, skips b when i reaches 1, then
		/// copies c, giving [a,c].
		/// </summary>
		public virtual void DelColumn (Column col) {
			Column[] temparray = new Column[m_Columns.GetLength(0) -1 ];
			int i=0;
			for(int u=0; u<=temparray.GetLength(0) -1 ;u++) {
				if (m_Columns[i].Equals(col))
					i++;
				temparray[u] = m_Columns[i];
				i++;
			}

			m_Columns = temparray;
		}
		
		#endregion 
		#region Sérialisation 

		protected ColumnCollection(SerializationInfo Info, StreamingContext Context) {
			m_Columns = Info.GetValue("m_Columns", typeof(Column[])) as Column[];
		}
	 
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			info.AddValue("m_Columns", this.m_Columns);
		}
		
		#endregion 
	
	}
}
