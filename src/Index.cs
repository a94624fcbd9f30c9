using System;
using System.Data;
using System.Runtime.Serialization;

namespace ERWon
{
	[Serializable]
	public class Index: ColumnCollection, ISerializable
	{
		#region Variables d'instance
		
		public bool[] asc;
		public string Name;
		#endregion 
		
		#region Constructeur 
		public Index(string Name): base() {
			this.asc = new bool[0];
			this.Name = Name;
		}
		#endregion 
		#region Méthodes 
		
		/// <summary>
		/// Keeps asc parallel to m_Columns: asc[k] is the sort direction of m_Columns[k]. Example:
		/// after adding three columns, both arrays have length 3.
		/// </summary>
		public void AddColumn (Column col, bool asc) {
			// Ajoute la colonna
			base.AddColumn(col);
			// Dá um resize no bool e adiciona o conteudo
			bool[] temparray = new bool[m_Columns.GetLength(0)];
			this.asc.CopyTo(temparray, 0);
			temparray[m_Columns.GetLength(0) -1  ] = asc;
			this.asc = temparray;
		}
		
		
		/// <summary>
		/// Must run before base.DelColumn: the matching index i is found in m_Columns, which still
		/// holds the removed column at this point. Calling base first would shift the columns and
		/// misalign asc.
		/// </summary>
		public override void DelColumn (Column col) {
			// Faz resize do array
			bool[] temparray = new bool[m_Columns.GetLength(0) -1 ];
			
			int i=0;
			for(int u=0; u<= temparray.GetLength(0) -1 ;u++) {
				
				if (m_Columns[i].Equals(col))
					i++;
				
				temparray[u] = asc[i];
				
				i++;

			}
            //Coloca o Array bool como campo da Classe
			this.asc = temparray;

			//Chama método da superclasse.
			base.DelColumn(col);

		}
		#endregion 
		#region Sérialisation 


		/// <summary>
		/// The base constructor restores m_Columns first, so asc and m_Columns come back with
		/// matching lengths.
		/// </summary>
		protected Index(SerializationInfo Info, StreamingContext Context) : base(Info, Context) {
			Name = Info.GetString("Name");
			asc = Info.GetValue("asc", typeof(bool[])) as bool[];
		}
	 
		/// <summary>
		/// The base call must stay first, because it stores m_Columns under the key "m_Columns",
		/// which the serialization constructor reads back.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			base.GetObjectData(info,context);
			info.AddValue("Name", Name);
			info.AddValue("asc", asc);
		}
		#endregion 
	}

	/// <summary>
	/// The primary key index of an entity; Entity keeps it as m_PK and m_Indexes[0].
	/// </summary>
	[Serializable]
	public class PKIndex: Index
	{
		public PKIndex(string Name): base(Name) {
		}

		protected PKIndex(SerializationInfo Info, StreamingContext Context) : base(Info, Context) {
		}
	}

	/// <summary>
	/// A unique (alternate key) index of an entity.
	/// </summary>
	[Serializable]
	public class UniqueIndex: Index
	{
		public UniqueIndex(string Name): base(Name) {
		}

		protected UniqueIndex(SerializationInfo Info, StreamingContext Context) : base(Info, Context) {
		}
	}
}
