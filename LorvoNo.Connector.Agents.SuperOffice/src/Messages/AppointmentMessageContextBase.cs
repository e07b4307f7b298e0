/*
 * Builds the field values of one appointment message by registering named delegates with the base
 * message context; each delegate reads the appointment record or queries the catalog behind
 * agent.Provider only when the field is asked for. The constructor stores the user and the user's
 * appointment state before calling InitializeBase, so the registered delegates can read them.
 * Contact, person, countries, addresses, emails, task and project are looked up once and cached in
 * fields, so several fields share one query. When the appointment passed in is null, only Id,
 * SourceUser and a null Subject are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalbeNia.DAL.Interface;

using LorvoNo.Connector.Agents.SuperOffice.Backend;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
	public abstract class AppointmentMessageContextBase : SuperOfficeMessageContext
	{
		/// <summary>
		/// The user is dereferenced for its AppointmentState, so it must not be null; it is
		/// assigned before InitializeBase because the SourceUser and Sensitivity delegates read the
		/// user field.
		/// </summary>
		public AppointmentMessageContextBase(DataAgent agent, Appointment msg, UserState user)
			: base(agent)
		{
			this.user = user;
			state = user.AppointmentState;

			InitializeBase(msg);
		}

		/// <summary>
		/// The delegates read the message field when they run, not the value it had at
		/// registration, so they always see the message last assigned here.
		/// </summary>
		public void InitializeBase(Appointment msg)
		{
			message = msg;

			RegisterFieldSource("Id", delegate { return message.AppointmentId; });
			RegisterFieldSource("SourceUser", delegate { return user.Config; });

			RegisterFieldNull("Subject");

			if (message != null)
			{
				// A nonzero RecurrenceRuleId marks the appointment as recurring; zero means a
				// single occurrence.
				RegisterFieldSource("IsRecurring", delegate { return message.RecurrenceRuleId != 0; });
				RegisterFieldSource("Body", delegate { return GetText(message.TextId); });


				// Lazy makes the visibility query run at most once, and only if the pending-invite
				// shortcut below does not already decide the value.
				sensitivity = new Lazy<bool>(GetSensitivity);
				RegisterFieldSource<bool>("Sensitivity", delegate
				{
					// With the PendingInvitesPrivate setting on, a group member row (MotherId set,
					// nonzero and different from its own AppointmentId) of type 6 or 7 is private
					// without a query; for example MotherId 10, AppointmentId 12, Type 6 gives
					// true, while the mother row itself (MotherId 10, AppointmentId 10) falls
					// through to the lookup.
					if (user.Config.SuperOfficeSIXSettings.PendingInvitesPrivate && message.MotherId != null && message.MotherId != 0 && message.MotherId != message.AppointmentId && (message.Type == 6 || message.Type == 7))
						return true;
					else
						return sensitivity.Value;
				});
				// A missing HasAlarm counts as 0, so the reminder is off.
				RegisterFieldSource("ReminderSet", delegate { return message.HasAlarm.GetValueOrDefault() != 0; });
				RegisterFieldSource("ReminderMinutesBeforeStart", delegate { return message.Alarm.GetValueOrDefault(); });

				// Missing start and end values become their type's default before ToDateTime
				// converts them.
				RegisterFieldSource("Start", delegate { return message.DoBy.GetValueOrDefault(); }, ToDateTime);
				RegisterFieldSource("End", delegate { return message.EndDate.GetValueOrDefault(); }, ToDateTime);
				RegisterFieldSource("ContactId", delegate { return message.ContactId.GetValueOrDefault(); });
				RegisterFieldSource("PersonId", delegate { return message.PersonId.GetValueOrDefault(); });
				RegisterFieldSource("Participants", delegate { return GetParticipants(); });

				RegisterFieldSource("CompanyName", delegate { return GetContact().Name; });
				RegisterFieldSource("CompanyPhone", delegate { return GetPhone(message.ContactId.GetValueOrDefault(), Phone.DialableTypes.CompanyPhone); });
				RegisterFieldSource("CompanyDialInPrefix", delegate { return GetCompanyDialInPrefix(); });
				RegisterFieldSource("CompanyInterAreaPrefix", delegate { return GetCompanyInterAreaPrefix(); });

				// Each address part comes from the first company address that has a non-blank
				// value for that part.
				RegisterFieldSource("CompanyStreet", delegate { return GetCompanyMergedValue(x => x.Address1); });
				RegisterFieldSource("CompanyStreet2", delegate { return GetCompanyMergedValue(x => x.Address2); });
				RegisterFieldSource("CompanyStreet3", delegate { return GetCompanyMergedValue(x => x.Address3); });
				RegisterFieldSource("CompanyPostalCode", delegate { return GetCompanyMergedValue(x => x.Zipcode); });
				RegisterFieldSource("CompanyCity", delegate { return GetCompanyMergedValue(x => x.City); });
				RegisterFieldSource("CompanyCounty", delegate { return GetCompanyMergedValue(x => x.County); });

				RegisterFieldSource("Department", delegate { return GetContact().Department; });
				RegisterFieldSource("Country", delegate { return GetCountry(GetContact().CountryId); });

				// A null title becomes an empty string before filtering.
				RegisterFieldSource("PersonTitle", delegate { return SuperOfficeTools.FilterMrMrs(GetPerson().Mrmrs ?? string.Empty); });
				RegisterFieldSource("PersonFirstName", delegate { return GetPerson().Firstname; });
				RegisterFieldSource("PersonMiddleName", delegate { return GetPerson().MiddleName; });
				RegisterFieldSource("PersonLastName", delegate { return GetPerson().Lastname; });
				RegisterFieldSource("PersonPhone", delegate { return GetPhone(message.PersonId.GetValueOrDefault(), Phone.DialableTypes.PersonPhone); });
				RegisterFieldSource("PersonMobilePhone", delegate { return GetPhone(message.PersonId.GetValueOrDefault(), Phone.DialableTypes.PersonMobile); });

				RegisterFieldSource("PersonDialInPrefix", delegate { return GetPersonDialInPrefix(); });
				RegisterFieldSource("PersonInterAreaPrefix", delegate { return GetPersonInterAreaPrefix(); });
				// Index 0 selects the first email of type 0; null when the person has none.
				RegisterFieldSource("PersonEmail", delegate { return GetPersonEmailAddress(0); });

				RegisterFieldNull("CompanyEmail");

				RegisterFieldNull("PersonFullName");

				RegisterFieldSource("SubjectIsGenerated", delegate { return false; });

				RegisterFieldSource("TaskName", delegate { return GetTaskName(); });
				RegisterFieldSource("ProjectName", delegate { return GetProjectName(); });
				RegisterFieldSource("ProjectNumber", delegate { return GetProjectNumber(); });
			}
		}

		/// <summary>
		/// The separator is inserted only when both parts are non-empty: ("Anna", null) gives
		/// "Anna", ("", "Lee") gives "Lee", ("Anna", "Lee", " ") gives "Anna Lee".
		/// </summary>
		public static string AppendValue(string value, string appendage, string separator)
		{
			if (String.IsNullOrEmpty(appendage))
				return value;
			else if (String.IsNullOrEmpty(value))
				return appendage;
			else
				return value + separator + appendage;
		}

		public static string AppendValue(string value, string appendage)
		{
			return AppendValue(value, appendage, " ");
		}

		/// <summary>
		/// Returns true for a member to leave out: any type other than 1, 2, 6 or 7; types 6 and 7
		/// with status 9 or higher; types 1 and 2 with status 13 or higher; and any Refused status.
		/// For example, type 6 with status 9 is skipped, while type 1 with status 9 is kept unless
		/// 9 is the Refused value.
		/// </summary>
		private bool SkipType(Int16 type, Int16 status)
		{
			if (type != 1 &&
				type != 6 &&
				type != 2 &&
				type != 7)
			{
				return true;
			}

			if ((type == 6 ||
				type == 7) &&
				status >= 9)
			{
				return true;
			}
			if ((type == 1 ||
				type == 2) &&
				status >= 13)
			{
				return true;
			}

			if (status == (Int16)Appointment.Statuses.Refused)
				return true;

			return false;
		}

		/// <summary>
		/// The list is built on the first call and cached; each call returns a new array copy of
		/// it. A message with no MotherId yields an empty array without querying.
		/// </summary>
		public string[] GetParticipants()
		{
			if (participants == null)
			{
				participants = new List<string>();

				// only do this if message is part of a group
				if (message.MotherId.GetValueOrDefault() != 0)
				{
					// Union drops entries that its default equality comparer treats as equal, so a
					// row returned by both queries appears once.
					var personsAndExternals = agent.Provider.Catalog.Appointment.SelectGroupPersons(message.MotherId.GetValueOrDefault()).Union(agent.Provider.Catalog.Appointment.SelectGroupExternalPersons(message.MotherId.GetValueOrDefault()));
					
					foreach (var member in personsAndExternals)
					{
						// skip myself and members of an excluded type or status
						if (member.AppointmentId == message.AppointmentId || SkipType(member.Type.GetValueOrDefault(), member.Status.GetValueOrDefault()))
							continue;

						// The name is built from title, first, middle and last name joined by
						// single spaces, skipping empty parts; a member with every part empty is
						// not added.
						string _participant = AppendValue(String.Empty, SuperOfficeTools.FilterMrMrs(member.Mrmrs ?? string.Empty));
						_participant = AppendValue(_participant, member.Firstname);
						_participant = AppendValue(_participant, member.MiddleName);
						_participant = AppendValue(_participant, member.Lastname);

						if (!string.IsNullOrEmpty(_participant))
							participants.Add(_participant);
					}

					// Resources are added by their Name alone, after the same self and type/status
					// filtering as persons.
					foreach (var member in agent.Provider.Catalog.Appointment.SelectGroupResources(message.MotherId.GetValueOrDefault()))
					{
						// skip myself and members of an excluded type or status
						if (member.AppointmentId == message.AppointmentId || SkipType(member.Type.GetValueOrDefault(), member.Status.GetValueOrDefault()))
							continue;

						if (!String.IsNullOrEmpty(member.Name))
							participants.Add(member.Name);
					}
				}
			}

			return participants.ToArray();
		}

		/// <summary>
		/// Looks up the visibility record for this appointment by its table number and id; ForAll
		/// equal to 0 means private. Without a record, a Private flag above 0 decides.
		/// </summary>
		public bool GetSensitivity()
		{
			int appointmentTableNumber = agent.Provider.TableMapping[typeof(Appointment)].TableNumber;
			Visiblefor visibleInfo = agent.Provider.Catalog.Visiblefor.SelectRecord(appointmentTableNumber, message.AppointmentId).FirstOrDefault();

			if (visibleInfo != null)
			{
				return visibleInfo.ForAll == 0;
			}

			// fall back to old approach if visibility record does not exist
			return message.Private.GetValueOrDefault() > 0;
		}

		/// <summary>
		/// Returns the first phone of the owner whose type matches, or an empty string when none
		/// does; an owner id of 0 is still queried.
		/// </summary>
		public string GetPhone(int ownerId, int type)
		{
			foreach (var phone in agent.Provider.Catalog.Phone.SelectOwner(ownerId))
			{
				if (phone.PtypeIdx == type)
					return phone.PhoneValue;
			}

			return string.Empty;
		}

		public string GetCountry(int countryId)
		{
			var country = agent.Provider.Catalog.Country.SelectOne(countryId);
			if (country == null)
				return string.Empty;
			return country.Name;
		}

		/// <summary>
		/// An unresolved contact is replaced by an empty Contact and cached, so callers can read
		/// its members without checking the contact for null.
		/// </summary>
		public Contact GetContact()
		{
			if (contact == null)
			{
				// default to empty contact when contact cannot be resolved
				contact = agent.Provider.Catalog.Contact.SelectOne(message.ContactId.GetValueOrDefault()) ?? new Contact();
			}
			return contact;
		}

		public Person GetPerson()
		{
			if (person == null)
			{
				person = agent.Provider.Catalog.Person.SelectOne(message.PersonId.GetValueOrDefault()) ?? new Person();
			}
			return person;
		}

		/// <summary>
		/// Starts from the default country; a CountryId of 0 skips the lookup, and a failed lookup
		/// keeps the default, so the result is never null.
		/// </summary>
		private Country GetPersonCountry()
		{
			if (personCountry == null)
			{
				personCountry = Country.GetDefault();
				var _person = GetPerson();
				if (_person.CountryId != 0)
				{
					personCountry = agent.Provider.Catalog.Country.SelectOne(_person.CountryId) ?? personCountry;
				}
			}
			return personCountry;
		}

		private Country GetCompanyCountry()
		{
			if (companyCountry == null)
			{
				companyCountry = Country.GetDefault();
				var _contact = GetContact();
				if (_contact.CountryId != 0)
				{
					companyCountry = agent.Provider.Catalog.Country.SelectOne(_contact.CountryId) ?? companyCountry;
				}
			}
			return companyCountry;
		}

		/// <summary>
		/// An index past the end of the list returns null instead of throwing.
		/// </summary>
		protected string GetPersonEmailAddress(int index)
		{
			var _email = GetPersonEmailAddresses().ElementAtOrDefault(index);
			if (_email != null)
			{
				return _email.EmailAddress;
			}
			return null;
		}

		/// <summary>
		/// Only emails of type 0 are kept; a missing or non-positive PersonId, or a null query
		/// result, caches an empty list.
		/// </summary>
		protected List<Email> GetPersonEmailAddresses()
		{
			if (personEmail == null)
			{
				var _emails = message.PersonId.GetValueOrDefault() > 0 ? agent.Provider.Catalog.Email.SelectPersonList(message.PersonId.Value) : null;

				if (_emails == null)
				{
					personEmail = new List<Email>();
				}
				else
				{
					personEmail = _emails.Where(m => m.Type == 0).ToList();
				}
			}
			return personEmail;
		}

		/// <summary>
		/// The prefix getters return an empty string in place of a null prefix from the resolved or
		/// default country.
		/// </summary>
		public string GetPersonInterAreaPrefix()
		{
			return GetPersonCountry().InterAreaPrefix ?? string.Empty;
		}

		public string GetPersonDialInPrefix()
		{
			return GetPersonCountry().DialInPrefix ?? string.Empty;
		}

		public string GetCompanyDialInPrefix()
		{
			return GetCompanyCountry().DialInPrefix ?? string.Empty;
		}

		public string GetCompanyInterAreaPrefix()
		{
			return GetCompanyCountry().InterAreaPrefix ?? string.Empty;
		}

		/// <summary>
		/// Cached; when the helper returns null, the default address is used instead.
		/// </summary>
		public Address GetCompanyAddress()
		{
			if (companyAddress == null)
			{
				companyAddress = AddressHelper.GetSingleAddress(agent.Provider, message.ContactId.GetValueOrDefault(), 2, 1) ?? Address.GetDefault();
			}
			return companyAddress;
		}

		/// <summary>
		/// Company addresses are loaded once; the first value that is not null, empty or whitespace
		/// wins. For example, "  " in the first address and "Main St" in the second gives "Main
		/// St"; if no address has a usable value the result is empty.
		/// </summary>
		protected string GetCompanyMergedValue(GetCompanyMergeValueDelegate getValue)
		{
			if (companyAddresses == null)
			{
				companyAddresses = new List<Address>(AddressHelper.GetAddress(agent.Provider, message.ContactId.GetValueOrDefault(), 2, 1));
			}

			if (companyAddresses != null && companyAddresses.Count > 0)
			{
				foreach (var address in companyAddresses)
				{
					var val = getValue(address);
					if (!String.IsNullOrEmpty(val) && !String.IsNullOrEmpty(val.Trim()))
						return val;
				}
			}

			return String.Empty;
		}

		protected delegate string GetCompanyMergeValueDelegate(Address address);

		/// <summary>
		/// Uses the single company address's City; if that is empty, it queries the address list
		/// again and takes the first non-empty City. Unlike GetCompanyMergedValue, a
		/// whitespace-only City counts as a value here. The result is cached, empty when nothing is
		/// found.
		/// </summary>
		public string GetCompanyCity()
		{
			if (companyCity == null)
			{
				companyCity = string.Empty;
				var _address = GetCompanyAddress();
				if (_address != null)
				{
					if (string.IsNullOrEmpty(_address.City))
					{
						foreach (var _merge in AddressHelper.GetAddress(agent.Provider, message.ContactId.GetValueOrDefault(), 2, 1))
						{
							if (!string.IsNullOrEmpty(_merge.City))
							{
								companyCity = _merge.City;
								break;
							}
						}
					}
					else
					{
						companyCity = _address.City;
					}
				}
			}
			return companyCity;
		}

		/// <summary>
		/// A TaskIdx of 0 skips the lookup; a failed lookup is logged and the default tuple is
		/// cached. A found name is passed through ListInternationalizationSupport.ConvertItem,
		/// replacing Name on the returned tuple before it is cached.
		/// </summary>
		public string GetTaskName()
		{
			if (taskName == null)
			{
				if (message.TaskIdx != 0)
				{
					taskName = agent.Provider.Catalog.Task.SelectTask(message.TaskIdx);
					if (taskName == null)
					{
						Logger.Log(Logger.Level.Error, String.Concat("Unable to resolve referenced task name of appointment: AppointmentId=", message.AppointmentId, " TaskIdx=", message.TaskIdx));
					}
					else
					{
						taskName.Name = ListInternationalizationSupport.ConvertItem(taskName.Name);
					}
				}
				taskName = taskName ?? TaskNameTuple.GetDefault();
			}
			return taskName.Name;
		}

		/// <summary>
		/// Like GetTaskName, but a failed or skipped project lookup falls back to the default tuple
		/// without logging.
		/// </summary>
		public string GetProjectName()
		{
			if (projectName == null)
			{
				if (message.ProjectId.GetValueOrDefault() != 0)
				{
					projectName = agent.Provider.Catalog.Project.SelectProject(message.ProjectId.GetValueOrDefault());
				}

				projectName = projectName ?? ProjectNameTuple.GetDefault();
			}
			return projectName.Name;
		}

		/// <summary>
		/// Caches the full project record separately from projectName; a null ProjectNumber is
		/// returned as an empty string.
		/// </summary>
		public string GetProjectNumber()
		{
			if (project == null)
			{
				if (message.ProjectId.GetValueOrDefault() != 0)
				{
					project = agent.Provider.Catalog.Project.SelectOne(message.ProjectId.GetValueOrDefault());
				}

				project = project ?? Project.GetDefault();
			}
			return project.ProjectNumber ?? String.Empty;
		}

		protected Appointment message;
		protected Contact contact;
		protected Person person;
		protected Address companyAddress;
		/// <summary>
		/// Taken from user.AppointmentState in the constructor.
		/// </summary>
		protected IMutationTrackerState state;
		protected UserState user;
		protected TaskNameTuple taskName;
		protected ProjectNameTuple projectName;
		
		
		protected string personDialInPrefix;

		protected Lazy<bool> sensitivity;
		
		/// <summary>
		/// Null until GetParticipants first runs.
		/// </summary>
		private List<string> participants;

		private Country personCountry;
		private Country companyCountry;
		protected List<Email> personEmail;
		protected string companyCity;
		/// <summary>
		/// The full company address list, kept separately from the single companyAddress; filled on
		/// the first GetCompanyMergedValue call.
		/// </summary>
		protected IList<Address> companyAddresses;
		private Project project;
	}
}
