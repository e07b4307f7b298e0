/*
 * Declares the query contract for Syncsotask rows. It adds lookups keyed by associate, contact,
 * person, appointment, external id and rank to the generic IFactory<Syncsotask> and non-generic
 * IFactory contracts. Every query comes as a pair of overloads that differ only by a trailing
 * IConnectionContext, so a caller can run several calls on one supplied connection or leave the
 * connection to the implementation. Most lookups return either one Syncsotask or a sequence of
 * them, while three return tuple projections instead of full rows.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Implementations must satisfy both base factory contracts as well as every overload pair
    /// below.
    /// </summary>
    public interface ISyncsotaskFactory : IFactory<Syncsotask>, IFactory
    {
        IEnumerable<Syncsotask> SelectExternalGlobal(string externalId);
        IEnumerable<Syncsotask> SelectExternalGlobal(string externalId, IConnectionContext connection);

        /// <summary>
        /// includeRecurring is an int, not a bool, so the values it accepts are set by the
        /// implementation, not by the type system.
        /// </summary>
        Syncsotask SelectExternalOne(int associateId, int includeRecurring, string externalId);
        Syncsotask SelectExternalOne(int associateId, int includeRecurring, string externalId, IConnectionContext connection);

        /// <summary>
        /// Same shape as SelectExternalOne but keyed by externalInstanceId instead of externalId;
        /// both return one Syncsotask, not a sequence.
        /// </summary>
        Syncsotask SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId);
        Syncsotask SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection);

        IEnumerable<Syncsotask> SelectAssociate(int associateId);
        IEnumerable<Syncsotask> SelectAssociate(int associateId, IConnectionContext connection);

        IEnumerable<Syncsotask> SelectContact(int associateId, int includeRecurring, int contactId);
        IEnumerable<Syncsotask> SelectContact(int associateId, int includeRecurring, int contactId, IConnectionContext connection);

        IEnumerable<Syncsotask> SelectPerson(int associateId, int includeRecurring, int personId);
        IEnumerable<Syncsotask> SelectPerson(int associateId, int includeRecurring, int personId, IConnectionContext connection);

        Syncsotask SelectAppointment(int associateId, int appointmentId);
        Syncsotask SelectAppointment(int associateId, int appointmentId, IConnectionContext connection);

        /// <summary>
        /// SelectAppointmentGlobal and SelectAppointmentGlobalOne take identical arguments and
        /// differ only in returning a sequence versus a single Syncsotask.
        /// </summary>
        IEnumerable<Syncsotask> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId);
        IEnumerable<Syncsotask> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId, IConnectionContext connection);

        Syncsotask SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId);
        Syncsotask SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId, IConnectionContext connection);

        /// <summary>
        /// beforeDate is an int, so the caller must pass a date already in the integer form the
        /// implementation expects, not a DateTime.
        /// </summary>
        IEnumerable<Syncsotask> SelectAppointmentsBefore(int associateId, int beforeDate);
        IEnumerable<Syncsotask> SelectAppointmentsBefore(int associateId, int beforeDate, IConnectionContext connection);

        /// <summary>
        /// Returns a SyncsotaskRecurrenceRuleTuple projection rather than a full Syncsotask row.
        /// </summary>
        SyncsotaskRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId);
        SyncsotaskRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId, IConnectionContext connection);

        IEnumerable<Syncsotask> SelectRecurringExternalGlobal(string externalId);
        IEnumerable<Syncsotask> SelectRecurringExternalGlobal(string externalId, IConnectionContext connection);

        IEnumerable<Syncsotask> SelectRecurringExternal(int associateId, string externalId);
        IEnumerable<Syncsotask> SelectRecurringExternal(int associateId, string externalId, IConnectionContext connection);

        /// <summary>
        /// The recurring lookups return sequences, even this instance-key variant whose
        /// non-recurring counterpart SelectExternalInstanceKey returns a single row.
        /// </summary>
        IEnumerable<Syncsotask> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId);
        IEnumerable<Syncsotask> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId, IConnectionContext connection);

        /// <summary>
        /// Takes no associateId, unlike most lookups here; only selectRank and rank are passed.
        /// </summary>
        IEnumerable<Syncsotask> SelectStaleStates(int selectRank, int rank);
        IEnumerable<Syncsotask> SelectStaleStates(int selectRank, int rank, IConnectionContext connection);

        IEnumerable<SyncsotaskNewContactsTuple> SelectNewContacts(int associateId);
        IEnumerable<SyncsotaskNewContactsTuple> SelectNewContacts(int associateId, IConnectionContext connection);

        /// <summary>
        /// Same argument and the same SyncsotaskNewContactsTuple sequence as SelectNewContacts, so
        /// callers can handle either result with the same code.
        /// </summary>
        IEnumerable<SyncsotaskNewContactsTuple> SelectNewSoftDeleteContacts(int associateId);
        IEnumerable<SyncsotaskNewContactsTuple> SelectNewSoftDeleteContacts(int associateId, IConnectionContext connection);

        /// <summary>
        /// Takes no filter arguments; the bool result reports the outcome as defined by the
        /// implementation.
        /// </summary>
        bool DeleteAll();
        bool DeleteAll(IConnectionContext connection);
    }
}
