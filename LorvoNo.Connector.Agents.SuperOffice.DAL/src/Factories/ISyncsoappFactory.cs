/*
 * Reads and clears Syncsoapp rows, addressed by associate id, appointment id, contact or person
 * id, or external id strings. Lookups come as single-row or sequence variants, and the
 * recurring-specific queries return sequences. Some queries return projection types instead of
 * Syncsoapp: SyncsoappRecurrenceRuleTuple, SyncsoappContacts, SyncsoappMovedTuple and
 * SyncsoappNewContactsTuple. Every method has a twin that also takes an IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISyncsoappFactory : IFactory<Syncsoapp>
	{
		/// <summary>
		/// SelectExternalGlobal takes no associate id and yields a sequence. The single-row lookups
		/// below add an associate id and an includeRecurring argument.
		/// </summary>
		IEnumerable<Syncsoapp>SelectExternalGlobal( string externalId );
		IEnumerable<Syncsoapp>SelectExternalGlobal( string externalId, IConnectionContext connection );

		/// <summary>
		/// includeRecurring is passed as an int, not a bool. Both single-row lookups, by external
		/// id and by external instance id, take it in the same position.
		/// </summary>
		Syncsoapp SelectExternalOne( int associateId, int includeRecurring, string externalId );
		Syncsoapp SelectExternalOne( int associateId, int includeRecurring, string externalId, IConnectionContext connection );

		Syncsoapp SelectExternalInstanceKey( int associateId, int includeRecurring, string externalInstanceId );
		Syncsoapp SelectExternalInstanceKey( int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection );

		/// <summary>
		/// The recurring variants drop includeRecurring and return sequences, so callers must
		/// handle zero, one or many rows. Only the Global form omits the associate id.
		/// </summary>
		IEnumerable<Syncsoapp>SelectRecurringExternalGlobal( string externalId );
		IEnumerable<Syncsoapp>SelectRecurringExternalGlobal( string externalId, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectRecurringExternal( int associateId, string externalId );
		IEnumerable<Syncsoapp>SelectRecurringExternal( int associateId, string externalId, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectRecurringExternalInstanceKey( int associateId, string externalInstanceId );
		IEnumerable<Syncsoapp>SelectRecurringExternalInstanceKey( int associateId, string externalInstanceId, IConnectionContext connection );

		/// <summary>
		/// Recurrence-rule lookups return a single SyncsoappRecurrenceRuleTuple rather than a row.
		/// They are keyed by associate id plus either the external id or the external instance id.
		/// </summary>
		SyncsoappRecurrenceRuleTuple SelectRecurrenceRule( int associateId, string externalId );
		SyncsoappRecurrenceRuleTuple SelectRecurrenceRule( int associateId, string externalId, IConnectionContext connection );

		SyncsoappRecurrenceRuleTuple SelectRecurrenceRuleOnExternalInstanceId( int associateId, string externalInstanceId );
		SyncsoappRecurrenceRuleTuple SelectRecurrenceRuleOnExternalInstanceId( int associateId, string externalInstanceId, IConnectionContext connection );

		/// <summary>
		/// instanceDate is an int rather than a DateTime. The Original variant that follows takes
		/// the same three arguments in the same order and also returns a sequence.
		/// </summary>
		IEnumerable<Syncsoapp>SelectRecurringExternalInstance( int associateId, string externalId, int instanceDate );
		IEnumerable<Syncsoapp>SelectRecurringExternalInstance( int associateId, string externalId, int instanceDate, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectRecurringExternalOriginalInstance( int associateId, string externalId, int instanceDate );
		IEnumerable<Syncsoapp>SelectRecurringExternalOriginalInstance( int associateId, string externalId, int instanceDate, IConnectionContext connection );

		/// <summary>
		/// SelectAppointment returns one row for an associate and appointment pair. The contact and
		/// person queries below add an int recurring argument and return sequences.
		/// </summary>
		Syncsoapp SelectAppointment( int associateId, int appointmentId );
		Syncsoapp SelectAppointment( int associateId, int appointmentId, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectContact( int associateId, int contactId, int recurring );
		IEnumerable<Syncsoapp>SelectContact( int associateId, int contactId, int recurring, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectPerson( int associateId, int personId, int recurring );
		IEnumerable<Syncsoapp>SelectPerson( int associateId, int personId, int recurring, IConnectionContext connection );

		/// <summary>
		/// The global appointment queries take selectRank and rank instead of an associate id.
		/// SelectAppointmentGlobalOne takes the same three arguments but returns a single row.
		/// </summary>
		IEnumerable<Syncsoapp>SelectAppointmentGlobal( int selectRank, int rank, int appointmentId );
		IEnumerable<Syncsoapp>SelectAppointmentGlobal( int selectRank, int rank, int appointmentId, IConnectionContext connection );

		Syncsoapp SelectAppointmentGlobalOne( int selectRank, int rank, int appointmentId );
		Syncsoapp SelectAppointmentGlobalOne( int selectRank, int rank, int appointmentId, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectAssociate( int associateId );
		IEnumerable<Syncsoapp>SelectAssociate( int associateId, IConnectionContext connection );

		/// <summary>
		/// beforeDate is passed as an int, like instanceDate, and recurring is an int, as in
		/// SelectContact and SelectPerson.
		/// </summary>
		IEnumerable<Syncsoapp>SelectAppointmentsBefore( int associateId, int beforeDate, int recurring );
		IEnumerable<Syncsoapp>SelectAppointmentsBefore( int associateId, int beforeDate, int recurring, IConnectionContext connection );

		/// <summary>
		/// SelectContacts returns SyncsoappContacts items rather than Syncsoapp rows, so the result
		/// cannot be passed where Syncsoapp is expected.
		/// </summary>
		IEnumerable<SyncsoappContacts>SelectContacts( int associateId );
		IEnumerable<SyncsoappContacts>SelectContacts( int associateId, IConnectionContext connection );

		/// <summary>
		/// The deleted, stale and moved queries are keyed only by selectRank and rank, with no
		/// associate id. The moved query returns SyncsoappMovedTuple items.
		/// </summary>
		IEnumerable<Syncsoapp>SelectGlobalDeletedAppointments( int selectRank, int rank );
		IEnumerable<Syncsoapp>SelectGlobalDeletedAppointments( int selectRank, int rank, IConnectionContext connection );

		IEnumerable<Syncsoapp>SelectStaleStates( int selectRank, int rank );
		IEnumerable<Syncsoapp>SelectStaleStates( int selectRank, int rank, IConnectionContext connection );

		IEnumerable<SyncsoappMovedTuple>SelectMovedAppointments( int selectRank, int rank );
		IEnumerable<SyncsoappMovedTuple>SelectMovedAppointments( int selectRank, int rank, IConnectionContext connection );

		/// <summary>
		/// The plain and soft-delete new-contact queries both take only an associate id and return
		/// SyncsoappNewContactsTuple items.
		/// </summary>
		IEnumerable<SyncsoappNewContactsTuple>SelectNewContacts( int associateId );
		IEnumerable<SyncsoappNewContactsTuple>SelectNewContacts( int associateId, IConnectionContext connection );

		IEnumerable<SyncsoappNewContactsTuple>SelectNewSoftDeleteContacts( int associateId );
		IEnumerable<SyncsoappNewContactsTuple>SelectNewSoftDeleteContacts( int associateId, IConnectionContext connection );

		/// <summary>
		/// DeleteAll takes no key besides the optional connection and reports its outcome as a
		/// bool.
		/// </summary>
		bool DeleteAll();
		bool DeleteAll( IConnectionContext connection );
	}
}
