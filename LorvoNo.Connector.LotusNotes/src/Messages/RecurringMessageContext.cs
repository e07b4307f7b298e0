using LorvoNo.Connector;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using System;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using System.Linq;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Lotus.Notes.Messages
{
	/// <summary>
	/// Representation of a recurring Lotus Notes message.
	/// </summary>
	public class RecurringMessageContext : LotusNotesMessageContext, IAppointmentExceptionManager, ITaskExceptionManager
	{
		/// <summary>
		/// Initializes a new instance of the Lotus Notes Message class.
		/// </summary>
		/// <param name="workItem">Work Item containing information about this message.</param>
		/// <param name="msg">Lotus Notes recurrence.</param>
		public RecurringMessageContext(LotusNotesMessageWorkItem workItem, SonoRecurrence msg)
		{
			Initialize(workItem, msg);
		}

		public RecurringMessageContext(LotusNotesMessageWorkItem workItem)
		{
			// No recurrence is attached, so only Id, ExternalId, source and hash fields are
			// registered.
			Initialize(workItem, null);
		}

		/// <summary>
		/// Initializes a new instance of the Lotus Notes Message class.
		/// </summary>
		/// <param name="workItem">Work Item containing information about this message.</param>
		/// <param name="msg">Lotus Notes recurrence.</param>
		public void Initialize(LotusNotesMessageWorkItem workItem, SonoRecurrence msg)
		{
			this.workItem = workItem;
			this.message = msg;

			base.RegisterFieldSource(
				"Id",
				new DelegateElementSource("value", GetId));

			RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);

			RegisterFieldSource("SourceFolder", delegate
			{
				return workItem.MessageType.ToString();
			});

			RegisterFieldSource("SourceUser", delegate
			{
				return workItem.Config;
			});

			RegisterFieldSource("MessageHash", CalculateMessageHash);
			RegisterFieldSource("ProviderSource", delegate
			{
				  return "LotusNotes";
			});

			// Recurrence-specific fields are registered only when a recurrence is supplied;
			// otherwise only the identifying fields above exist.
			if (msg != null) 
			{
                RegisterFieldSource("IsRecurring", delegate()
                {
                    return true;
                });

                RegisterFieldSource("RecurrencePattern", GetRecurrencePatternIterator);

				// Exception handling is exposed through the interface matching the calendar type,
				// so the "Exception" field casts to IAppointmentExceptionManager for appointments
				// and ITaskExceptionManager for everything else.
				if (message.CalendarType == CalendarType.Appointment)
				{
					RegisterFieldSource<IAppointmentExceptionManager>("Exception", delegate { return this; });
				}
				else 
				{
					RegisterFieldSource<ITaskExceptionManager>("Exception", delegate { return this; });
				}

				// Initally this will be null
				RegisterFieldNull("RecurrenceOriginalDate");

				// Since these are in the recurrence pattern, we won't get them from the message.
				this.RegisterFieldNull("Subject");
				// Pattern-held fields are registered as null so consumers read them from the
				// recurrence pattern instances rather than from the series item itself.
				this.RegisterFieldNull("Location");
				this.RegisterFieldNull("Body");
				this.RegisterFieldNull("BusyStatus");
				this.RegisterFieldNull("Start");
				this.RegisterFieldNull("End");
				this.RegisterFieldNull("Sensitivity");
				this.RegisterFieldNull("AllDayEvent");
				this.RegisterFieldNull("ReminderSet");
				this.RegisterFieldNull("ReminderMinutesBeforeStart");
				this.RegisterFieldNull("Completed");
				// ContactId and PersonId report zero instead of null for a recurring series, so
				// callers get a value rather than an unavailable field.
				RegisterFieldSource<int>("ContactId", delegate { return 0; });
				RegisterFieldSource<int>("PersonId", delegate { return 0; });
				RegisterFieldNull("LinkedContacts");
			}
		}

		/// <summary>
		/// Opens the recurrence pattern.
		/// </summary>
		/// <returns></returns>
		public IRecurrencePatternIterator GetRecurrencePatternIterator()
		{

			// Instances built without a recurrence have no pattern; callers must handle null.
			if (message == null) return null;

			return new LotusNotesRecurrencePatternIterator(workItem, message);
		}

		protected void GetExternalId(out IDataValue value)
		{
			value = externalId;
		}

		protected void SetExternalId(IDataValue value)
		{
            externalId = value; 
		}

		protected DateTime ParseDate(string date) 
		{
			// Parsing uses the current culture and throws FormatException on unreadable input.
			return DateTime.Parse(date);
		}

		#region Element Getters/Setters

		/// <summary>
		/// Gets the Id of the Lotus Note.
		/// </summary>
		/// <param name="value">The value.</param>
		public void GetId(out IDataValue value)
		{
			// A null message surfaces here as NullReferenceException and is turned into
			// DataValueNotAvailableException, so callers see the Id as unavailable rather than
			// crashing.
			try
			{
				value = new DataValue(
					typeof(IMessageId),
					new LotusNotesMessageId(message.DominoParentId));
			}
			catch (NullReferenceException e)
			{
				throw new DataValueNotAvailableException(e);
			}
		}

		#endregion


		#region IMessageHandle Members

		/// <summary>
		/// Gets the <see cref="IMessageHandle"/> interface that provides the
		/// Connector traversal mechanism with common message operations.
		/// </summary>
		/// <returns></returns>
		public override IMessageHandle GetInterface()
		{
			// Any calendar type other than Appointment is treated as a task; an instance built
			// without a recurrence takes its type from the work item.
			if (message != null ? message.CalendarType == CalendarType.Appointment : typeof(IAppointmentMessage).Equals(workItem.MessageType))
			{
				descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
				this.connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IAppointmentMessage;
			}
			else
			{
				descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));
				this.connectorMessage = descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
			}
			return this;
		}

		#endregion

		#region Private/Protected Methods

		/// <summary>
		/// Returns a message hasher filled with parts of the Message.
		/// </summary>
		/// <returns></returns>
		private MessageHasher CalculateMessageHash()
		{
			MessageHasher hasher = new MessageHasher();

			// With no recurrence the hash is built from nothing, so every such instance yields the
			// same empty hash.
			if (message != null)
			{
				hasher.Add(message.DominoParentId);
				
			}

			return hasher;
		}



		#endregion

		private MessageDescriptor descriptor;
		private LotusNotesMessageWorkItem workItem;
		private SonoRecurrence message;
		protected IDataValue externalId;

		#region ITaskExceptionManager Members

		public ITaskMessage OpenException(IRecurrencePatternInstance instance)
		{
			// The instance must be a LotusNotesRecurrencePatternInstance; any other implementation
			// throws InvalidCastException.
			return ((LotusNotesRecurrencePatternInstance)instance).OpenMessageAsTask();
		}

		#endregion

		#region IAppointmentExceptionManager Members

		/// <summary>
		/// Implemented explicitly because both exception manager interfaces declare OpenException
		/// with the same parameter.
		/// </summary>
		IAppointmentMessage IAppointmentExceptionManager.OpenException(IRecurrencePatternInstance instance)
		{
			return ((LotusNotesRecurrencePatternInstance)instance).OpenMessage();
		}

		#endregion
	}
}
