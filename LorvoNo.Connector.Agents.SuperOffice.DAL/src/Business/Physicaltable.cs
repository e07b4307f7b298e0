using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business record for one physical table row, linking a conceptual table to a physical
	/// database; the properties forward to the transfer object's fields.
	/// </summary>
	public class Physicaltable
	  : PhysicaltableTransferObject
	{
		#region Public Properties
		/// <summary>
		/// Column Definition: id int Not Null
		/// </summary>
		public int Id
		{
			get { return base.id; }
			set { base.id = value; }
		}
	
		/// <summary>
		/// Column Definition: conceptualTableId int 
		/// </summary>
		public int? ConceptualtableId
		{
			get { return base.conceptualtableId; }
			set { base.conceptualtableId = value; }
		}
	
		/// <summary>
		/// Column Definition: physicalDatabaseId int 
		/// </summary>
		public int? PhysicaldatabaseId
		{
			get { return base.physicaldatabaseId; }
			set { base.physicaldatabaseId = value; }
		}
	
		/// <summary>
		/// Column Definition: tableNumber smallint 
		/// </summary>
		public short? Tablenumber
		{
			get { return base.tablenumber; }
			set { base.tablenumber = value; }
		}
	
		/// <summary>
		/// Column Definition: name varchar(35) 
		/// </summary>
		public string Name
		{
			get { return base.name; }
			set { base.name = value; }
		}
	
		/// <summary>
		/// Column Definition: prefix varchar(2) 
		/// </summary>
		public string Prefix
		{
			get { return base.prefix; }
			set { base.prefix = value; }
		}
	
		/// <summary>
		/// Column Definition: master smallint 
		/// </summary>
		public short? Master
		{
			get { return base.master; }
			set { base.master = value; }
		}
	
		/// <summary>
		/// Column Definition: dataFileXtent smallint 
		/// </summary>
		public short? Datafilextent
		{
			get { return base.datafilextent; }
			set { base.datafilextent = value; }
		}
	
		/// <summary>
		/// Column Definition: indexFileXtent smallint 
		/// </summary>
		public short? Indexfilextent
		{
			get { return base.indexfilextent; }
			set { base.indexfilextent = value; }
		}
	
		/// <summary>
		/// Column Definition: dataFileMode smallint 
		/// </summary>
		public short? Datafilemode
		{
			get { return base.datafilemode; }
			set { base.datafilemode = value; }
		}
	
		/// <summary>
		/// Column Definition: indexFileMode smallint 
		/// </summary>
		public short? Indexfilemode
		{
			get { return base.indexfilemode; }
			set { base.indexfilemode = value; }
		}
	
		/// <summary>
		/// Column Definition: pfldChecksum int 
		/// </summary>
		public int? PfldChecksum
		{
			get { return base.pfldChecksum; }
			set { base.pfldChecksum = value; }
		}
	
		/// <summary>
		/// Column Definition: checksum int 
		/// </summary>
		public int? Checksum
		{
			get { return base.checksum; }
			set { base.checksum = value; }
		}

		/// <summary>
		/// Every column gets zero or an empty string, so a saved default never sends database
		/// nulls; prefix becomes an empty string, which fits within varchar(2).
		/// </summary>
		public static Physicaltable GetDefault()
		{
			Physicaltable transferObject = new Physicaltable();

			transferObject.id = 0;
			transferObject.conceptualtableId = 0;
			transferObject.physicaldatabaseId = 0;
			transferObject.tablenumber = 0;
			transferObject.name = string.Empty;
			transferObject.prefix = string.Empty;
			transferObject.master = 0;
			transferObject.datafilextent = 0;
			transferObject.indexfilextent = 0;
			transferObject.datafilemode = 0;
			transferObject.indexfilemode = 0;
			transferObject.pfldChecksum = 0;
			transferObject.checksum = 0;
	
			return transferObject;
		}
		#endregion
	}
}
