/*
 * Queries and clears Syncselection rows. A row is addressed by an associate id together with
 * either contact and person ids or an external id string, and every method has a twin that also
 * takes an IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISyncselectionFactory : IFactory<Syncselection>
	{
		/// <summary>
		/// SelectContact needs all three ids and returns a single row, unlike SelectAssociate,
		/// which returns every row for the associate as a sequence.
		/// </summary>
		Syncselection SelectContact( int associateId, int contactId, int personId );
		Syncselection SelectContact( int associateId, int contactId, int personId, IConnectionContext connection );

		IEnumerable<Syncselection>SelectAssociate( int associateId );
		IEnumerable<Syncselection>SelectAssociate( int associateId, IConnectionContext connection );

		/// <summary>
		/// SelectExternalGlobal takes no associate id and returns a sequence. SelectExternalOne
		/// scopes the same external id to one associate and yields a single row.
		/// </summary>
		IEnumerable<Syncselection>SelectExternalGlobal( string externalId );
		IEnumerable<Syncselection>SelectExternalGlobal( string externalId, IConnectionContext connection );

		Syncselection SelectExternalOne( int associateId, string externalId );
		Syncselection SelectExternalOne( int associateId, string externalId, IConnectionContext connection );

		/// <summary>
		/// Lookup by external instance id uses a key separate from the external id and is also
		/// scoped to one associate.
		/// </summary>
		Syncselection SelectExternalInstanceKey( int associateId, string externalInstanceId );
		Syncselection SelectExternalInstanceKey( int associateId, string externalInstanceId, IConnectionContext connection );

		/// <summary>
		/// The deleted and soft-deleted member queries share the same associate id and search
		/// category id parameters and both return Syncselection sequences.
		/// </summary>
		IEnumerable<Syncselection>SelectDeletedMembers( int associateId, int searchCatId );
		IEnumerable<Syncselection>SelectDeletedMembers( int associateId, int searchCatId, IConnectionContext connection );

		IEnumerable<Syncselection>SelectSoftDeletedMembers( int associateId, int searchCatId );
		IEnumerable<Syncselection>SelectSoftDeletedMembers( int associateId, int searchCatId, IConnectionContext connection );

		bool DeleteAll();
		bool DeleteAll( IConnectionContext connection );
	}
}
