/*
 * Exposes an EWS Task through the proxy task interface. Most properties read straight from
 * TaskItem; on set they sanitize strings, log the change with LogPropertySet, then assign.
 * Completed keeps completion date, percentage and status consistent. SaveToFolder applies the
 * SkipReminder flag to the item just before the base save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using proxy = LorvoNo.Connector.Exchange.Proxy;
using proxyMessages = LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
	public class ExchangeWebServiceTaskMessage : ExchangeWebServiceMessage, proxyMessages.IExchangeTask
	{
		public Task TaskItem { get { return (Task)this.Item; } }

		#region proxy.IExchangeMessage overrides

		public int ExternalId
		{
			get
			{
				// Held in the item's custom field named ExternalId.
				return this.GetCustomField("ExternalId");
			}
			set
			{
				this.SetCustomField("ExternalId", value);
			}
		}

		#endregion

		#region IExchangeTask Properties

		public bool IsRecurring
		{
			get
			{
				return this.TaskItem.IsRecurring;
			}

			// Assignments have no effect here, and likewise for Contacts, ContactLinkEntry and
			// ContactLinkName; those values come only from the item.
			set
			{
			}
		}

		public string Body
		{
			get
			{
				string value = string.Empty;

				if (ExchangeWebServiceDebuggingOptions.ForceHtmlBody)
				{
					TaskItem.TryGetProperty<string>(CustomPropertiesHelper.Body, out value);
				}
				else
				{
					value = (string)TaskItem.Body;
				}

				value = FixupBody(value);

				return value;
			}
			set
			{
				value = Sanitize(value);

				if (ExchangeWebServiceDebuggingOptions.ForceHtmlBody)
				{
					// HTML mode wraps the converted text in html and body tags, matching the HTML
					// body type requested on load.
					TaskItem.Body = new MessageBody(BodyType.HTML, string.Format("<html><body>{0}</body></html>", value.ToHtml()));
				}
				else
				{
					TaskItem.Body = new MessageBody(BodyType.Text, value);
				}
			}
		}

		public string Subject
		{
			get
			{
				return this.TaskItem.Subject;
			}
			set
			{
				value = Sanitize(value);

				this.LogPropertySet(this.TaskItem, item => item.Subject, value);

				this.TaskItem.Subject = value;
			}
		}

		public string[] Categories
		{
			get
			{
				return this.TaskItem.Categories.ToArray();
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.Categories, value);

				// Existing categories are cleared first, so a null value leaves the task with none
				// and an array replaces them.
				this.TaskItem.Categories.Clear();
				if (value != null)
				{
					this.TaskItem.Categories.AddRange(value);
				}
			}
		}

		public string[] Contacts
		{
			get
			{
				object contactValue;
				// Returns null when the property was not loaded, as for new tasks, for which
				// Activate requests no extra properties.
				if (TaskItem.TryGetProperty(CustomPropertiesHelper.Contacts, out contactValue))
				{
					return (string[])contactValue;
				}

				return null;
			}
			set
			{
			}
		}

		public byte[] ContactLinkEntry
		{
			get
			{
				byte[] value;
				if (this.TaskItem.TryGetProperty<byte[]>(CustomPropertiesHelper.ContactLinkEntry, out value))
				{
					return value;
				}
				return null;
			}
			set
			{
			}
		}

		public string ContactLinkName
		{
			get
			{
				string value;
				if (this.TaskItem.TryGetProperty<string>(CustomPropertiesHelper.ContactLinkName, out value))
				{
					return value;
				}
				return null;
			}
			set
			{
			}
		}

		public int Sensitivity
		{
			get
			{
				return (int)this.TaskItem.Sensitivity;
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.Sensitivity, value);

				// The int is cast straight to the EWS Sensitivity enum with no range check.
				this.TaskItem.Sensitivity = (Microsoft.Exchange.WebServices.Data.Sensitivity)value;
			}
		}

		/// <summary>
		/// Start and End fall back to DateTime.MinValue when the item has no start or due date.
		/// </summary>
		public DateTime Start
		{
			get
			{
				return this.TaskItem.StartDate.GetValueOrDefault();
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.StartDate, value);

				this.TaskItem.StartDate = value;
			}
		}

		public DateTime End
		{
			get
			{
				return this.TaskItem.DueDate.GetValueOrDefault();
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.DueDate, value);

				this.TaskItem.DueDate = value;
			}
		}

		/// <summary>
		/// Only read by SaveToFolder; setting it does not touch the item until then.
		/// </summary>
		public bool SkipReminder { get; set; }

		public bool ReminderSet
		{
			get
			{
				return this.TaskItem.IsReminderSet;
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.IsReminderSet, value);

				this.TaskItem.IsReminderSet = value;
			}
		}

		/// <summary>
		/// ReminderSignalTime and ReminderTime both map to ReminderDueBy; only this setter logs the
		/// change.
		/// </summary>
		public DateTime ReminderSignalTime
		{
			get
			{
				return this.TaskItem.ReminderDueBy;
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.ReminderDueBy, value);

				this.TaskItem.ReminderDueBy = value;
			}
		}

		public DateTime ReminderTime
		{
			get
			{
				return this.TaskItem.ReminderDueBy;
			}
			set
			{
				this.TaskItem.ReminderDueBy = value;
			}
		}

		public int ReminderMinutesBeforeStart
		{
			get
			{
				return this.TaskItem.ReminderMinutesBeforeStart;
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.ReminderMinutesBeforeStart, value);

				this.TaskItem.ReminderMinutesBeforeStart = value;
			}
		}

		public bool Completed
		{
			get
			{
				return this.TaskItem.IsComplete;
			}
			set
			{
				this.LogPropertySet(this.TaskItem, item => item.CompleteDate, value);

				if (value)
				{
					// The comparison is lifted over the nullable StartDate, so a task with no
					// start date takes the else branch and gets a null CompleteDate. For example,
					// a start tomorrow gives today's date, and a start last week gives that start
					// date.
					var now = DateTimeOffset.Now;

					// Adjust CompleteDate based on StartDate, as assigning TaskItem.CompleteDate = DateTime.Now.Date
					// will cause an error if StartDate DateTimeKind is set to Local.
					if (TaskItem.StartDate >= now)
					{
						// Outlook will complain that the date is after the current date when StartDate has some timezone offset
						TaskItem.CompleteDate = now.Date;
					}
					else
					{
						TaskItem.CompleteDate = TaskItem.StartDate;
					}
					
					// Completing also forces 100 percent and Completed status; clearing resets to
					// 0 percent and InProgress.
					TaskItem.PercentComplete = 100;
					TaskItem.Status = TaskStatus.Completed;
				}
				else
				{
					TaskItem.CompleteDate = null;
					TaskItem.PercentComplete = 0;
					TaskItem.Status = TaskStatus.InProgress;
				}
			}
		}

		#endregion

		public ExchangeWebServiceTaskMessage(ExchangeWebServiceWrapper wrapper, Task task, FolderId folder)
			: base(wrapper, task, folder)
		{
		}

		public override void SaveToFolder()
		{
			// This runs at save time, so SkipReminder overrides whatever ReminderSet and
			// ReminderMinutesBeforeStart were given earlier.
			if (this.SkipReminder)
			{
				// Skip reminder flag bypasses setting the two reminder flags checked by Outlook.
				this.TaskItem.IsReminderSet = false;
				this.TaskItem.ReminderMinutesBeforeStart = 0;
			}

			base.SaveToFolder();
		}
	}
}
