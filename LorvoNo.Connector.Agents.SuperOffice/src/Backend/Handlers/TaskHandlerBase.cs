/*
 * Maps task messages onto calendar appointments by overriding the base handler's customisation
 * step, marking each appointment as a task and turning completion state into its status and done
 * time.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    public abstract class TaskHandlerBase : CalendarHandlerBase<ITaskMessage>
    {
        public TaskHandlerBase(MessageProcessor processor, DataAgent agent)
            : base(processor, agent, true)
        {
        }

        protected override void UpdateAppointmentCustom(ITaskMessage message, UserState user, Appointment appointment, bool inserting)
        {
            appointment.Type = (short)AppointmentType.Task;

            // The task index is set from user configuration only on insert, so an update keeps the
            // index the appointment already has.
            if (inserting)
            {
                appointment.TaskIdx = user.Config.SuperOfficeSIXSettings.TaskType3;
            }
     
            // If the message has no completion field, the status and done time are left as they
            // are.
            if (Field.IsAvailable(message.Completed))
            {
                appointment.Status = message.Completed.Value.Bool ? (short)AppointmentState.Completed : (short)AppointmentState.Planned;
                if (message.Completed.Value.Bool)
                {
                    // A completed task with no completion date keeps its current done time.
                    if (Field.IsAvailable(message.CompletedDate))
                    {
                        appointment.Done = SuperOfficeTools.ToUnixTime(message.CompletedDate.Value.DateTime);
                        if (appointment.Done < 0)
                            appointment.Done = 0; // When smaller than 1970
                    }
                }
                else
                {
                    // Marking a task as not completed clears its done time to 0.
                    appointment.Done = 0;
                }
            }
        }
    }
}
