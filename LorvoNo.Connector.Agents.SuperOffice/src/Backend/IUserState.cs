/*
 * User identity, email, external id and first-sync flag, plus a separate mutation tracker state
 * for tasks, appointments, contacts, persons and selection contacts and persons.
 */
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public interface IUserState
    {
        int UserId { get; set; }
        string UserName { get; set; }
        string Email { get; set; }
        string ExternId { get; set; }
        Boolean FirstSync { get; set; }

        IMutationTrackerState TaskState { get; }
        IMutationTrackerState AppointmentState { get; }

        IMutationTrackerState ContactState { get; }
        IMutationTrackerState PersonState { get; }

        IMutationTrackerState SelectionContactState { get; }
        IMutationTrackerState SelectionPersonState { get; }
    }
}
