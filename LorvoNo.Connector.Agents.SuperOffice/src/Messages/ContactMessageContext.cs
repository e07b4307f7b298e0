/*
 * Exposes one company contact and, optionally, one of its persons as named message fields.
 * Initialize registers a getter for each field name. Each getter runs only when its field is read,
 * and it pulls values from the catalog through the agent's provider. Company fields are registered
 * only when a contact is given, person fields only when a person is given, and a few fields are
 * registered in every case. Most getters cache their first lookup in private fields, so repeated
 * reads query the provider once. The user config's field-mapping and external settings choose
 * between standard columns, user-defined fields, configured strings and swapped phone numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.Backend;
using Newtonsoft.Json;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Connector.Agents.SuperOffice.Backend.UserDefinedFields;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
	public class ContactMessageContext : SuperOfficeMessageContext
	{
		private Contact message;
		private Person person;
		private UserState user;
		private Address businessAddress;
		private Address homeAddress;
		private IContactState contactState;
		private Country personCountry;
		private Country contactCountry;
		protected List<Email> email;
		protected byte[] personImage;
		/// <summary>
		/// Needed as a separate flag because a person without an image leaves personImage null, and
		/// a null check alone would query again on every read.
		/// </summary>
		protected bool personImageLoaded = false;
		private string firstName;
		private string title;
		private string jobTitle;
		private string department;
		/// <summary>
		/// Filled on the first merged-value read and reused for every business address part after
		/// that.
		/// </summary>
		protected IList<Address> businessAddresses;

		/// <summary>
		/// user and contactState must be set before Initialize, because Initialize reads
		/// user.Config to decide how Birthday is registered and the registered getters read both
		/// fields later.
		/// </summary>
		public ContactMessageContext(DataAgent agent, Contact msg, Person person, UserState state, IContactState contactState) : base(agent)
		{
			user = state;
			this.contactState = contactState;
			Initialize(msg, person);
		}

		/// <summary>
		/// Only lambdas are registered here, so nothing is fetched yet. A null message skips the
		/// company block and a null person skips the person block, but ContactId and Id are still
		/// registered and dereference message and person when they are read.
		/// </summary>
		public void Initialize(Contact msg, Person person)
		{
			message = msg;
			this.person = person;

			RegisterFieldSource<int>("Id", () => person.PersonId);
			RegisterFieldSource<string>("ExternalId", GetExternalId, SetExternalId);
			RegisterFieldSource<UserConfig>("SourceUser", () => user.Config);

			if (message != null)
			{
				RegisterFieldSource<string>("CompanyName", () => message.Name);
				RegisterFieldSource<string>("Department", GetDepartment);
				RegisterFieldSource<string>("BusinessAddressCountry", () => GetContactCountryName());
				RegisterFieldSource<string>("BusinessHomePage", () =>
				{
					// Takes the first non-null of the three URL columns; a contact without a URL
					// row yields an empty string.
					var homepage = agent.Provider.Catalog.Url.SelectContact(message.ContactId);
					if (homepage == null)
						return string.Empty;
					return homepage.UrlAddress ?? homepage.UrlAddress1 ?? homepage.UrlAddress2;
				});
				// Each address part comes from the first cached business address where that part
				// is non-empty, so street and city can come from different addresses.
				RegisterFieldSource<string>("BusinessAddressStreet", () => GetBusinessMergedValue((x) => x.Address1));
				RegisterFieldSource<string>("BusinessAddressStreet2", () => GetBusinessMergedValue((x) => x.Address2));
				RegisterFieldSource<string>("BusinessAddressStreet3", () => GetBusinessMergedValue((x) => x.Address3));
				RegisterFieldSource<string>("BusinessAddressCity", () => GetBusinessMergedValue((x) => x.City));
				RegisterFieldSource<string>("BusinessAddressCounty", () => GetBusinessMergedValue((x) => x.County));
				RegisterFieldSource<string>("BusinessAddressState", () => GetBusinessMergedValue((x) => x.State));
				RegisterFieldSource<string>("BusinessAddressPostalCode", () => GetBusinessMergedValue((x) => x.Zipcode));
				RegisterFieldSource<string>("BusinessTelephoneNumber", () => GetBusinessPhone());
				RegisterFieldSource<string>("BusinessFaxNumber", () => GetBusinessFax());
				RegisterFieldSource<string>("BusinessDialInPrefix", () => GetContactDialInPrefix());
				RegisterFieldSource<string>("BusinessInterAreaPrefix", () => GetContactInterAreaPrefix());
			}
			if (person != null)
			{
				RegisterFieldSource<string>("HomeAddressCountry", () => GetPersonCountryName());
				RegisterFieldSource<string>("HomeAddressCounty", () => GetHomeAddress().County);
				RegisterFieldSource<string>("HomeAddressStreet", () => GetHomeAddress().Address1);
				RegisterFieldSource<string>("HomeAddressStreet2", () => GetHomeAddress().Address2);
				RegisterFieldSource<string>("HomeAddressStreet3", () => GetHomeAddress().Address3);
				RegisterFieldSource<string>("HomeAddressCity", () => GetHomeAddress().City);
				RegisterFieldSource<string>("HomeAddressState", () => GetHomeAddress().State);
				RegisterFieldSource<string>("HomeAddressPostalCode", () => GetHomeAddress().Zipcode);
				RegisterFieldSource<string>("MrMrs", () => SuperOfficeTools.FilterMrMrs(person.Mrmrs ?? string.Empty));
				RegisterFieldSource<string>("Title", GetTitle);
				RegisterFieldSource<string>("FirstName", GetFirstName);
				RegisterFieldSource<string>("JobTitle", GetJobTitle);
				RegisterFieldSource<string>("MiddleName", () => person.MiddleName);
				RegisterFieldSource<string>("LastName", () => person.Lastname);
				RegisterFieldSource<string>("HomeTelephoneNumber", () => GetPhone(person.PersonId, 16388));
				RegisterFieldSource<string>("MobileTelephoneNumber", () => GetPhone(person.PersonId, Phone.DialableTypes.PersonMobile));
				RegisterFieldSource<string>("PagerNumber", () => GetPhone(person.PersonId, 16390));
				// HomeFaxNumber and Business2TelephoneNumber go through the swap methods, so with
				// PersonalPhoneNumbersAsPrimary set they return the company's numbers instead.
				RegisterFieldSource<string>("HomeFaxNumber", GetHomeFax);
				RegisterFieldSource<string>("Business2TelephoneNumber", GetHomePhone);
				RegisterFieldSource<string>("HomeDialInPrefix", () => GetPersonDialInPrefix());
				RegisterFieldSource<string>("HomeInterAreaPrefix", () => GetPersonInterAreaPrefix());
				RegisterFieldSource<string>("Email1Address", () => GetEmailAddress(0));
				RegisterFieldSource<string>("Email1DisplayName", () => GetEmailDisplayName(0));
				RegisterFieldSource<string>("Email2Address", () => GetEmailAddress(1));
				RegisterFieldSource<string>("Email2DisplayName", () => GetEmailDisplayName(1));
				RegisterFieldSource<string>("Email3Address", () => GetEmailAddress(2));
				RegisterFieldSource<string>("Email3DisplayName", () => GetEmailDisplayName(2));
				RegisterFieldSource<byte[]>("PersonImage", GetPersonImage);
				// With birthday sync off, the field is still registered, but as null.
				if (user.Config.ExternalSettings.SyncBirthDay)
					RegisterFieldSource<DateTime>("Birthday", GetBirthDay);
				else
					RegisterFieldNull("Birthday");
			}
			
			RegisterFieldNull("FileAsName");
			RegisterFieldSource<string>("Categories", () => GetCategory());
			RegisterFieldSource<int>("ContactId", () => message.ContactId);
			// PersonId is the one person-based field that tolerates a null person, reporting 0.
			RegisterFieldSource<int>("PersonId", () => person == null ? 0 : person.PersonId);
		}

		/// <summary>
		/// Indexes 0 to 2 back Email1 to Email3; a missing position returns null, not an empty
		/// string.
		/// </summary>
		protected string GetEmailAddress(int index)
		{
			var m = GetEmailAddresses().ElementAtOrDefault(index);
			if (m != null)
			{
				return m.EmailAddress;
			}
			return null;
		}

		/// <summary>
		/// Prefers the email's Description. Otherwise it joins first, middle and last name with
		/// single spaces, or uses the company name when there is no person, then adds the address.
		/// Example: no description, first name "A", no middle name, last name "B", address "x"
		/// gives "A B (x)". If the name part is empty, the result is just "x".
		/// </summary>
		protected string GetEmailDisplayName(int index)
		{
			var m = GetEmailAddresses().ElementAtOrDefault(index);
			var sb = new StringBuilder();

			if (m != null && !string.IsNullOrWhiteSpace(m.Description))
			{
				sb.Append(m.Description);
			}
			else if(person != null)
			{
				var value = GetFirstName();
				if (value != null)
				{
					sb.Append(value);
				}
				if (!string.IsNullOrWhiteSpace(person.MiddleName))
				{
					if (sb.Length > 0)
						sb.Append(" ");
					sb.Append(person.MiddleName);
				}
				if (!string.IsNullOrWhiteSpace(person.Lastname))
				{
					if (sb.Length > 0)
						sb.Append(" ");
					sb.Append(person.Lastname);
				}
			}
			else
			{
				sb.Append(message.Name);
			}

			if (m != null && !string.IsNullOrWhiteSpace(m.EmailAddress))
			{
				if (sb.Length > 0)
				{
					sb.AppendFormat(" ({0})", m.EmailAddress);
				}
				else
				{
					sb.Append(m.EmailAddress);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Loaded once per context and requires a non-null person. Only entries with Type 0 are
		/// kept. A null result is cached as an empty list so it is not queried again.
		/// </summary>
		protected List<Email> GetEmailAddresses()
		{
			if (email == null)
			{
				var results = agent.Provider.Catalog.Email.SelectPersonList(person.PersonId);
				if (results == null)
				{
					email = new List<Email>();
				}
				else
				{
					email = results.Where((m) => m.Type == 0).ToList();
				}
			}
			return email;
		}

		/// <summary>
		/// Yields null rather than a wrapped value when the contact state has no external id yet.
		/// </summary>
		public void GetExternalId(out IDataValue value)
		{
			var result = contactState.ExternalId;
			if (result != null)
			{
				value = new DataValue(typeof(IMessageId), result);
			}
			else
			{
				value = null;
			}
		}

		/// <summary>
		/// The flag is set before the lookup, so even a null person or a missing image is resolved
		/// only once.
		/// </summary>
		public byte[] GetPersonImage()
		{
			if (!personImageLoaded)
			{
				personImageLoaded = true;
				if (person != null)
				{
					var m = agent.Provider.Catalog.Binaryobject.SelectPersonImage(person.PersonId);
					if (m != null)
					{
						personImage = m.BinaryData;
					}
				}
			}
			return personImage;
		}

		/// <summary>
		/// The external id lives on contactState, so a value set here is what GetExternalId returns
		/// afterwards.
		/// </summary>
		public void SetExternalId(IDataValue value)
		{
			contactState.ExternalId = value.GetValue<IMessageId>();
		}

		/// <summary>
		/// A null field means not yet computed, and an empty result is cached as "". With no user
		/// or a mapping id of 0, the Firstname column is used. Otherwise the mapped user-defined
		/// field is read, with missing user-defined ids passed as 0.
		/// </summary>
		public string GetFirstName()
		{
			if (firstName == null)
			{
				if (user == null || user.Config.FieldMappingSettings.FirstNameFieldId == 0)
				{
					firstName = person.Firstname ?? string.Empty;
				}
				else
				{
					var result = UserDefinedFieldProvider.GetFieldValue(agent.Provider, user.Config.FieldMappingSettings.FirstNameFieldId, person.UserdefId.GetValueOrDefault(), person.Userdef2Id.GetValueOrDefault());
					if (result == null)
					{
						firstName = string.Empty;
					}
					else
					{
						firstName = result.ToString();
					}
				}
			}
			return firstName;
		}

		/// <summary>
		/// Unlike first name, there is no standard column to fall back to, so an unmapped title is
		/// always empty.
		/// </summary>
		public string GetTitle()
		{
			if (title == null)
			{
				if (user == null || user.Config.FieldMappingSettings.TitleFieldId == 0)
				{
					title = string.Empty;
				}
				else
				{
					var result = UserDefinedFieldProvider.GetFieldValue(agent.Provider, user.Config.FieldMappingSettings.TitleFieldId, person.UserdefId.GetValueOrDefault(), person.Userdef2Id.GetValueOrDefault());
					if (result == null)
					{
						title = string.Empty;
					}
					else
					{
						title = result.ToString();
					}
				}
			}
			return title;
		}

		/// <summary>
		/// Mapping id 0 gives empty, 1 selects the person's Title column, and any other id reads
		/// that user-defined field.
		/// </summary>
		public string GetJobTitle()
		{
			if (jobTitle == null)
			{
				if (user == null || user.Config.FieldMappingSettings.JobTitleFieldId == 0)
				{
					jobTitle = string.Empty;
				}
				else if (user.Config.FieldMappingSettings.JobTitleFieldId == 1)
				{
					jobTitle = person.Title ?? string.Empty;
				}
				else
				{
					var result = UserDefinedFieldProvider.GetFieldValue(agent.Provider, user.Config.FieldMappingSettings.JobTitleFieldId, person.UserdefId.GetValueOrDefault(), person.Userdef2Id.GetValueOrDefault());
					if (result == null)
					{
						jobTitle = string.Empty;
					}
					else
					{
						jobTitle = result.ToString();
					}
				}
			}
			return jobTitle;
		}

		/// <summary>
		/// Falls back to the company's Department when no person is present, because the
		/// user-defined field lookup needs the person's ids.
		/// </summary>
		public string GetDepartment()
		{
			if (department == null)
			{
				if (user == null || user.Config.FieldMappingSettings.DepartmentFieldId == 0 || person == null)
				{
					department = message.Department ?? string.Empty;
				}
				else
				{
					var result = UserDefinedFieldProvider.GetFieldValue(agent.Provider, user.Config.FieldMappingSettings.DepartmentFieldId, person.UserdefId.GetValueOrDefault(), person.Userdef2Id.GetValueOrDefault());
					if (result == null)
					{
						department = string.Empty;
					}
					else
					{
						department = result.ToString();
					}
				}
			}
			return department;
		}

		/// <summary>
		/// A missing country row is replaced by Country.GetDefault() and cached, so the name and
		/// both prefixes share one lookup.
		/// </summary>
		public Country GetPersonCountry()
		{
			if (personCountry == null)
			{
				personCountry = agent.Provider.Catalog.Country.SelectOne(person.CountryId) ?? Country.GetDefault();
			}
			return personCountry;
		}

		public Country GetContactCountry()
		{
			if (contactCountry == null)
			{
				contactCountry = agent.Provider.Catalog.Country.SelectOne(message.CountryId) ?? Country.GetDefault();
			}
			return contactCountry;
		}

		public string GetPersonCountryName()
		{
			return GetPersonCountry().EnglishName ?? string.Empty;
		}

		public string GetContactCountryName()
		{
			return GetContactCountry().EnglishName ?? string.Empty;
		}

		/// <summary>
		/// Not cached: each call fetches every phone of the owner and returns the first whose
		/// PtypeIdx equals type. No match or a null number gives an empty string.
		/// </summary>
		public string GetPhone(int ownerId, int type)
		{
			var phones = agent.Provider.Catalog.Phone.SelectOwner(ownerId);
			foreach (var phone in phones)
			{
				if (phone.PtypeIdx == type)
					return phone.PhoneValue ?? string.Empty;
			}
			return string.Empty;
		}

		public string GetBusinessPhoneInternal()
		{
			return GetPhone(message.ContactId, Phone.DialableTypes.CompanyPhone);
		}

		public string GetBusinessFaxInternal()
		{
			return GetPhone(message.ContactId, 3);
		}
		
		public string GetHomePhoneInternal()
		{
			return GetPhone(person.PersonId, Phone.DialableTypes.PersonPhone);
		}

		public string GetHomeFaxInternal()
		{
			return GetPhone(person.PersonId, 16387);
		}

		/// <summary>
		/// With PersonalPhoneNumbersAsPrimary on and a person present, the business field shows the
		/// person's phone while GetHomePhone shows the company's. Without a person, the company's
		/// phone is kept.
		/// </summary>
		public string GetBusinessPhone()
		{
			if (!user.Config.FieldMappingSettings.PersonalPhoneNumbersAsPrimary || person == null)
				return GetBusinessPhoneInternal();
			return GetHomePhoneInternal();
		}

		public string GetBusinessFax()
		{
			if (!user.Config.FieldMappingSettings.PersonalPhoneNumbersAsPrimary || person == null)
				return GetBusinessFaxInternal();
			return GetHomeFaxInternal();
		}
		
		public string GetHomePhone()
		{
			if (!user.Config.FieldMappingSettings.PersonalPhoneNumbersAsPrimary)
				return GetHomePhoneInternal();
			return GetBusinessPhoneInternal();
		}

		public string GetHomeFax()
		{
			if (!user.Config.FieldMappingSettings.PersonalPhoneNumbersAsPrimary)
				return GetHomeFaxInternal();
			return GetBusinessFaxInternal();
		}

		protected delegate string GetCompanyMergeValueDelegate(Address address);

		/// <summary>
		/// Example: if the first cached address has an empty City and the second has a City value,
		/// the second one's City is returned; if no address has one, the result is empty.
		/// </summary>
		protected string GetBusinessMergedValue(GetCompanyMergeValueDelegate getValue)
		{
			if (businessAddresses == null)
			{
				businessAddresses = new List<Address>(AddressHelper.GetAddress(agent.Provider, message.ContactId, new int[] { 2, 1 }));
			}
			if (businessAddresses != null && businessAddresses.Count > 0)
			{
				foreach (var businessAddress in businessAddresses)
				{
					var value = getValue(businessAddress);
					if (!string.IsNullOrEmpty(value))
					{
						return value;
					}
				}
			}
			return string.Empty;
		}

		public Address GetBusinessAddress()
		{
			if (businessAddress == null)
			{
				businessAddress = AddressHelper.GetSingleAddress(agent.Provider, message.ContactId, new int[] { 2, 1 }) ?? Address.GetDefault();
			}
			return businessAddress;
		}
		/// <summary>
		/// Falls back to Address.GetDefault(), so the home address getters never see a null
		/// address; the result is cached for all of them.
		/// </summary>
		public Address GetHomeAddress()
		{
			if (homeAddress == null)
			{
				homeAddress = AddressHelper.GetSingleAddress(agent.Provider, person.PersonId, new int[] { 16385 }) ?? Address.GetDefault();
			}
			return homeAddress;
		}

		/// <summary>
		/// Example: day 5, month 3, year 1990 formats as "05-03-1990" and parses to that date. A
		/// missing day becomes "00", which fails to parse and returns default(DateTime).
		/// </summary>
		public DateTime GetBirthDay()
		{
			string date = string.Format("{0:D2}-{1:D2}-{2:D4}", person.DayOfBirth.GetValueOrDefault(), person.MonthOfBirth.GetValueOrDefault(), person.YearOfBirth.GetValueOrDefault().ToString());
			DateTime output;
			if (DateTime.TryParseExact(date, "dd-MM-yyyy", null, System.Globalization.DateTimeStyles.None, out output))
				return output;
			return default(DateTime);
		}

		/// <summary>
		/// Prefixes come from the cached person or company country, so they match the country name
		/// reported for the same address.
		/// </summary>
		public string GetPersonDialInPrefix()
		{
			return GetPersonCountry().DialInPrefix ?? string.Empty;
		}

		public string GetContactDialInPrefix()
		{
			return GetContactCountry().DialInPrefix ?? string.Empty;
		}
		
		public string GetPersonInterAreaPrefix()
		{
			return GetPersonCountry().InterAreaPrefix ?? string.Empty;
		}

		public string GetContactInterAreaPrefix()
		{
			return GetContactCountry().InterAreaPrefix ?? string.Empty;
		}
		
		/// <summary>
		/// A SelectionId of 0 uses the company category and any other value uses the selection's
		/// name. Depending on the matching UseSO setting, each comes either from a configured
		/// string or from a catalog lookup passed through ListInternationalizationSupport. A
		/// missing row gives an empty string.
		/// </summary>
		public string GetCategory()
		{
			if (contactState.SelectionId == 0)
			{
				if (!user.Config.ExternalSettings.CategoryCompanyUseSO)
				{
					return user.Config.ExternalSettings.CompanyCategory ?? string.Empty;
				}
				else
				{
					var category = agent.Provider.Catalog.Category.SelectOne(message.CategoryIdx);
					if (category != null)
					{
						return ListInternationalizationSupport.ConvertItem(category.Name, null);
					}
				}
			}
			else
			{
				if (!user.Config.ExternalSettings.CategorySelectionUseSO)
				{
					return user.Config.ExternalSettings.SelectionCategory ?? string.Empty;
				}
				else
				{
					var selection = agent.Provider.Catalog.Selection.SelectOne(contactState.SelectionId);
					if (selection != null)
					{
						return ListInternationalizationSupport.ConvertItem(selection.Name, null);
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Builds the message proxy over this context, so field reads on the returned interface go
		/// through the registered getters; the as cast returns null if the proxy is not an
		/// IContactMessage.
		/// </summary>
		public IContactMessage GetInterface()
		{
			return descriptor.MessageProxy.CreateInstance(this) as IContactMessage;
		}

		private MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(IContactMessage));
	}
}
