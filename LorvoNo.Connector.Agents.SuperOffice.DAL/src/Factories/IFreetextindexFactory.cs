/*
 * Adds two bulk deletes that return a bool to the generic Freetextindex factory. One is keyed by a
 * table id and record id, the other by an owner table id and owner record id.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IFreetextindexFactory : IFactory<Freetextindex>
	{
		/// <summary>
		/// Both delete pairs take two ints and an optional IConnectionContext, so keep the argument
		/// order straight when calling them.
		/// </summary>
		bool DeleteReferences( int tableId, int recordId );
		bool DeleteReferences( int tableId, int recordId, IConnectionContext connection );

		bool DeleteOwnerReferences( int ownerTableId, int ownerRecordId );
		bool DeleteOwnerReferences( int ownerTableId, int ownerRecordId, IConnectionContext connection );
	}
}
