/*
 * Turns a folder type and an optional item id into the matching message wrapper. A null id gives a
 * new unsaved appointment, task or contact; otherwise the existing item is bound with the
 * properties that type's wrapper reads. Every service call goes through the wrapper's DoOnce.
 * IsValid separately narrows calendar items to single appointments and recurring masters.
 */
using System;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using proxy = LorvoNo.Connector.Exchange.Proxy;
using proxyMessages = LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
	public static class ExchangeWebServiceMessageActivator
	{
		/// <summary>
		/// Builds the service item for the folder type: a new unsaved item when id is null,
		/// otherwise binds the existing one with the extra properties that folder needs.
		/// occurrenceIndex is zero-based; -1 means the item itself, not an occurrence.
		/// </summary>
		public static TMessage Activate<TMessage>(ExchangeWebServiceWrapper wrapper, proxy.Common.FolderType folderType, ItemId id, int occurrenceIndex = -1)
			where TMessage : proxyMessages.IExchangeMessage
		{
			// Each type starts from first-class properties plus every custom definition. The
			// branches below add to this local set before binding.
			var propertySet = new PropertySet(BasePropertySet.FirstClassProperties, CustomPropertiesHelper.CustomPropertyDefinitions.OfType<PropertyDefinitionBase>());

			// This allows us to capture and circumvent a second conversion done when including BodyType.
			if (ExchangeWebServiceDebuggingOptions.ForceHtmlBody)
			{
				// In HTML mode the body is fetched through the custom Body property, which the
				// task Body getter reads when ForceHtmlBody is on.
				propertySet.RequestedBodyType = BodyType.HTML;
				propertySet.Add(CustomPropertiesHelper.Body);
			}
			else
			{
				propertySet.RequestedBodyType = BodyType.Text;
			}

			switch (folderType)
			{
			case proxy.Common.FolderType.Calendar:
				{
					Appointment calendarItem;
					if (id == null) // new appointment
					{
						calendarItem = wrapper.DoOnce(service => new Appointment(service));

						if (!ExchangeWebServiceDebuggingOptions.DoNotSetTimeZone)
						{
							// A configured wrapper time zone wins; otherwise the machine's local
							// zone is used.
							calendarItem.StartTimeZone = wrapper.TimeZone ?? TimeZoneInfo.Local;

							if (calendarItem.Service.RequestedServerVersion != ExchangeVersion.Exchange2007_SP1)
							{
								// StartTimeZone is for sending; EndTimeZone is for receiving
								calendarItem.EndTimeZone = wrapper.TimeZone ?? TimeZoneInfo.Local;
							}
						}
					}
					else // existing appointment
					{
						propertySet.Add(CustomPropertiesHelper.PidLidResponseStatus);
						propertySet.Add(CustomPropertiesHelper.RecurrencePattern);
						propertySet.Add(CustomPropertiesHelper.TimeZoneData);
						propertySet.Add(CustomPropertiesHelper.ContactLinkEntry);
						propertySet.Add(CustomPropertiesHelper.ContactLinkName);
						propertySet.Add(CustomPropertiesHelper.Contacts);
						propertySet.Add(AppointmentSchema.StartTimeZone);

						if (occurrenceIndex == -1)
						{
							calendarItem = wrapper.DoOnce(service => Appointment.Bind(service, id, propertySet));
						}
						else
						{
							// EWS occurrence indexes start at 1 while occurrenceIndex starts at 0,
							// so index 0 binds the first occurrence and index 2 the third.
							calendarItem = wrapper.DoOnce(service => Appointment.BindToOccurrence(service, id, 1 + occurrenceIndex, propertySet));
						}

						// A bound item with no stored start zone gets the same fallback as a new
						// one.
						if (!ExchangeWebServiceDebuggingOptions.DoNotSetTimeZone && calendarItem.StartTimeZone == null)
						{
							calendarItem.StartTimeZone = wrapper.TimeZone ?? TimeZoneInfo.Local;
						}
					}

					// The double cast through IExchangeMessage lets the concrete wrapper be
					// returned as TMessage; it throws InvalidCastException when TMessage is not a
					// type the wrapper satisfies.
					return (TMessage)(proxyMessages.IExchangeMessage)new ExchangeWebServiceAppointmentMessage(wrapper, calendarItem,
						FolderHelper.GetWellKnownFolderName(wrapper, folderType));
				}
			case proxy.Common.FolderType.Task:
				{
					// Tasks use a separate wrapper from CreateInTimeZone. That wrapper, not the
					// original, is handed to the task message and to the folder lookup.
					var taskWrapper = wrapper.CreateInTimeZone();
					Task taskItem;
					if (id == null) // new task
					{
						taskItem = taskWrapper.DoOnce(service => new Task(service));
					}
					else // existing task
					{
						propertySet.Add(CustomPropertiesHelper.ContactLinkEntry);
						propertySet.Add(CustomPropertiesHelper.ContactLinkName);
						propertySet.Add(CustomPropertiesHelper.Contacts);
						taskItem = taskWrapper.DoOnce(service => Task.Bind(service, id, propertySet));
					}

					return (TMessage)(proxyMessages.IExchangeMessage)new ExchangeWebServiceTaskMessage(taskWrapper, taskItem,
						FolderHelper.GetWellKnownFolderName(taskWrapper, folderType));
				}

			case proxy.Common.FolderType.Contact:
				{

					Contact contactItem;
					if (id == null) // new contact
					{
						contactItem = wrapper.DoOnce(service => new Contact(service));
					}
					else // existing contact
					{
						propertySet.Add(ItemSchema.Attachments);
						propertySet.Add(CustomPropertiesHelper.DisplayNamePrefix);

						// Also include contact information only in the newer 2010 service version or newer
						if (wrapper.DoOnce(service => service.RequestedServerVersion) != ExchangeVersion.Exchange2007_SP1)
						{
							propertySet.Add(ContactSchema.HasPicture);
						}

						contactItem = wrapper.DoOnce(service => Contact.Bind(service, id, propertySet));
					}

					return (TMessage)(proxyMessages.IExchangeMessage)new ExchangeWebServiceContactMessage(wrapper, contactItem,
						FolderHelper.GetWellKnownFolderName(wrapper, folderType));
				}
			default:
				// Folder types other than calendar, task and contact cannot be activated.
				throw new ArgumentException("Unable to activate a message of type: " + folderType);
			}
		}

		/// <summary>
		/// Only calendar messages are checked, and any AppointmentType other than RecurringMaster
		/// or Single, such as Occurrence or Exception, gives false. The calendar cast throws if the
		/// message is not an appointment wrapper.
		/// </summary>
		public static bool IsValid<TMessage>(ExchangeWebServiceWrapper _service, proxy.Common.FolderType folderType, TMessage message)
			where TMessage : proxyMessages.IExchangeMessage
		{
			switch (folderType)
			{
			case proxy.Common.FolderType.Calendar:
				var calendarMessage = (ExchangeWebServiceAppointmentMessage)(proxyMessages.IExchangeMessage)message;
				return calendarMessage.AppointmentItem.AppointmentType == AppointmentType.RecurringMaster ||
					   calendarMessage.AppointmentItem.AppointmentType == AppointmentType.Single;
			case proxy.Common.FolderType.Task:
				return true;
			case proxy.Common.FolderType.Contact:
				return true;
			default:
				return true;
			}

		}
	}
}
