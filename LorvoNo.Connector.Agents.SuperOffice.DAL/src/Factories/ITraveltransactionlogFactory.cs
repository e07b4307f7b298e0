/*
 * Declares the query contract over Traveltransactionlog. Apart from SelectTransactions, its
 * lookups return per-query tuple projections rather than full rows. Most take a tableId and
 * associateId together with an int marker named lastTransactionId, lastAddedId or lastUpdatedId.
 * Date bounds are plain ints throughout. Every query has an overload taking an explicit
 * IConnectionContext.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface ITraveltransactionlogFactory : IFactory<Traveltransactionlog>, IFactory
    {
        /// <summary>
        /// Returns full Traveltransactionlog rows rather than a projection, and is the only method
        /// here that takes transactionType.
        /// </summary>
        IEnumerable<Traveltransactionlog> SelectTransactions(int lastTransactionId, int associateId, int tableId, int transactionType);
        IEnumerable<Traveltransactionlog> SelectTransactions(int lastTransactionId, int associateId, int tableId, int transactionType, IConnectionContext connection);

        /// <summary>
        /// Has no parameters, so callers cannot narrow it by table or associate.
        /// </summary>
        TraveltransactionlogMaxTuple SelectMaxTransaction();
        TraveltransactionlogMaxTuple SelectMaxTransaction(IConnectionContext connection);

        /// <summary>
        /// Date bounds are ints, not DateTime. Arguments come in the order range, tableId,
        /// associateId, lastTransactionId, which differs from SelectNewAppointments, where
        /// lastAddedId comes before tableId; because all of them are ints, swapped positions still
        /// compile.
        /// </summary>
        IEnumerable<TraveltransactionlogDeletedAppointmentsTuple> SelectDeletedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId);
        IEnumerable<TraveltransactionlogDeletedAppointmentsTuple> SelectDeletedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, IConnectionContext connection);

        /// <summary>
        /// Same argument list as SelectDeletedAppointments, returning
        /// TraveltransactionlogDeletedTasksTuple instead.
        /// </summary>
        IEnumerable<TraveltransactionlogDeletedTasksTuple> SelectDeletedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId);
        IEnumerable<TraveltransactionlogDeletedTasksTuple> SelectDeletedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, IConnectionContext connection);

        /// <summary>
        /// Adds prevRecordId and skipCompleted to the deleted-appointment arguments; skipCompleted
        /// is the only bool, so every other argument can be swapped with a neighbour without a
        /// compile error.
        /// </summary>
        IEnumerable<TraveltransactionlogMovedAppointmentsTuple> SelectMovedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted);
        IEnumerable<TraveltransactionlogMovedAppointmentsTuple> SelectMovedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted, IConnectionContext connection);

        /// <summary>
        /// Unlike SelectMovedAppointments, this takes selectRank and serverRank between tableId and
        /// associateId and has no prevRecordId, so switching a call from one to the other needs its
        /// arguments rearranged.
        /// </summary>
        IEnumerable<TraveltransactionlogUnknownMovedAppointmentsTuple> SelectUnknownMovedAppointments(int beginDateRange, int endDateRange, int tableId, int selectRank, int serverRank, int associateId, int lastTransactionId, bool skipCompleted);
        IEnumerable<TraveltransactionlogUnknownMovedAppointmentsTuple> SelectUnknownMovedAppointments(int beginDateRange, int endDateRange, int tableId, int selectRank, int serverRank, int associateId, int lastTransactionId, bool skipCompleted, IConnectionContext connection);

        /// <summary>
        /// Mirrors SelectMovedAppointments argument for argument but returns
        /// TraveltransactionlogMovedTasksTuple.
        /// </summary>
        IEnumerable<TraveltransactionlogMovedTasksTuple> SelectMovedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted);
        IEnumerable<TraveltransactionlogMovedTasksTuple> SelectMovedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted, IConnectionContext connection);

        /// <summary>
        /// Takes a queryDefinition string besides the int filters; the signature places no
        /// constraint on its content.
        /// </summary>
        IEnumerable<TraveltransactionlogNewAppointmentsTuple> SelectNewAppointments(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition);
        IEnumerable<TraveltransactionlogNewAppointmentsTuple> SelectNewAppointments(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);

        /// <summary>
        /// Same argument list as SelectNewAppointments, returning the task tuple instead.
        /// </summary>
        IEnumerable<TraveltransactionlogNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition);
        IEnumerable<TraveltransactionlogNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);

        /// <summary>
        /// Same shape as SelectNewAppointments except that the marker is lastUpdatedId; the New and
        /// Updated pairs differ only by that marker and their tuple types.
        /// </summary>
        IEnumerable<TraveltransactionlogUpdatedAppointmentsTuple> SelectUpdatedAppointments(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition);
        IEnumerable<TraveltransactionlogUpdatedAppointmentsTuple> SelectUpdatedAppointments(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);

        /// <summary>
        /// Same argument list as SelectUpdatedAppointments, returning
        /// TraveltransactionlogUpdatedTasksTuple.
        /// </summary>
        IEnumerable<TraveltransactionlogUpdatedTasksTuple> SelectUpdatedTasks(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition);
        IEnumerable<TraveltransactionlogUpdatedTasksTuple> SelectUpdatedTasks(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);

        /// <summary>
        /// The contact and person lookups take only lastUpdatedId, tableId and associateId, with no
        /// date range, skipCompleted or queryDefinition.
        /// </summary>
        IEnumerable<TraveltransactionlogUpdatedContactsTuple> SelectUpdatedContacts(int lastUpdatedId, int tableId, int associateId);
        IEnumerable<TraveltransactionlogUpdatedContactsTuple> SelectUpdatedContacts(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection);

        IEnumerable<TraveltransactionlogUpdatedPersonsTuple> SelectUpdatedPersons(int lastUpdatedId, int tableId, int associateId);
        IEnumerable<TraveltransactionlogUpdatedPersonsTuple> SelectUpdatedPersons(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection);

        /// <summary>
        /// The selection variants share that three-argument shape but return their own Selection
        /// tuple types.
        /// </summary>
        IEnumerable<TraveltransactionlogUpdatedSelectionContactsTuple> SelectUpdatedSelectionContacts(int lastUpdatedId, int tableId, int associateId);
        IEnumerable<TraveltransactionlogUpdatedSelectionContactsTuple> SelectUpdatedSelectionContacts(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection);

        IEnumerable<TraveltransactionlogUpdatedSelectionPersonsTuple> SelectUpdatedSelectionPersons(int lastUpdatedId, int tableId, int associateId);
        IEnumerable<TraveltransactionlogUpdatedSelectionPersonsTuple> SelectUpdatedSelectionPersons(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection);

        /// <summary>
        /// The only lookup keyed by startTime, endTime and motherId, with no associateId or marker;
        /// its time bounds are ints like the other ranges.
        /// </summary>
        IEnumerable<TraveltransactionlogBuggedGroupAppointmentsTuple> SelectBuggedGroupAppointments(int startTime, int endTime, int tableId, int motherId);
        IEnumerable<TraveltransactionlogBuggedGroupAppointmentsTuple> SelectBuggedGroupAppointments(int startTime, int endTime, int tableId, int motherId, IConnectionContext connection);
    }
}
