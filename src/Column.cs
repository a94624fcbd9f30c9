/*
 * Describes a table column as a DataColumn plus a declared type name and a not-null flag, and
 * serializes itself by hand through ISerializable. Only the column name, type name and flag are
 * written and read back under matching keys.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace ERWon
{
	[Serializable]
	public class Column: DataColumn, ISerializable
	{
		#region Variables d'instance

		public string typeName;
		public bool NOTNULL; 
		
		#endregion 
		
		#region Constructeur 

	   	/// <summary>
	   	/// The underlying DataColumn type is always int; the declared type lives only in typeName.
	   	/// </summary>
	   	public Column(string columnName, string typeName, bool NOTNULL) : base(columnName, typeof(int))   { 
			this.typeName = typeName;
			this.NOTNULL = NOTNULL;
    	}
		
		#endregion 
		#region Sérialisation 

	    /// <summary>
	    /// The placeholder name is overwritten by the stored ColumnName just below.
	    /// </summary>
	    protected Column(SerializationInfo Info, StreamingContext Context) : base("tempname", typeof(int))   { 
			this.ColumnName = Info.GetString("ColumnName");
			this.typeName = Info.GetString("typeName");
			this.NOTNULL = Info.GetBoolean("NOTNULL");

    	}
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			info.AddValue("ColumnName", this.ColumnName);
			info.AddValue("typeName", this.typeName);
			info.AddValue("NOTNULL", this.NOTNULL);
		}
	 
		#endregion

	}
}
