using System;
using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business record for one conceptual database row; the properties only forward to the
	/// protected fields of the transfer object, so the column order and null handling live there.
	/// </summary>
	public class Conceptualdatabase
	  : ConceptualdatabaseTransferObject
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
		/// Column Definition: name varchar(80) 
		/// </summary>
		public string Name
		{
			get { return base.name; }
			set { base.name = value; }
		}
	
		/// <summary>
		/// Column Definition: metaVersion int 
		/// </summary>
		public int? Metaversion
		{
			get { return base.metaversion; }
			set { base.metaversion = value; }
		}
	
		/// <summary>
		/// Column Definition: metaRevision smallint 
		/// </summary>
		public short? Metarevision
		{
			get { return base.metarevision; }
			set { base.metarevision = value; }
		}
	
		/// <summary>
		/// Column Definition: version int 
		/// </summary>
		public int? Version
		{
			get { return base.version; }
			set { base.version = value; }
		}
	
		/// <summary>
		/// Column Definition: revision smallint 
		/// </summary>
		public short? Revision
		{
			get { return base.revision; }
			set { base.revision = value; }
		}
	
		/// <summary>
		/// Column Definition: ctabchecksum int 
		/// </summary>
		public int? CtabChecksum
		{
			get { return base.ctabChecksum; }
			set { base.ctabChecksum = value; }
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
		/// Returns a record with every column set to zero or an empty string rather than null, so
		/// saving it writes values instead of database nulls for the nullable columns.
		/// </summary>
		public static Conceptualdatabase GetDefault()
		{
			Conceptualdatabase transferObject = new Conceptualdatabase();

			transferObject.id = 0;
			transferObject.name = string.Empty;
			transferObject.metaversion = 0;
			transferObject.metarevision = 0;
			transferObject.version = 0;
			transferObject.revision = 0;
			transferObject.ctabChecksum = 0;
			transferObject.checksum = 0;
	
			return transferObject;
		}
		#endregion
	}
}
