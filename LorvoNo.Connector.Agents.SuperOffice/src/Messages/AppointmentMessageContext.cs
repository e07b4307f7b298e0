/*
 * Presents a SuperOffice appointment record as an outgoing appointment message by registering
 * named field sources with the base context, each a getter, and for ExternalId also a setter, that
 * reads the appointment, its sync record, its task or the user's configuration. Both constructors
 * call Initialize after the base constructor, so every field is registered once the object exists.
 * GetInterface wraps the context in a proxy built from the IAppointmentMessage descriptor.
 */
using System;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.Backend;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;


namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
    /// <summary>
    /// Handles the retrieval of data for an outgoing appointment message.
    /// </summary>
    public class AppointmentMessageContext : AppointmentMessageContextBase
    {
        /// <summary>
        /// Sync record supplied by the caller; when null, GetExternalId looks one up on each call
        /// instead.
        /// </summary>
        private LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncsoapp syncsoApp;

        /// <summary>
        /// Descriptor for IAppointmentMessage, looked up per instance and used only by GetInterface
        /// to build the proxy.
        /// </summary>
        private LorvoNo.Connector.Messages.MessageDescriptor descriptor = LorvoNo.Connector.Messages.MessageDescriptors.GetDescriptor(typeof(LorvoNo.Connector.Messages.IAppointmentMessage));



        /// <summary>
        /// Constructs a new AppointmentMessageContext object.
        /// </summary>
        /// <param name="agent"></param>
        /// <param name="msg"></param>
        /// <param name="user"></param>
        public AppointmentMessageContext(DataAgent agent, Appointment msg, UserState user)
            :base(agent, msg, user)
        {
            Initialize(msg);
        }

        public AppointmentMessageContext(DataAgent agent, Appointment msg, UserState user, Syncsoapp syncsoApp)
            : base(agent, msg, user)
        {
            this.syncsoApp = syncsoApp;
            Initialize(msg);
        }

        /// <summary>
        /// Registers all fields which can be read and written within this message context.
        /// </summary>
        public void Initialize(Appointment msg)
        {
            RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);
            RegisterFieldNull("RecurrencePattern");

            // The stored value is an int, converted by ToDateTime when the field is read;
            // GetRecurrenceOriginalDate returns 0 when no date is stored.
            RegisterFieldSource<int, DateTime>("RecurrenceOriginalDate", GetRecurrenceOriginalDate, ToDateTime);

            RegisterFieldSource<string>("Location", () => message.Location);
            // AlldayEvent is numeric and may be null; any non-zero value counts as true, null or 0
            // as false.
            RegisterFieldSource<bool>("AllDayEvent", () => message.AlldayEvent.GetValueOrDefault() != 0);
            RegisterFieldSource<string>("Categories", GetCategories);
            // The mapping depends on the agent's backend: with Status 3 and FreeBusy 0 the result
            // is 1 on Lotus Notes and 2 otherwise; with Status 5 it is 0 on Lotus Notes and 1
            // otherwise. A null Status or FreeBusy counts as 0.
            RegisterFieldSource<int>("BusyStatus", () =>
            {
                if (agent.IsLotusNotes)
                {
                    return (message.Status.GetValueOrDefault() < 5 ? (message.FreeBusy.GetValueOrDefault() == 0 ? 1 : 0) : 0);
                }
                else
                {
                    return (message.Status.GetValueOrDefault() >= 5 ? 1 : (message.FreeBusy.GetValueOrDefault() == 0 ? 2 : 0));
                }
            });
        }

        /// <summary>
        /// Returns the SO appointment id
        /// </summary>
        /// <param name="value"></param>
        public void GetExternalId(out IDataValue value)
        {
            var syncsoApp = this.syncsoApp;
            // Falls back to a lookup keyed by server id and appointment id; the result goes to a
            // local, so the field is not updated.
            if (syncsoApp == null) syncsoApp = agent.Provider.Catalog.Syncsoapp.SelectAppointmentGlobalOne(user.ServerId, user.ServerId, message.AppointmentId);
            if (syncsoApp != null)
            {
                value = new DataValue(typeof(IMessageId), new MessageId(syncsoApp.ExternalId, syncsoApp.ExternalInstanceId));
            }
            else
            {
                // With no sync record the field reads as null.
                value = null;
            }
        }



        /// <summary>
        /// Writes a new or updated appointment id to the SO db.
        /// </summary>
        /// <param name="value"></param>
        public void SetExternalId(IDataValue value)
        {
            var id = value.GetValue<IMessageId>();
            user.UpdateAppointment(agent.Provider, this.message, id, null);
        }


        /// <summary>
        /// Returns the recurrence original date for the message.
        /// </summary>
        /// <returns></returns>
        public int GetRecurrenceOriginalDate()
        {
            if (message == null) return 0;
            var syncsoApp = agent.Provider.Catalog.Syncsoapp.SelectAppointment(user.UserId, message.AppointmentId);
            if (syncsoApp == null) return 0;
            return syncsoApp.OriginalDoBy ?? 0;
        }


        public string GetCategories()
        {
            // When the configuration does not use SuperOffice categories, every appointment gets
            // the configured category, or an empty string if none is set; otherwise the name of
            // the appointment's task is used.
            if (user.Config.ExternalSettings.CategoryAppointmentUseSO == false)
            {
                return user.Config.ExternalSettings.AppointmentCategory ?? String.Empty;
            }
            if (message == null) return String.Empty;
            
            var category = agent.Provider.Catalog.Task.SelectTask(message.TaskIdx);
            if (category != null)
            {
                return category.Name;
                
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns the corresponding interface for this message
        /// </summary>
        /// <returns></returns>
        public IAppointmentMessage GetInterface()
        {
            return
            descriptor.MessageProxy.CreateInstance(new object[]{ this }) as IAppointmentMessage;
        }


    }
}
