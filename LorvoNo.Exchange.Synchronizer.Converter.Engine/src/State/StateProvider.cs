/*
 * Builds a DefinitionCatalog snapshot of synchronizer state from the database. The snapshot holds
 * the sync users, each with their stored appointment, task, contact and selection records and
 * their settings, plus the system-wide settings. Import filters users by associate and server,
 * then projects each row into definition objects and turns null database values into defaults.
 * Timestamps stored as two 32-bit halves are joined by FromFileTime, and DoBy values stored as
 * second counts are offset from the Unix epoch.
 */
using System;
using System.Linq;
using CalbeNia.DAL.Interface;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.State
{
	public class StateProvider
	{
		/// <summary>
		/// An associateId of 0 means every sync user. Any other value selects only that associate's
		/// row and is recorded as PersonalAssociateId. A null serverId stores -1 and turns off the
		/// rank filter.
		/// </summary>
		public DefinitionCatalog Import(DataProvider provider, int associateId, int? serverId)
		{
			DefinitionCatalog dc = new DefinitionCatalog();

			if (associateId != 0)
				dc.PersonalAssociateId = associateId;

			if (serverId.HasValue)
				dc.ServerId = serverId.Value;
			else
				dc.ServerId = -1;

			// When one associate is asked for, the selected row is wrapped in a one-item list. A
			// missing row is filtered out before its fields are read.
			var users = (associateId == 0 ?
				provider.Catalog.Syncusers.SelectAll().ToList() :
				new[] { provider.Catalog.Syncusers.SelectAssociate(associateId) }.Where(u => u != null).ToList()).
				Where(user => 
					{
						// With a server id, only users whose Rank equals it are kept. A null Rank
						// counts as 0, so a serverId of 0 also matches users with no rank.
						if (serverId.HasValue)
							return user.Rank.GetValueOrDefault() == serverId.Value;

						return true;
					}).
				Select(user => new UserDefinition
				{
					Id = user.SyncusersId,
					AssociateId = user.AssociateId.GetValueOrDefault(),
					UserStoreId = user.UserstoreId,
					UserStoreName = user.UserstoreName,
					EmailAddress = user.Emailaddress,
					Rank = user.Rank.GetValueOrDefault(),
					AppointmentState = new SyncState
					{
						Inserted = user.LsSoAppInsert.GetValueOrDefault(),
						Updated = user.LsSoAppUpdate.GetValueOrDefault(),
						Moved = user.LsSoAppMoved.GetValueOrDefault(),
						Deleted = user.LsSoAppDelete.GetValueOrDefault()
					},
					TaskState = new SyncState
					{
						Inserted = user.LsSoTaskInsert.GetValueOrDefault(),
						Updated = user.LsSoTaskUpdate.GetValueOrDefault(),
						Moved = user.LsSoTaskMoved.GetValueOrDefault(),
						Deleted = user.LsSoTaskDelete.GetValueOrDefault()
					},
					ExternalAppointmentState = FromFileTime(user.LsExtAppUpdateHi, user.LsExtAppUpdateLo),
					ExternalTaskState = FromFileTime(user.LsExtTaskUpdateHi, user.LsExtTaskUpdateLo),
					ExternalContactState = FromFileTime(user.LsExtContactsUpdateHi, user.LsExtContactsUpdateLo),
					ContactState = user.LsSoContacts.GetValueOrDefault(),
					PersonState = user.LsSoPerson.GetValueOrDefault(),
					SelectionContacts = user.LsSoSelContacts.GetValueOrDefault(),
					SelectionPerson = user.LsSoSelPerson.GetValueOrDefault(),

					SyncCalendar = user.OptCalendar.GetValueOrDefault() != 0,
					SyncContact = user.OptContact.GetValueOrDefault() != 0,
					SyncTask = user.OptTask.GetValueOrDefault() != 0,

					Appointments = (from a in provider.Catalog.Syncsoapp.
								   SelectAssociate(user.AssociateId.GetValueOrDefault()).ToList()
								    select new AppointmentDefinition
									    {
											// DoBy and OriginalDoBy are second counts added to the
											// Unix epoch, so a null becomes the epoch itself and
											// 86400 becomes one day after it. LastModifiedDate
											// joins its two halves through FromFileTime.
											Id = a.SyncsoappId,
											AppointmentId = a.AppointmentId.GetValueOrDefault(),
											SoAssociateId = a.SoAssociateId.GetValueOrDefault(),
											ContactId = a.ContactId.GetValueOrDefault(),
											PersonId = a.PersonId.GetValueOrDefault(),
											DoBy = new DateTime(1970, 1, 1).AddSeconds(a.DoBy.GetValueOrDefault()),
											ExternalHash = a.ExternalHash,
											ExternalId = a.ExternalId,
											ExternalInstanceId = a.ExternalInstanceId,
											InternalHash = a.InternalHash,
											LastModifiedDate = FromFileTime(a.LastModificationTimeHi, a.LastModificationTimeLo),
											OriginalDoBy = new DateTime(1970, 1, 1).AddSeconds(a.OriginalDoBy.GetValueOrDefault()),
											Recurring = a.Recurring.GetValueOrDefault(),
											Type = a.Type.GetValueOrDefault(),
											UpdatedDate = a.Updateddate.GetValueOrDefault()
										}).ToList(),
					Tasks = (from t in provider.Catalog.Syncsotask.SelectAssociate(user.AssociateId.GetValueOrDefault())
							.ToList()
							select new TaskDefinition
								{
									// Task rows are read for each user by associate id, in the
									// same way as appointments. A user with no AssociateId queries
									// associate 0.
									Id = t.SyncsotaskId,
									AppointmentId = t.AppointmentId.GetValueOrDefault(),
									ContactId = t.ContactId.GetValueOrDefault(),
									DoBy = new DateTime(1970, 1, 1).AddSeconds(t.DoBy.GetValueOrDefault()),
									ExternalHash = t.ExternalHash,
									ExternalId = t.ExternalId,
									ExternalInstanceId = t.ExternalInstanceId,
									InternalHash = t.InternalHash,
									LastModifiedDate = FromFileTime(t.LastModificationTimeHi, t.LastModificationTimeLo),
									PersonId = t.PersonId.GetValueOrDefault(),
									Recurring = t.Recurring.GetValueOrDefault(),
									SoAssociateId = t.SoAssociateId.GetValueOrDefault(),
									UpdatedDate = t.Updateddate.GetValueOrDefault()
								}).ToList(),
					Contacts = (from c in provider.Catalog.Syncsocontact.SelectAssociate(user.AssociateId.
							GetValueOrDefault()).ToList()
								select new ContactDefinition
								{
									Id = c.SyncsocontactId,
									ContactId = c.ContactId.GetValueOrDefault(),
									ContactUpdatedCount = c.ContactUpdatedCount.GetValueOrDefault(),
									ExternalHash = c.ExternalHash,
									ExternalId = c.ExternalId,
									ExternalInstanceId = c.ExternalInstanceId,
									InternalHash = c.InternalHash,
									LastModificationTime = FromFileTime(c.LastModificationTimeHi,
									c.LastModificationTimeLo),
									PersonId = c.PersonId.GetValueOrDefault(),
									PersonUpdatedCount = c.PersonUpdatedCount.GetValueOrDefault()
								}).ToList(),
					Selections = (from s in provider.Catalog.Syncselection.SelectAssociate(user.AssociateId.
							GetValueOrDefault()).ToList()
								select new SelectionDefinition
								{ 
									Id = s.SyncselectionId,
									ContactId = s.ContactId.GetValueOrDefault(),
									ExternalHash = s.ExternalHash,
									ExternalId = s.ExternalId,
									ExternalInstance = s.ExternalInstanceId,
									InternalHash = s.InternalHash,
									PersonId = s.PersonId.GetValueOrDefault(),
									SelectionId = s.SelectionId.GetValueOrDefault(),
									SelectionMemberId = s.SelectionmemberId.GetValueOrDefault()
								}).ToList(),
					Settings = (from s in provider.Catalog.Userpreference.SelectPreferenceSectionPattern(5, user.AssociateId.GetValueOrDefault(), "SO.Synchronizer%").ToList()
								select new UserSettingDefinition
								{
									// User settings are read with the user's associate id. The
									// system-wide read below passes associate 0 and a different
									// first argument.
									Key = s.Prefkey,
									Section = s.Prefsection,
									Value = s.Prefvalue
								}).ToList()
				});

			// The Where and Select above are deferred. The user rows are therefore filtered, and
			// each per-user child query runs, only here, while the list is built.
			dc.Users = users.ToList();

			dc.SystemWideSettings = (from s in provider.Catalog.Userpreference.SelectPreferenceSectionPattern(2, 0, "SO.Synchronizer%").ToList()
									 select new UserSettingDefinition
									 {
										 Key = s.Prefkey,
										 Section = s.Prefsection,
										 Value = s.Prefvalue
									 }).ToList();

			return dc;
		}

		/// <summary>
		/// Rebuilds a 64-bit file time from its high and low 32-bit halves. Missing halves count as
		/// 0, which yields the file-time epoch in UTC.
		/// </summary>
		private DateTime FromFileTime(int? hi, int? lo)
		{
			// Both halves go through uint so that a negative low half is read as its unsigned bits
			// and is not sign-extended over the high half. For example, hi 1 and lo -1 give
			// 0x1FFFFFFFF, whereas a sign-extended -1 would set all 64 bits.
			uint h = (uint)hi.GetValueOrDefault();
            uint l = (uint)lo.GetValueOrDefault();

			return DateTime.FromFileTimeUtc(((long)h << 32) | l);
		}
	}
}
