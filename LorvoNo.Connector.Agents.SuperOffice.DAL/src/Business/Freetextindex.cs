/*
 * Wraps the inherited fields of FreetextindexTransferObject in pass-through properties and adds
 * GetDefault, which returns a new instance with every field at 0; it uses no strings, so it needs
 * no System import.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Freetextindex: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.FreetextindexTransferObject
	{
		#region Properties
		
			public int FreetextindexId
			{
				get {return freetextindexId;}
				set {freetextindexId = value;}
			}
			
			public int FreetextwordsId
			{
				get {return freetextwordsId;}
				set {freetextwordsId = value;}
			}
			
			/// <summary>
			/// A short, so table numbers above 32767 cannot be stored.
			/// </summary>
			public short TableId
			{
				get {return tableId;}
				set {tableId = value;}
			}
			
			public int RecordId
			{
				get {return recordId;}
				set {recordId = value;}
			}
			
			public short OwnertableId
			{
				get {return ownertableId;}
				set {ownertableId = value;}
			}
			
			public int OwnerrecordId
			{
				get {return ownerrecordId;}
				set {ownerrecordId = value;}
			}
			
			public short Infile
			{
				get {return infile;}
				set {infile = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		/// <summary>
		/// All members are non-nullable numbers, so a default instance holds 0 everywhere; the
		/// uncast 0 literals convert to short implicitly because they are constants in range.
		/// </summary>
		public static Freetextindex GetDefault() 
		{
			return new Freetextindex()
			{
			freetextindexId = 0,
			freetextwordsId = 0,
			tableId = 0,
			recordId = 0,
			ownertableId = 0,
			ownerrecordId = 0,
			infile = 0,
			};
		}

		
		#endregion // Constructors
	} // Freetextindex
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
