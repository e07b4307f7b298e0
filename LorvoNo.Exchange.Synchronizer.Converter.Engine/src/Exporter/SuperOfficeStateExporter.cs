/*
 * Writes a definition catalog back into the synchronizer's state tables through a DataProvider.
 * ExportDefinition first clears the scope it is about to rewrite with DeleteAll. It then inserts
 * one Syncusers row per exported user, followed by that user's appointment, task, selection,
 * contact and preference rows. The catalog's PersonalAssociateId sets the scope: zero means all
 * users plus system-wide preferences, and any other value means only that associate's state. A
 * ServerId of zero or more narrows deletion to associates whose Syncusers rows have a Rank equal
 * to it. Timestamps are stored either as seconds since 1970 or as the high and low 32-bit halves
 * of a Windows file time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;

using SynctaskConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncsotask;
using SyncselectionConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncselection;
using SyncsocontactConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncsocontact;
using SyncsoappConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncsoapp;
using SyncusersConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncusers;
using UserpreferenceConnector = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Userpreference;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Exchange.Synchronizer.Conv;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Exporter
{
	public partial class SuperOfficeStateExporter
	{
		/// <summary>
		/// A negative serverId turns off the server filter, and includeSystemWideSettings picks
		/// between clearing every associate and clearing only associateId; preferences are gathered
		/// first and the state tables are cleared afterwards.
		/// </summary>
		public void DeleteAll( DataProvider provider, bool includeSystemWideSettings, int associateId, int serverId )
		{
            // User preferences

		    ConversionLogger.Log("Delete: Removing all user preferences");

				// Matching preferences are all collected before any is deleted, so the lookups
				// below never see a partly cleared table.
				List<UserpreferenceConnector> allPrefs = new List<UserpreferenceConnector>();

				if(includeSystemWideSettings)
				{
					// Level 2 with owner 0 is the key ImportSetting uses for system-wide settings,
					// so only a full export removes them.
					allPrefs.AddRange(
						provider.Catalog.Userpreference.SelectPreferenceSectionPattern(
							2, 0, "SO.Synchronizer%").ToList());
				}
				// Holds the AssociateId values of the Syncusers rows that pass the server filter.
				HashSet<int> serverAssociateIds = new HashSet<int>();
        // The Syncusers rows are read into a list before any deletion happens, and
        // serverAssociateIds is later used by the delete filters.
        foreach(SyncusersConnector syncUser in provider.Catalog.Syncusers.SelectAll().ToList())
				{
					// Rank holds the server id the row belongs to; rows from other servers add
					// neither their associate nor their preferences.
					if((serverId>=0) && (syncUser.Rank!=serverId))
					{
						continue;
					}
            // Every Syncusers row that passes the filter must have an AssociateId, because reading
            // Value on a null one throws.
            serverAssociateIds.Add(syncUser.AssociateId.Value);
            // Level 5 preferences are per user, keyed by the row's AssociateId; a personal export
            // clears only its associate's, as it does with the rows below.
            if(includeSystemWideSettings || syncUser.AssociateId == associateId)
                allPrefs.AddRange(provider.Catalog.Userpreference.SelectPreferenceSectionPattern(5, syncUser.AssociateId.GetValueOrDefault(), "SO.Synchronizer%"));
				}

		    // The count covers both system-level and per-user preferences gathered above.
		    ConversionLogger.Log("Delete: " + allPrefs.Count + " synchronizer preferences.");
				foreach(UserpreferenceConnector p in allPrefs)
				{
			  	provider.Catalog.Userpreference.Delete(p.UserpreferenceId);
				}

		    // Four cases follow, depending on whether the export is full or personal and whether a
		    // server filter is given.
		    ConversionLogger.Log("Delete: Removing old synchronization state.");
				if(includeSystemWideSettings)
				{
            // With a server filter, an associate is cleared only if one of their Syncusers rows
            // has Rank equal to serverId. Their Syncusers rows for other servers are kept, because
            // the last filter also requires Rank == serverId.
            if(serverId >= 0)
            {
                Delete<SyncselectionConnector>(provider.Catalog.Syncselection, value => serverAssociateIds.Contains(value.AssociateId.Value));
                Delete<SyncsocontactConnector>(provider.Catalog.Syncsocontact, value => serverAssociateIds.Contains(value.AssociateId.Value));
                Delete<SynctaskConnector>     (provider.Catalog.Syncsotask,     value => serverAssociateIds.Contains(value.AssociateId.Value));
                Delete<SyncsoappConnector>    (provider.Catalog.Syncsoapp,      value => serverAssociateIds.Contains(value.AssociateId.Value));
                Delete<SyncusersConnector>    (provider.Catalog.Syncusers,      value => value.Rank == serverId && serverAssociateIds.Contains(value.AssociateId.Value));
            }
            else
            {
                // Without a server filter, a full export passes no predicate at all, instead of a
                // filter on associate.
                Delete<SyncselectionConnector>(provider.Catalog.Syncselection, null);
                Delete<SyncsocontactConnector>(provider.Catalog.Syncsocontact, null);
                Delete<SynctaskConnector>     (provider.Catalog.Syncsotask, null);
                Delete<SyncsoappConnector>    (provider.Catalog.Syncsoapp, null);
                Delete<SyncusersConnector>    (provider.Catalog.Syncusers, null);
            }
        }
        else if(serverId>=0)
        {
            // Example: with serverId 3 and associateId 7, if no Syncusers row for associate 7 has
            // Rank 3, serverAssociateIds lacks 7 and none of these rows match, so nothing is
            // deleted here.
            Delete<SyncselectionConnector>(provider.Catalog.Syncselection, value => value.AssociateId == associateId && serverAssociateIds.Contains(value.AssociateId.Value));
            Delete<SyncsocontactConnector>(provider.Catalog.Syncsocontact, value => value.AssociateId == associateId && serverAssociateIds.Contains(value.AssociateId.Value));
            Delete<SynctaskConnector>     (provider.Catalog.Syncsotask    , value => value.AssociateId == associateId && serverAssociateIds.Contains(value.AssociateId.Value));
            Delete<SyncsoappConnector>    (provider.Catalog.Syncsoapp     , value => value.AssociateId == associateId && serverAssociateIds.Contains(value.AssociateId.Value));
            Delete<SyncusersConnector>    (provider.Catalog.Syncusers     , value => value.AssociateId == associateId && value.Rank == serverId && serverAssociateIds.Contains(value.AssociateId.Value));
        }
				else
				{
            // A personal export without a server filter clears every row of associateId, whatever
            // its Rank.
            Delete<SyncselectionConnector>(provider.Catalog.Syncselection, value => value.AssociateId == associateId);
            Delete<SyncsocontactConnector>(provider.Catalog.Syncsocontact, value => value.AssociateId == associateId);
            Delete<SynctaskConnector>     (provider.Catalog.Syncsotask,     value => value.AssociateId == associateId);
            Delete<SyncsoappConnector>    (provider.Catalog.Syncsoapp,      value => value.AssociateId == associateId);
            Delete<SyncusersConnector>    (provider.Catalog.Syncusers,      value => value.AssociateId == associateId);
				}
				ConversionLogger.Log("Delete: Completed.");
		
		}

    /// <summary>
    /// onlyConverted skips users, appointments, tasks, selections and contacts that have no
    /// converted external or store id; settings are never filtered this way.
    /// </summary>
    public void ExportDefinition(DefinitionCatalog catalog, DataProvider provider, bool onlyConverted)
    {
      // A PersonalAssociateId of 0 means a full export, so system-wide settings are cleared and
      // rewritten too.
      DeleteAll(provider, catalog.PersonalAssociateId==0, catalog.PersonalAssociateId, catalog.ServerId);
      ConversionLogger.Log("");
			ConversionLogger.Log("Exporting definition catalog");

    			ConversionLogger.Log("Exporting users");
			    foreach(UserDefinition user in catalog.Users)
			    {
				    if(!onlyConverted || !string.IsNullOrEmpty(user.ConvertedUserStoreId))
				    {
					    ImportUser(provider, user, onlyConverted);
				    }
			    }

			// System settings are written only on a full export, which matches DeleteAll clearing
			// level 2 preferences only in that case.
			if(catalog.PersonalAssociateId==0)
			{
				ConversionLogger.Log("");
				ConversionLogger.Log("Exporting system settings");
				foreach(UserSettingDefinition systemSetting in catalog.SystemWideSettings)
				{
					// Passing a null user makes ImportSetting store the setting as level 2 with
					// owner 0.
					ImportSetting(provider, null, systemSetting);
				}
			}
    }

		/// <summary>
		/// Inserts the user's Syncusers row, then that user's child rows, each stamped with the
		/// same AssociateId.
		/// </summary>
		protected void ImportUser(DataProvider provider, UserDefinition user, bool onlyConverted)
		{
			ConversionLogger.Log("");
			ConversionLogger.Log("ImportUser: "+user.AssociateId+": "+(user.ConvertedUserStoreName ?? user.UserStoreName));
			// Converted values override the originals through ??; for example, a null
			// ConvertedEmailAddress keeps EmailAddress. Each external state time is split into two
			// ints, and the three sync flags are stored as 1 or 0.
			SyncusersConnector syncUser = new SyncusersConnector()
			{
				AssociateId = user.AssociateId,
				Emailaddress = user.ConvertedEmailAddress ?? user.EmailAddress,
				LsExtAppUpdateHi = this.GetDateHi(user.ExternalAppointmentState),
				LsExtAppUpdateLo = this.GetDateLo(user.ExternalAppointmentState),
				LsExtContactsUpdateHi = this.GetDateHi(user.ExternalContactState),
				LsExtContactsUpdateLo = this.GetDateLo(user.ExternalContactState),
				LsExtTaskUpdateHi = this.GetDateHi(user.ExternalTaskState),
				LsExtTaskUpdateLo = this.GetDateLo(user.ExternalTaskState),
				LsSoAppDelete = user.AppointmentState.Deleted,
				LsSoAppInsert = user.AppointmentState.Inserted,
				LsSoAppMoved = user.AppointmentState.Moved,
				LsSoAppUpdate = user.AppointmentState.Updated,
				LsSoContacts = user.ContactState,
				LsSoPerson = user.PersonState,
				LsSoSelContacts = user.SelectionContacts,
				LsSoSelPerson = user.SelectionPerson,
				LsSoTaskDelete = user.TaskState.Deleted,
				LsSoTaskInsert = user.TaskState.Inserted,
				LsSoTaskMoved = user.TaskState.Moved,
				LsSoTaskUpdate = user.TaskState.Updated,
				OptCalendar = user.SyncCalendar ? 1 : 0,
				OptContact = user.SyncContact ? 1 : 0,
				OptTask = user.SyncTask ? 1 : 0,
				Rank = user.Rank,
				UserstoreId = user.ConvertedUserStoreId ??  user.UserStoreId,
				UserstoreName = user.ConvertedUserStoreName ?? user.UserStoreName
			};

			provider.Catalog.Syncusers.Insert(syncUser);

			foreach(AppointmentDefinition app in user.Appointments)
			{
				if(!onlyConverted || !string.IsNullOrEmpty(app.ConvertedExternalId))
				{
					this.ImportAppointment(provider, user, app);
				}
			}

			foreach(TaskDefinition task in user.Tasks)
			{
				if(!onlyConverted || !string.IsNullOrEmpty(task.ConvertedExternalId))
				{
					this.ImportTask(provider, user, task);
				}
			}

			foreach(SelectionDefinition selection in user.Selections)
			{
				if(!onlyConverted || !string.IsNullOrEmpty(selection.ConvertedExternalId))
				{
					this.ImportSelection(provider, user, selection);
				}
			}

			foreach(ContactDefinition contact in user.Contacts)
			{
				if(!onlyConverted || !string.IsNullOrEmpty(contact.ConvertedExternalId))
				{
					this.ImportContact(provider, user, contact);
				}
			}

			// Settings are imported for every user, even when onlyConverted is set.
			foreach(UserSettingDefinition setting in user.Settings)
			{
				this.ImportSetting(provider, user, setting);
			}
		}

		/// <summary>
		/// The level and owner written here are the same pair that DeleteAll looks up: 5 with the
		/// user's AssociateId, or 2 with 0 when user is null.
		/// </summary>
		protected UserpreferenceConnector ImportSetting(DataProvider provider, UserDefinition user, UserSettingDefinition setting)
		{
		    ConversionLogger.Log("Importing setting: "+setting.Section+"."+setting.Key+" = "+setting.Value);
			// Registered takes the current local time in seconds since 1970 through GetUnixTime,
			// and the update counters start at zero.
			UserpreferenceConnector result = new UserpreferenceConnector()
			{
				Deflevel = (short)(user != null ? 5 : 2),
				Maxlevel = 0,
				OwnerId = (user != null ? user.AssociateId : 0),
				Prefkey = setting.Key ,
				Prefsection = setting.Section,
				Prefvalue = setting.Value,
				Registered = this.GetUnixTime(DateTime.Now),
				RegisteredAssociateId = (user != null ? user.AssociateId : 0),
				Updated = 0,
				UpdatedAssociateId = 0,
				UpdatedCount = 0
			};

			provider.Catalog.Userpreference.Insert(result);
			return result;
		}

		/// <summary>
		/// The task row is keyed by the exporting user's AssociateId, not by the task's
		/// SoAssociateId, which is stored separately.
		/// </summary>
		protected SynctaskConnector ImportTask(DataProvider provider, UserDefinition user, TaskDefinition task)
		{
		    ConversionLogger.Log("Importing task state: "+task.AppointmentId);
			SynctaskConnector result = new SynctaskConnector()
			{
				AppointmentId = task.AppointmentId,
				AssociateId = user.AssociateId,
				ContactId = task.ContactId,
				DoBy = this.GetUnixTime(task.DoBy),
				ExternalHash = task.ExternalHash,
				ExternalId = task.ConvertedExternalId ?? task.ExternalId,
				ExternalInstanceId = task.ExternalInstanceId,
				InternalHash = task.InternalHash,
				LastModificationTimeHi = this.GetDateHi(task.LastModifiedDate),
				LastModificationTimeLo = this.GetDateLo(task.LastModifiedDate),
				PersonId = task.PersonId,
				Recurring = task.Recurring,
				SoAssociateId = task.SoAssociateId,
				Updateddate = task.UpdatedDate
			};

			provider.Catalog.Syncsotask.Insert(result);
			return result;
		}

		/// <summary>
		/// ExternalInstanceId comes from the definition's ExternalInstance property; a converted
		/// external id replaces the original when it is present.
		/// </summary>
		protected SyncselectionConnector ImportSelection(DataProvider provider, UserDefinition user, SelectionDefinition selection)
		{
		    ConversionLogger.Log("Importing selection state: "+selection.SelectionId+","+selection.ContactId+","+selection.PersonId);
			SyncselectionConnector result = new SyncselectionConnector()
			{
				AssociateId = user.AssociateId,
				ContactId = selection.ContactId,
				ExternalHash = selection.ExternalHash,
				ExternalId = selection.ConvertedExternalId ?? selection.ExternalId,
				ExternalInstanceId = selection.ExternalInstance,
				InternalHash = selection.InternalHash,
				PersonId = selection.PersonId,
				SelectionId = selection.SelectionId,
				SelectionmemberId = selection.SelectionMemberId
			};

			provider.Catalog.Syncselection.Insert(result);
			return result;
		}

		/// <summary>
		/// Contact and person update counts are copied unchanged, and LastModificationTime is split
		/// into high and low file-time halves.
		/// </summary>
		protected SyncsocontactConnector ImportContact(DataProvider provider, UserDefinition user, ContactDefinition contact)
		{
		    ConversionLogger.Log("Importing contact state: "+contact.ContactId+","+contact.PersonId);
			SyncsocontactConnector result = new SyncsocontactConnector()
			{
				AssociateId = user.AssociateId,
				ContactId = contact.ContactId,
				ContactUpdatedCount = contact.ContactUpdatedCount,
				ExternalHash = contact.ExternalHash,
				ExternalId = contact.ConvertedExternalId ?? contact.ExternalId,
				ExternalInstanceId = contact.ExternalInstanceId,
				InternalHash = contact.InternalHash,
				LastModificationTimeHi = this.GetDateHi(contact.LastModificationTime),
				LastModificationTimeLo = this.GetDateLo(contact.LastModificationTime),
				PersonId = contact.PersonId,
				PersonUpdatedCount = contact.PersonUpdatedCount
			};

			provider.Catalog.Syncsocontact.Insert(result);
			return result;
		}

		/// <summary>
		/// DoBy and OriginalDoBy are stored as seconds since 1970, and LastModifiedDate is stored
		/// as high and low file-time halves.
		/// </summary>
		protected SyncsoappConnector ImportAppointment(DataProvider provider, UserDefinition user, AppointmentDefinition app)
		{
		    ConversionLogger.Log("Importing appointment state: "+app.AppointmentId);
			SyncsoappConnector result = new SyncsoappConnector()
			{
				AppointmentId = app.AppointmentId,
				AssociateId = user.AssociateId,
				ContactId = app.ContactId,
				DoBy = this.GetUnixTime(app.DoBy),
				ExternalHash = app.ExternalHash,
				ExternalId = app.ConvertedExternalId ?? app.ExternalId,
				ExternalInstanceId = app.ExternalInstanceId,
				InternalHash = app.InternalHash,
				LastModificationTimeHi = this.GetDateHi(app.LastModifiedDate),
				LastModificationTimeLo = this.GetDateLo(app.LastModifiedDate),
				OriginalDoBy = this.GetUnixTime(app.OriginalDoBy),
				PersonId = app.PersonId,
				Recurring = app.Recurring,
				SoAssociateId = app.SoAssociateId,
				Type = app.Type,
				Updateddate = app.UpdatedDate
			};

			provider.Catalog.Syncsoapp.Insert(result);
			return result;
		}

		/// <summary>
		/// Subtracts midnight of 1970-01-01 without any time zone conversion. For example,
		/// 1970-01-02 00:00 gives 86400, and dates before 1970 give negative values.
		/// </summary>
		protected int GetUnixTime(DateTime date)
		{
		    DateTime t1970 = new DateTime(1970, 1, 1);
		    TimeSpan sec = date-t1970;
		    // The fractional part is dropped; only dates within about 68 years of 1970 fit in an
		    // int.
		    return (int)sec.TotalSeconds;
		}

		protected int GetDateHi(DateTime date)
		{
		    // ToFileTimeUtc counts 100-nanosecond ticks since 1601 and throws for earlier dates,
		    // such as a default DateTime.
		    long t = date.ToFileTimeUtc();
		    // The arithmetic shift keeps the upper 32 bits. For example, t = 0x0000000180000000
		    // gives 1.
		    return (int)(t>>32);
		}

		protected int GetDateLo(DateTime date)
		{
		    long t = date.ToFileTimeUtc();
		    // The cast keeps the lower 32 bits as a signed int. For the same t, the low half
		    // 0x80000000 becomes -2147483648, so the value must be read as unsigned when it is
		    // joined back with the high half.
		    return (int)(t&0xFFFFFFFFL);
		}
	
	
	}
}
