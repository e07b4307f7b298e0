/*
 * Queries and clears Syncsocontact rows, keyed by associate id with contact and person ids, or by
 * external id strings. The deleted, soft-deleted and stale queries return SyncsocontactDeleted
 * projections, and every method has an IConnectionContext overload.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISyncsocontactFactory : IFactory<Syncsocontact>
	{
		/// <summary>
		/// SelectContact needs the associate, contact and person ids together and yields a single
		/// row, while SelectAssociate yields every row for one associate.
		/// </summary>
		Syncsocontact SelectContact( int associateId, int contactId, int personId );
		Syncsocontact SelectContact( int associateId, int contactId, int personId, IConnectionContext connection );

		IEnumerable<Syncsocontact>SelectAssociate( int associateId );
		IEnumerable<Syncsocontact>SelectAssociate( int associateId, IConnectionContext connection );

		/// <summary>
		/// SelectDeletedContacts and SelectStaleContacts each take four separate associate ids,
		/// associateId0 to associateId3, whereas SelectSoftDeletedContacts takes just one. Pass all
		/// four positional ids when calling the first two.
		/// </summary>
		IEnumerable<SyncsocontactDeleted>SelectDeletedContacts( int associateId0, int associateId1, int associateId2, int associateId3 );
		IEnumerable<SyncsocontactDeleted>SelectDeletedContacts( int associateId0, int associateId1, int associateId2, int associateId3, IConnectionContext connection );

		IEnumerable<SyncsocontactDeleted>SelectSoftDeletedContacts( int associateId );
		IEnumerable<SyncsocontactDeleted>SelectSoftDeletedContacts( int associateId, IConnectionContext connection );

		IEnumerable<SyncsocontactDeleted>SelectStaleContacts( int associateId0, int associateId1, int associateId2, int associateId3 );
		IEnumerable<SyncsocontactDeleted>SelectStaleContacts( int associateId0, int associateId1, int associateId2, int associateId3, IConnectionContext connection );

		/// <summary>
		/// External-id lookups mirror the Syncselection factory: a global sequence without an
		/// associate id, a single row per associate, and a separate external instance key lookup.
		/// </summary>
		IEnumerable<Syncsocontact>SelectExternalGlobal( string externalId );
		IEnumerable<Syncsocontact>SelectExternalGlobal( string externalId, IConnectionContext connection );

		Syncsocontact SelectExternalOne( int associateId, string externalId );
		Syncsocontact SelectExternalOne( int associateId, string externalId, IConnectionContext connection );

		Syncsocontact SelectExternalInstanceKey( int associateId, string externalInstanceId );
		Syncsocontact SelectExternalInstanceKey( int associateId, string externalInstanceId, IConnectionContext connection );

		/// <summary>
		/// DeleteAll has no filter parameter and returns a bool.
		/// </summary>
		bool DeleteAll();
		bool DeleteAll( IConnectionContext connection );
	}
}
