using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Connector;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using HexStringConverter = LorvoNo.Connector.Exchange.Proxy.Common.HexStringConverter;
using CalbeNia.DAL.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
    /// <summary>
    /// Represents the configuration that is related to a user or team.
    /// </summary>
    public class UserConfig : IDataValueConverter
    {
        /// <summary>
        /// Provides SuperOffice information about the preferences.
        /// </summary>
        private IUserPreferenceProvider provider;

        /// <summary>
        /// The SuperOffice associate/person cache.
        /// </summary>
        private AssociatePersonTuple associatePersonTuple;

        /// <summary>
        /// The SuperOffice associate object that is associated with this object.
        /// </summary>
        private Associate associate;

        /// <summary>
        /// The SuperOffice company that represents an associate (if any).
        /// </summary>
        private Contact company;

        /// <summary>
        /// Determines the primary group.
        /// </summary>
        private string primaryGroup;

        /// <summary>
        /// The sync user.
        /// </summary>
        private Syncusers syncUser;

        /// <summary>
        /// Holds previous sync user data.
        /// </summary>
        private object[] previousSyncUserData;

        /// <summary>
        /// The dialing prefix settings.
        /// </summary>
        private DialingPrefixSettings dialingPrefixSettings;

        /// <summary>
        /// The synchronization direction settings.
        /// </summary>
        private SynchronizationDirectionSettings synchronizationDirectionSettings;

        /// <summary>
        /// The field mapping settings.
        /// </summary>
        private FieldMappingSettings fieldMappingSettings;

        /// <summary>
        /// The technical settings.
        /// </summary>
        private TechnicalSettings technicalSettings;

        /// <summary>
        /// The technical EWS settings.
        /// </summary>
        private TechnicalEwsSettings technicalEwsSettings;

        /// <summary>
        /// The technical Google settings.
        /// </summary>
        private TechnicalGoogleSettings technicalGoogleSettings;

        /// <summary>
        /// The follow up settings.
        /// </summary>
        private FollowUpSettings followUpSettings;

        /// <summary>
        /// The SuperOffice settings.
        /// </summary>
        private SuperOfficeSIXSettings superOfficeSIXSettings;

        /// <summary>
        /// The external settings.
        /// </summary>
        private ExternalSettings externalSettings;

        /// <summary>
        /// Additional options.
        /// </summary>
        private OptionsSettings optionsSettings;

        /// <summary>
        /// Extra category settings that are not present in the user interface.
        /// </summary>
        private ExtraSynchronizationSettings extraSettings;

        /// <summary>
        /// Indicates the server id.
        /// </summary>
        private int serverId;

        /// <summary>
        /// The linking email address.
        /// </summary>
        private string linkingEmailAddress;

        /// <summary>
        /// The unavailability flag.
        /// </summary>
        private bool unavailable;

        /// <summary>
        /// The Google access token.
        /// </summary>
        private string googleAccessToken;

        /// <summary>
        /// Provides the preferred timezone.
        /// </summary>
        private Lazy<Tzlocation> tzLocation;

        /// <summary>
        /// Provides the all day start time.
        /// </summary>
        private Lazy<int> allDayStart;

        /// <summary>
        /// Provides the all day end time.
        /// </summary>
        private Lazy<int> allDayEnd;

        /// <summary>
        /// Gets the associate linked to this config (if any).
        /// </summary>
        public Associate Associate => associate;

        /// <summary>
        /// Gets or sets the sync user.
        /// </summary>
        public Syncusers User
        {
            get
            {
                return syncUser;
            }

            set
            {
                InitializeSyncUser(value);
            }
        }

        /// <summary>
        /// Gets the id of the user or team associated with this configuration.
        /// </summary>
        public int Id
        {
            get
            {
                // With an associate, the Id is its AssociateId; otherwise it is the provider's
                // owner, which covers team configurations. All message-state queries are scoped by
                // this value.
                if (associate != null)
                {
                    return associate.AssociateId;
                }

                else
                {
                    return provider.OwnerId;
                }
            }
        }

        /// <summary>
        /// Gets the group id of the user or team associated with this configuration.
        /// </summary>
        public int GroupId
        {
            get
            {
                if (associate == null)
                {
                    return 0;
                }

                else
                {
                    return associate.GroupIdx;
                }
            }
        }

        /// <summary>
        /// Gets or sets the primary group.
        /// </summary>
        public string PrimaryGroup
        {
            get
            {
                return primaryGroup;
            }

            set
            {
                primaryGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the linking email address.
        /// </summary>
        public string LinkingEmailAddress
        {
            get
            {
                return linkingEmailAddress;
            }

            set
            {
                linkingEmailAddress = value;
            }
        }

        /// <summary>
        /// Gets the account of the user in the active directory (if any).
        /// </summary>
        public byte[] ExternalAccountId
        {
            get
            {
                // This throws if no sync user has been assigned; the other syncUser-based getters
                // without a null check do the same.
                return HexStringConverter.ToByteArray(syncUser.UserstoreId);
            }
        }

        /// <summary>
        /// Gets the account string of the user in the active directory (if any).
        /// </summary>
        public string ExternalAccount
        {
            get
            {
                return syncUser.UserstoreId;
            }
        }

        /// <summary>
        /// Gets the name of the external store.
        /// </summary>
        public string ExternalStoreName
        {
            get
            {
                return syncUser.UserstoreName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the calendar of this user should be synchronized.
        /// </summary>
        public bool SynchronizeCalendar
        {
            get
            {
                // A null option counts as 0, which means the calendar is not synchronized. The
                // task and contact flags follow the same rule.
                return syncUser.OptCalendar.GetValueOrDefault() != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tasks of this user should be synchronized.
        /// </summary>
        public bool SynchronizeTask
        {
            get
            {
                return syncUser.OptTask.GetValueOrDefault() != 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the contacts of this user should be synchronized.
        /// </summary>
        public bool SynchronizeContact
        {
            get
            {
                return syncUser.OptContact.GetValueOrDefault() != 0;
            }
        }

        /// <summary>
        /// Gets the dialing prefix settings.
        /// </summary>
        public DialingPrefixSettings DialingPrefixSettings
        {
            get
            {
                return dialingPrefixSettings;
            }

            set
            {
                dialingPrefixSettings = value;
            }
        }

        /// <summary>
        /// Gets the synchronization direction settings.
        /// </summary>
        public SynchronizationDirectionSettings SynchronizationDirectionSettings
        {
            get
            {
                return synchronizationDirectionSettings;
            }

            set
            {
                synchronizationDirectionSettings = value;
            }
        }

        /// <summary>
        /// Gets the field mapping settings.
        /// </summary>
        public FieldMappingSettings FieldMappingSettings
        {
            get
            {
                return fieldMappingSettings;
            }

            set
            {
                fieldMappingSettings = value;
            }
        }

        /// <summary>
        /// Gets the technical settings.
        /// </summary>
        public TechnicalSettings TechnicalSettings
        {
            get
            {
                return technicalSettings;
            }

            set
            {
                technicalSettings = value;
            }
        }

        /// <summary>
        /// Gets the technical settings.
        /// </summary>
        public TechnicalEwsSettings TechnicalEwsSettings
        {
            get
            {
                return technicalEwsSettings;
            }

            set
            {
                technicalEwsSettings = value;
            }
        }

        /// <summary>
        /// Gets the technical Google settings.
        /// </summary>
        public TechnicalGoogleSettings TechnicalGoogleSettings
        {
            get
            {
                return technicalGoogleSettings;
            }

            set
            {
                technicalGoogleSettings = value;
            }
        }

        /// <summary>
        /// Gets the follow-up settings.
        /// </summary>
        public FollowUpSettings FollowUpSettings
        {
            get
            {
                return followUpSettings;
            }

            set
            {
                followUpSettings = value;
            }
        }

        /// <summary>
        /// Gets the SuperOffice SIX settings.
        /// </summary>
        public SuperOfficeSIXSettings SuperOfficeSIXSettings
        {
            get
            {
                return superOfficeSIXSettings;
            }

            set
            {
                superOfficeSIXSettings = value;
            }
        }

        /// <summary>
        /// Gets the External settings.
        /// </summary>
        public ExternalSettings ExternalSettings
        {
            get
            {
                return externalSettings;
            }

            set
            {
                externalSettings = value;
            }
        }

        /// <summary>
        /// Gets the Options settings.
        /// </summary>
        public OptionsSettings OptionsSettings
        {
            get
            {
                return optionsSettings;
            }

            set
            {
                optionsSettings = value;
            }
        }

        /// <summary>
        /// Gets the Extra settings.
        /// </summary>
        public ExtraSynchronizationSettings ExtraSettings
        {
            get
            {
                return extraSettings;
            }

            set
            {
                extraSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the company that this user is part of.
        /// </summary>
        public Contact Company
        {
            get
            {
                return company;
            }

            set
            {
                company = value;
            }
        }

        /// <summary>
        /// Gets the id of the company that this user is part of.
        /// </summary>
        public int CompanyId
        {
            get
            {
                if (associatePersonTuple != null)
                {
                    return associatePersonTuple.ContactId;
                }

                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the server id.
        /// </summary>
        public int ServerId
        {
            get
            {
                return serverId;
            }

            set
            {
                serverId = value;
            }
        }

        /// <summary>
        /// Gets the rank of the associate.
        /// </summary>
        public int RankId
        {
            get
            {
                if (syncUser != null)
                {
                    return syncUser.Rank.GetValueOrDefault();
                }

                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets the server object.
        /// </summary>
        public object ServerObject { get; set; }

        /// <summary>
        /// Gets the server object as the specified type.
        /// </summary>
        public TModel GetServerObject<TModel>()
            where TModel : class
        {
            return ServerObject as TModel;
        }

        /// <summary>
        /// Gets the server name.
        /// </summary>
        public string ServerName
        {
            get
            {
                if (syncUser != null)
                {
                    // This is null-safe, unlike the other syncUser getters, and returns an empty
                    // string when there is no user or no address.
                    return syncUser.Emailaddress ?? string.Empty;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this user configuration is marked as unavailable.
        /// </summary>
        public bool Unavailable
        {
            get
            {
                return unavailable;
            }

            set
            {
                unavailable = value;
            }
        }

        /// <summary>
        /// Gets or sets the Google access token for the user-configuration (this is kind of short-lived and does not have to be persisted).
        /// </summary>
        public string GoogleAccessToken
        {
            get
            {
                return googleAccessToken;
            }

            set
            {
                googleAccessToken = value;
            }
        }

        /// <summary>
        /// Gets the preferred time zone.
        /// </summary>
        public Tzlocation PreferredTzLocation
        {
            get
            {
                return tzLocation.Value;
            }
        }

        /// <summary>
        /// Gets the all day start time.
        /// </summary>
        public int AllDayStart
        {
            get
            {
                return allDayStart.Value;
            }
        }

        /// <summary>
        /// Gets the all day end time.
        /// </summary>
        public int AllDayEnd
        {
            get
            {
                return allDayEnd.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserConfig"/> class.
        /// </summary>
        /// <param name="provider">
        /// The user preference provider.
        /// </param>
        /// <param name="associatePersonTuple">
        /// The associate/person information.
        /// </param>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        public UserConfig(IUserPreferenceProvider provider, AssociatePersonTuple associatePersonTuple, int serverId)
        {
            this.provider = provider;
            this.associatePersonTuple = associatePersonTuple;
            this.serverId = serverId;

            // An OwnerId of 0 means no associate is loaded. Id then falls back to
            // provider.OwnerId, GroupId returns 0, and ToString can only use the tuple.
            if (provider.OwnerId != 0)
            {
                associate = provider.Provider.Catalog.Associate.SelectOne(provider.OwnerId);
            }

            // These lookups are deferred until the first read and then cached for the lifetime of
            // the instance. A preference changed afterwards is not seen unless a new UserConfig is
            // created.
            tzLocation = new Lazy<Tzlocation>(LookupTzLocation);
            allDayStart = new Lazy<int>(LookupAllDayStart);
            allDayEnd = new Lazy<int>(LookupAllDayEnd);

            InitializePreferenceSections();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserConfig"/> class.
        /// </summary>
        /// <param name="provider">
        /// The user preference provider.
        /// </param>
        /// <param name="serverId">
        /// The server identifier.
        /// </param>
        public UserConfig(IUserPreferenceProvider provider, int serverId)
            : this(provider, null, serverId)
        {
        }

        /// <summary>
        /// Initializes the preference sections.
        /// </summary>
        private void InitializePreferenceSections()
        {
            dialingPrefixSettings = new DialingPrefixSettings(provider);
            followUpSettings = new FollowUpSettings(provider);
            technicalSettings = new TechnicalSettings(provider);
            technicalEwsSettings = new TechnicalEwsSettings(provider);
            technicalGoogleSettings = new TechnicalGoogleSettings(provider);
            synchronizationDirectionSettings = new SynchronizationDirectionSettings(provider);
            fieldMappingSettings = new FieldMappingSettings(provider);
            superOfficeSIXSettings = new SuperOfficeSIXSettings(provider);
            externalSettings = new ExternalSettings(provider);
            optionsSettings = new OptionsSettings(provider);
            extraSettings = new ExtraSynchronizationSettings(provider);
        }

        /// <summary>
        /// Gets tha available preference sections.
        /// </summary>
        public IEnumerable<PreferenceSection> GetPreferenceSections()
        {
            // The order here is the order in which Verify checks the sections.
            yield return dialingPrefixSettings;
            yield return followUpSettings;
            yield return technicalSettings;
            yield return technicalEwsSettings;
            yield return technicalGoogleSettings;
            yield return synchronizationDirectionSettings;
            yield return fieldMappingSettings;
            yield return superOfficeSIXSettings;
            yield return externalSettings;
            yield return optionsSettings;
            yield return extraSettings;
        }

        /// <summary>
        /// Combines an associate/person name.
        /// </summary>
        /// <param name="associate">
        /// The associate/person info.
        /// </param>
        /// <returns>
        /// The combined name.
        /// </returns>
        private string CombineName(AssociatePersonTuple associate)
        {
            // This joins only the name parts that are present, with single spaces. For example
            // first "Ann", empty middle and last "Lee" give "Ann Lee". When all parts are empty,
            // the result is an empty string.
            string value = string.Empty;
            if (!string.IsNullOrEmpty(associate.Firstname))
            {
                value += associate.Firstname;
            }

            if (!string.IsNullOrEmpty(associate.MiddleName))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value += " ";
                }

                value += associate.MiddleName;
            }

            if (!string.IsNullOrEmpty(associate.Lastname))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value += " ";
                }

                value += associate.Lastname;
            }

            return value;
        }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        /// <returns>
        /// The name of the configured client.
        /// </returns>
        public override string ToString()
        {
            if (associatePersonTuple != null)
            {
                return CombineName(associatePersonTuple);
            }

            else if (associate != null)
            {
                return associate.Name;
            }

            return base.ToString();
        }

        /// <summary>
        /// Looks up the time zone configured in the preferences of the user.
        /// </summary>
        /// <returns>
        /// The matching <see cref="Tzlocation"/> object.
        /// </returns>
        private Tzlocation LookupTzLocation()
        {
            Tzlocation returnValue = null;

            var preferences = provider.Provider.Catalog.Userpreference.SelectPreferenceAllLevels(Id, "Defaults", "DefaultTimeZone");
            if (preferences != null && preferences.Any())
            {
                int groupIdx = associate != null ? associate.GroupIdx : -1;
                // This applies the preference precedence. Levels 0 to 2 always qualify; level 4
                // qualifies only for this associate's group, and level 5 only for this owner's Id.
                // The highest qualifying level wins, so a user value beats a group value, which
                // beats a global value. When there is no associate, groupIdx is -1, so no
                // group-level row can match. Rows at level 3 or above 5 never qualify.
                var p = preferences
                    .Where(p2 => p2.Deflevel <= UserPreferenceProvider.SystemLevel || (p2.Deflevel == 4 && p2.OwnerId == groupIdx) || (p2.Deflevel == UserPreferenceProvider.UserLevel && p2.OwnerId == Id))
                    .OrderByDescending(p2 => p2.Deflevel)
                    .FirstOrDefault();

                if (p != null)
                {
                    if (!string.IsNullOrWhiteSpace(p.Prefvalue))
                    {
                        returnValue = provider.Provider.Catalog.Tzlocation.SelectLocationCode(p.Prefvalue);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Looks up the all day start time configured in the preferences of the user.
        /// </summary>
        /// <returns>
        /// The matching all day start date/time instance.
        /// </returns>
        private int LookupAllDayStart()
        {
            try
            {
                var preferences = provider.Provider.Catalog.Userpreference.SelectPreferenceAllLevels(Id, "DiaryView", "AllDayStartTime");
                if (preferences != null && preferences.Any())
                {
                    int groupIdx = associate != null ? associate.GroupIdx : -1;
                    // This uses the same level precedence as LookupTzLocation. The selected value
                    // must parse as an integer; otherwise the default below is used.
                    var p = preferences
                        .Where(p2 => p2.Deflevel <= UserPreferenceProvider.SystemLevel || (p2.Deflevel == 4 && p2.OwnerId == groupIdx) || (p2.Deflevel == UserPreferenceProvider.UserLevel && p2.OwnerId == Id))
                        .OrderByDescending(p2 => p2.Deflevel)
                        .FirstOrDefault();

                    int result = 0;
                    if (p != null && int.TryParse(p.Prefvalue, out result))
                    {
                        return result;
                    }
                }
            }

            catch (Exception x)
            {
                Logger.Log(Logger.Level.Info, "Unable to lookup all day start time: " + x);
            }

            // This is the fallback when there is no preference, no matching row, an unparsable
            // value, or a lookup exception. 28800 equals 8 × 3600, which suggests the value is a
            // count of seconds from midnight, though the code never shows that unit.
            return 28800;
        }

        /// <summary>
        /// Looks up the all day end time configured in the preferences of the user.
        /// </summary>
        /// <returns>
        /// The matching all day end date/time instance.
        /// </returns>
        private int LookupAllDayEnd()
        {
            try
            {
                var preferences = provider.Provider.Catalog.Userpreference.SelectPreferenceAllLevels(Id, "DiaryView", "AllDayEndTime");
                if (preferences != null && preferences.Any())
                {
                    int groupIdx = associate != null ? associate.GroupIdx : -1;
                    var p = preferences
                        .Where(p2 => p2.Deflevel <= UserPreferenceProvider.SystemLevel || (p2.Deflevel == 4 && p2.OwnerId == groupIdx) || (p2.Deflevel == UserPreferenceProvider.UserLevel && p2.OwnerId == Id))
                        .OrderByDescending(p2 => p2.Deflevel)
                        .FirstOrDefault();

                    int result = 0;
                    if (p != null && int.TryParse(p.Prefvalue, out result))
                    {
                        return result;
                    }
                }
            }

            catch (Exception x)
            {
                Logger.Log(Logger.Level.Info, "Unable to lookup all day end time: " + x);
            }

            // This is the fallback in the same cases as the start time. 57600 equals 16 × 3600.
            // The code never checks that the end value is greater than the start value, either for
            // the defaults or for stored values.
            return 57600;
        }

        /// <summary>
        /// Compares the previous instance to the current instance and returns a value indicating whether the user data was changed or not.
        /// </summary>
        /// <returns>
        /// True when the user data was changed, false otherwise.
        /// </returns>
        public bool HasUserDataChanged()
        {
            if (syncUser == null)
            {
                return false;
            }

            // The snapshot comparison only works if GetObject returns a fresh array on each call.
            // If it returned a live view of the user, previous and current would always compare
            // equal.
            object[] currentSyncUserData = ((ITransferObject)syncUser).GetObject();

            bool flag = false;
            // When no earlier snapshot exists, the first call only records a baseline and reports
            // no change. A change made before that baseline is therefore not persisted by
            // SetMessageLastModified or SetRefreshToken.
            if (previousSyncUserData != null)
            {
                flag = !TransferObjectComparator.Equals(previousSyncUserData, currentSyncUserData);
            }

            // The baseline is replaced on every call, whether or not a change was found. Calling
            // this method twice in a row reports a given change only once, so callers must act on
            // the first true result.
            previousSyncUserData = currentSyncUserData;
            return flag;
        }

        /// <summary>
        /// Updates SuperOffice data.
        /// </summary>
        public void UpdateData()
        {
            // This writes the user row and then a log entry. It throws if syncUser is null.
            provider.Provider.Catalog.Syncusers.Update(syncUser);
            provider.Provider.Log.Update(syncUser, Id);
        }

        /// <summary>
        /// Verifies the user configuration.
        /// </summary>
        public void Verify()
        {
            foreach (var section in GetPreferenceSections())
            {
                // The first section that throws stops the check, and the remaining sections are
                // not verified.
                section.Verify();
            }
        }

        /// <summary>
        /// Gets the modification date of the specified message type.
        /// </summary>
        /// <param name="messageType">
        /// The type of which to get the messages' modification of.
        /// </param>
        /// <returns>
        /// The modification date.
        /// </returns>
        public DateTime GetMessageLastModified(Type messageType)
        {
            if (messageType == typeof(IAppointmentMessage))
            {
                return LorvoNo.Synchronizer.Configuration.DateTimeConverter.ToDateTime(syncUser.LsExtAppUpdateHi.GetValueOrDefault(), syncUser.LsExtAppUpdateLo.GetValueOrDefault());
            }

            else if (messageType == typeof(IContactMessage))
            {
                return LorvoNo.Synchronizer.Configuration.DateTimeConverter.ToDateTime(syncUser.LsExtContactsUpdateHi.GetValueOrDefault(), syncUser.LsExtContactsUpdateLo.GetValueOrDefault());
            }

            else if (messageType == typeof(ITaskMessage))
            {
                return LorvoNo.Synchronizer.Configuration.DateTimeConverter.ToDateTime(syncUser.LsExtTaskUpdateHi.GetValueOrDefault(), syncUser.LsExtTaskUpdateLo.GetValueOrDefault());
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Sets the last modified date on a user.
        /// /// </summary>
        /// <param name="messageType">
        /// The message type.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void SetMessageLastModified(Type messageType, DateTime value)
        {
            // The 64-bit tick count is split into two 32-bit halves so it fits the Hi/Lo integer
            // columns. The casts wrap rather than throw in an unchecked context, so a low half
            // above int.MaxValue is stored as a negative number; for example ticks
            // 0x0000_0001_8000_0000 give high 1 and low int.MinValue. GetMessageLastModified
            // rebuilds the value from the same pair through DateTimeConverter.ToDateTime.
            int high = (int)(value.Ticks >> 32);
            int low = (int)(value.Ticks & 0xFFFFFFFF);

            if (messageType == typeof(IAppointmentMessage))
            {
                syncUser.LsExtAppUpdateHi = high;
                syncUser.LsExtAppUpdateLo = low;
            }

            else if (messageType == typeof(IContactMessage))
            {
                syncUser.LsExtContactsUpdateHi = high;
                syncUser.LsExtContactsUpdateLo = low;
            }

            else if (messageType == typeof(ITaskMessage))
            {
                syncUser.LsExtTaskUpdateHi = high;
                syncUser.LsExtTaskUpdateLo = low;
            }

            // Persisting only on a real change avoids a database update and a log entry when the
            // new time equals the stored one. HasUserDataChanged also takes a new snapshot, so the
            // next comparison starts from this state. A message type that matches none of the
            // branches changes nothing and therefore writes nothing.
            if (HasUserDataChanged())
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this user configuration's Google credentials are based on a platform token or not.
        /// </summary>
        public bool IsGoogleTokenPlatformUser
        {
            get
            {
                // The "token:" prefix in UserstoreId marks a platform user; the rest of the value
                // is the refresh token. This getter throws if syncUser is null.
                return !string.IsNullOrWhiteSpace(syncUser.UserstoreId) && syncUser.UserstoreId.StartsWith("token:");
            }
        }

        /// <summary>
        /// Gets the refresh token.
        /// </summary>
        /// <returns>
        /// The refresh token.
        /// </returns>
        public string GetRefreshTokenForPlatformUser()
        {
            // The split is limited to two parts, so a token that itself contains ':' stays whole.
            // For example "token:a:b" yields "a:b". A value with no ':' yields null instead of
            // throwing.
            string[] token = (syncUser.UserstoreId ?? string.Empty).Split(new char[] { ':' }, 2);
            if (token.Length <= 1)
            {
                return null;
            }

            return token[1];
        }

        /// <summary>
        /// Gets the refresh token.
        /// </summary>
        /// <returns>
        /// The refresh token.
        /// </returns>
        public string GetRefreshToken()
        {
            if (IsGoogleTokenPlatformUser)
            {
                return GetRefreshTokenForPlatformUser();
            }

            // For users without the prefix, the entire UserstoreId is the refresh token.
            return syncUser.UserstoreId;
        }

        /// <summary>
        /// Sets the refresh token.
        /// </summary>
        /// <param name="token">
        /// The token.
        /// </param>
        public void SetRefreshToken(string token)
        {
            // This stores the token as given. A platform user loses the "token:" prefix unless the
            // caller adds it back.
            syncUser.UserstoreId = token;

            if (HasUserDataChanged())
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Gets the external message id for the specified message type and id.
        /// </summary>
        /// <param name="messageType">
        /// The message type.
        /// </param>
        /// <param name="messageId">
        /// The message id.
        /// </param>
        /// <returns>
        /// The external id, or null if the specified message id could not be found in the message id database.
        /// </returns>
        public IMessageId GetMessageState(Type messageType, int messageId, int messageId2)
        {
            if (messageType == typeof(IContactMessage))
            {
                // Contacts are looked up by two ids. The contact link table is checked first and
                // the selection table only when no contact row exists. A row with an empty
                // external id yields null rather than falling through to the other table.
                var contactEntity = provider.Provider.Catalog.Syncsocontact.SelectContact(Id, messageId, messageId2);
                if (contactEntity != null)
                {
                    string id = (contactEntity.ExternalId ?? String.Empty).Trim();
                    string instance = (contactEntity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        return new MessageId(id, instance);
                    }

                    return null;
                }
                else
                {
                    var selectionEntity = provider.Provider.Catalog.Syncselection.SelectContact(Id, messageId, messageId2);
                    if (selectionEntity != null)
                    {
                        string id = (selectionEntity.ExternalId ?? String.Empty).Trim();
                        string instance = (selectionEntity.ExternalInstanceId ?? String.Empty).Trim();
                        if (!String.IsNullOrEmpty(id))
                        {
                            return new MessageId(id, instance);
                        }

                        return null;
                    }
                    return null;
                }
            }

            // For non-contact types, messageId2 is ignored and the lookup uses the single-id
            // overload.
            return GetMessageState(messageType, messageId);
        }

        /// <summary>
        /// Gets the external message id for the specified message type and id.
        /// </summary>
        /// <param name="messageType">
        /// The message type.
        /// </param>
        /// <param name="messageId">
        /// The message id.
        /// </param>
        /// <returns>
        /// The external id, or null if the specified message id could not be found in the message id database.
        /// </returns>
        public IMessageId GetMessageState(Type messageType, int messageId)
        {
            if (messageType == typeof(IAppointmentMessage))
            {
                var entity = provider.Provider.Catalog.Syncsoapp.SelectAppointment(Id, messageId);
                if (entity != null)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        // A row with an id that cannot be parsed is logged and treated as having
                        // no link, so the caller sees null rather than an exception.
                        try
                        {
                            return new MessageId(id, instance);
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse appointment message state: " + entity.SyncsoappId + " error: " + x.ToString());
                        }
                    }

                    return null;
                }
            }

            else if (messageType == typeof(ITaskMessage))
            {
                var entity = provider.Provider.Catalog.Syncsotask.SelectAppointment(Id, messageId);

                if (entity != null)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            return new MessageId(id, instance);
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse task message state: " + entity.SyncsotaskId + " error: " + x.ToString());
                        }
                    }

                    return null;
                }
            }

            // Unsupported message types, such as contacts, always return null from this overload.
            return null;
        }

        /// <summary>
        /// Gets the external message id for the specified message type and id.
        /// </summary>
        /// <param name="messageType">
        /// The message type.
        /// </param>
        /// <param name="externalMessageId">
        /// The message external id.
        /// </param>
        /// <returns>
        /// The external id, or null if the specified message id could not be found in the message id database.
        /// </returns>
        public IMessageId GetMessageState(Type messageType, string externalMessageId)
        {
            if (messageType == typeof(IAppointmentMessage))
            {
                // The lookup is made by external id, scoped to this owner's Id, with 0 as the
                // second argument.
                var entity = provider.Provider.Catalog.Syncsoapp.SelectExternalOne(Id, 0, externalMessageId);
                if (entity != null)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            return new MessageId(id, instance);
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse appointment message state: " + entity.SyncsoappId + " error: " + x.ToString());
                        }
                    }

                    return null;
                }
            }

            else if (messageType == typeof(ITaskMessage))
            {
                var entity = provider.Provider.Catalog.Syncsotask.SelectExternalOne(Id, 0, externalMessageId);

                if (entity != null)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            return new MessageId(id, instance);
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse task message state: " + entity.SyncsotaskId + " error: " + x.ToString());
                        }
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the entry in the calendar connection table for the specified message type and id.
        /// </summary>
        /// <param name="messageType">
        /// The message type.
        /// </param>
        /// <param name="messageId">
        /// The message id.
        /// </param>
        /// <param name="externalId">
        /// The external id.
        /// </param>
        public void UpdateMessageState(Type messageType, int messageId, IMessageId externalId)
        {
            if (messageType == typeof(IAppointmentMessage))
            {
                var entity = provider.Provider.Catalog.Syncsoapp.SelectAppointment(Id, messageId);
                if (entity != null)
                {
                    // Only an existing link row is updated; when none exists, nothing is created.
                    // externalId must not be null.
                    entity.ExternalId = externalId.ExtendedKey.ToString();
                    entity.ExternalInstanceId = externalId.InstanceKey.ToString();
                    provider.Provider.Catalog.Syncsoapp.Update(entity);
                    provider.Provider.Log.Update(entity, Id);
                }
            }

            else if (messageType == typeof(ITaskMessage))
            {
                var entity = provider.Provider.Catalog.Syncsotask.SelectAppointment(Id, messageId);

                if (entity != null)
                {
                    entity.ExternalId = externalId.ExtendedKey.ToString();
                    entity.ExternalInstanceId = externalId.InstanceKey.ToString();
                    provider.Provider.Catalog.Syncsotask.Update(entity);
                    provider.Provider.Log.Update(entity, Id);
                }
            }
        }

        /// <summary>
        /// Updates the recurring message state for the specified active sync message id.
        /// </summary>
        /// <param name="externalId">
        /// The visitor external id or the child id.
        /// </param>
        /// <param name="newChildId">
        /// The new child id.
        /// </param>
        /// <param name="originalDateTimes">
        /// The original date times.
        /// </param>
        public void UpdateRecurringMessageStateLotus(IMessageId externalId, string newChildId, params DateTime[] originalDateTimes)
        {
            var newChildIdAsBytes = HexStringConverter.ToByteArray(newChildId);
            // This selects all appointment rows of the recurring series by its external key. Each
            // row's instance id is a hex string whose first 8 bytes are the original start ticks.
            // Only the rows listed in originalDateTimes are changed.
            var appointmentRows = provider.Provider.Catalog.Syncsoapp.SelectRecurringExternal(Id, externalId.ExtendedKey.ToString());

            var entities1 = new List<Syncsoapp>();

            foreach (var entity in appointmentRows)
            {
                if (!String.IsNullOrEmpty(entity.ExternalInstanceId))
                {
#pragma warning disable 618
                    BinaryReader reader = new BinaryReader(new MemoryStream(HexStringConverter.ToByteArray(entity.ExternalInstanceId)));
                    // This reads only the leading 8 bytes. An instance id shorter than 8 bytes
                    // makes ReadInt64 throw, and nothing here catches that.
                    var originalDateTime = new DateTime(reader.ReadInt64());

                    // Check if the original date time matches one of the original date times, it is possible that some exceptions or updated events were not updated by the add-in.
                    if (Array.FindIndex(originalDateTimes, x => x.Date == originalDateTime.Date) >= 0)
                    {
                        Logger.Log(Logger.Level.Debug, "Updating syncsoapp " + originalDateTime + " from id: " + entity.ExternalInstanceId + " to child: " + newChildId);
                        MemoryStream stream = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(stream);
                        // The new instance id is laid out as 8 bytes of the original ticks
                        // followed by the new child id bytes. This keeps the leading ticks
                        // readable by the parsing step above on later calls.
                        writer.Write(originalDateTime.Ticks);
                        writer.Write(newChildIdAsBytes);
                        writer.Flush();
                        entity.ExternalInstanceId = HexStringConverter.ToString(stream.ToArray());
                        entities1.Add(entity);
                    }
#pragma warning restore 618
                }
            }

            // Updates are collected first and written after the loop, so the selected sequence is
            // never modified while it is being enumerated.
            foreach (var entity in entities1)
            {
                provider.Provider.Catalog.Syncsoapp.Update(entity);
                provider.Provider.Log.Update(entity, Id);
            }

            var taskRows = provider.Provider.Catalog.Syncsotask.SelectRecurringExternal(Id, externalId.ExtendedKey.ToString());

            var entities2 = new List<Syncsotask>();

            foreach (var entity in taskRows)
            {
                if (!String.IsNullOrEmpty(entity.ExternalInstanceId))
                {
#pragma warning disable 618
                    // The task rows use the same instance-id layout and rewrite as the appointment
                    // rows above.
                    BinaryReader reader = new BinaryReader(new MemoryStream(HexStringConverter.ToByteArray(entity.ExternalInstanceId)));
                    var originalDateTime = new DateTime(reader.ReadInt64());

                    // Check if the original date time matches one of the original date times, it is possible that some exceptions or updated events were not updated by the add-in.
                    if (Array.FindIndex(originalDateTimes, x => x.Date == originalDateTime.Date) >= 0)
                    {
                        Logger.Log(Logger.Level.Debug, "Updating syncsotask " + originalDateTime + " from id: " + entity.ExternalInstanceId + " to child: " + newChildId);

                        MemoryStream stream = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(stream);
                        writer.Write(originalDateTime.Ticks);
                        writer.Write(newChildIdAsBytes);
                        writer.Flush();
                        entity.ExternalInstanceId = HexStringConverter.ToString(stream.ToArray());
                        entities2.Add(entity);
                    }
#pragma warning restore 618
                }
            }

            foreach (var entity in entities2)
            {
                provider.Provider.Catalog.Syncsotask.Update(entity);
                provider.Provider.Log.Update(entity, Id);
            }
        }

        /// <summary>
        /// Retrieves all the message id's contained in the message state database for the given message type.
        /// </summary>
        /// <param name="messageType">The type of message id's to retrieve.</param>
        /// <returns>
        /// All message id's for the given type.
        /// </returns>
        public IDictionary<IMessageId, bool> GetMessageStates(Type messageType)
        {
            // MessageIdComparer decides key equality, so rows with equal ids collapse into a
            // single entry. Every value is true; the dictionary is used as a set.
            var dictionary = new Dictionary<IMessageId, bool>(new MessageIdComparer());

            if (messageType == typeof(IAppointmentMessage))
            {
                var entities = provider.Provider.Catalog.Syncsoapp.SelectAssociate(Id);

                foreach (var entity in entities)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            MessageId messageId = new MessageId(id, instance);
                            dictionary[messageId] = true;
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse appointment message state: " + entity.SyncsoappId + " error: " + x.ToString());
                        }
                    }
                }
            }
            else if (messageType == typeof(IContactMessage))
            {
                var entities1 = provider.Provider.Catalog.Syncsocontact.SelectAssociate(Id);

                foreach (var entity in entities1)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            MessageId messageId = new MessageId(id, instance);
                            dictionary[messageId] = true;
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse contact message state: " + entity.SyncsocontactId + " error: " + x.ToString());
                        }
                    }
                }

                // Selection links are merged into the same set as contact links, so the result
                // covers both tables.
                var entities2 = provider.Provider.Catalog.Syncselection.SelectAssociate(Id);

                foreach (var entity in entities2)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            MessageId messageId = new MessageId(id, instance);
                            dictionary[messageId] = true;
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse selection message state: " + entity.SyncselectionId + " error: " + x.ToString());
                        }
                    }
                }
            }

            else if (messageType == typeof(ITaskMessage))
            {
                var entities = provider.Provider.Catalog.Syncsotask.SelectAssociate(Id);
                foreach (var entity in entities)
                {
                    string id = (entity.ExternalId ?? String.Empty).Trim();
                    string instance = (entity.ExternalInstanceId ?? String.Empty).Trim();
                    if (!String.IsNullOrEmpty(id))
                    {
                        try
                        {
                            MessageId messageId = new MessageId(id, instance);
                            dictionary[messageId] = true;
                        }

                        catch (Exception x)
                        {
                            Logger.Log(Logger.Level.Info, "Unable to parse task message state: " + entity.SyncsotaskId + " error: " + x.ToString());
                        }
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Initializes the sync user with the given value.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        private void InitializeSyncUser(Syncusers user)
        {
            syncUser = user;

            if (user == null)
            {
                previousSyncUserData = null;
                return;
            }

            else
            {
                // Taking the snapshot at assignment makes a value loaded from the store count as
                // unchanged. Only edits made after this point are reported by HasUserDataChanged.
                previousSyncUserData = ((ITransferObject)user).GetObject();
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="source">
        /// The source value.
        /// </param>
        /// <param name="destinationType">
        /// The destination type.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        object IDataValueConverter.ConvertTo(Type sourceType, object source, Type destinationType)
        {
            if (destinationType == typeof(UserConfig))
            {
                return this;
            }

            // Any target type other than UserConfig converts the configuration's Id rather than
            // the object itself. The source argument is ignored.
            return DataValueDefaultConverter.Instance.ConvertTo(sourceType, Id, destinationType);
        }
    }
}
