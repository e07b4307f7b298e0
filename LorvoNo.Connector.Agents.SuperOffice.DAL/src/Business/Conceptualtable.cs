using System;
using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business record for one conceptual table row; each property forwards to a protected field of
	/// the transfer object, which owns the column order and null mapping.
	/// </summary>
	public class Conceptualtable
	  : ConceptualtableTransferObject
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
		/// Column Definition: tableNumber smallint 
		/// </summary>
		public short? Tablenumber
		{
			get { return base.tablenumber; }
			set { base.tablenumber = value; }
		}
	
		/// <summary>
		/// Column Definition: conceptualDatabaseId int 
		/// </summary>
		public int? ConceptualdatabaseId
		{
			get { return base.conceptualdatabaseId; }
			set { base.conceptualdatabaseId = value; }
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
		/// Column Definition: version smallint 
		/// </summary>
		public short? Version
		{
			get { return base.version; }
			set { base.version = value; }
		}
	
		/// <summary>
		/// Column Definition: vlenStartFieldNumber smallint 
		/// </summary>
		public short? Vlenstartfieldnumber
		{
			get { return base.vlenstartfieldnumber; }
			set { base.vlenstartfieldnumber = value; }
		}
	
		/// <summary>
		/// Column Definition: sequenceFieldNumber smallint 
		/// </summary>
		public short? Sequencefieldnumber
		{
			get { return base.sequencefieldnumber; }
			set { base.sequencefieldnumber = value; }
		}
	
		/// <summary>
		/// Column Definition: cfldchecksum int 
		/// </summary>
		public int? CfldChecksum
		{
			get { return base.cfldChecksum; }
			set { base.cfldChecksum = value; }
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
		/// Zero and empty string are used instead of null, so a default record writes concrete
		/// values for every nullable column, including a conceptual database id of 0.
		/// </summary>
		public static Conceptualtable GetDefault()
		{
			Conceptualtable transferObject = new Conceptualtable();

			transferObject.id = 0;
			transferObject.tablenumber = 0;
			transferObject.conceptualdatabaseId = 0;
			transferObject.name = string.Empty;
			transferObject.version = 0;
			transferObject.vlenstartfieldnumber = 0;
			transferObject.sequencefieldnumber = 0;
			transferObject.cfldChecksum = 0;
			transferObject.checksum = 0;
	
			return transferObject;
		}
		#endregion
	}
}
