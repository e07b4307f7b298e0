/*
 * Reads the travel transaction log and turns its entries into changed appointments, tasks,
 * contacts and persons for one user. GetChangeSet queries log rows after a stored position for one
 * table and change type. The *Direct iterators wrap it and, once fully enumerated, move that
 * position in the user's IMutationTrackerState to the highest log id seen. The per-entity
 * iterators then load and filter each record, and share a MutationChangeSet so that a record
 * yielded by one call is skipped by later calls using the same set.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using CalbeNia.DAL.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class MutationManager
	{
		private DataProvider provider;
		private IConnectionContext connection;


		public IConnectionContext Connection
		{
			get { return connection; }
		}


		public MutationManager(DataProvider provider)
		{
			this.provider = provider;

			// The connection is held exclusively for the manager's lifetime, and every catalog
			// call below passes it.
			connection = provider.Catalog.ConnectionPool.AcquireExclusive();

			if (connection == null)
				throw new ArgumentNullException("No database connection available!");
		}


		#region global code


		/// <summary>
		/// Scans the whole log with SelectAll rather than from a cursor, collecting the record ids
		/// of inserts on table 9, then loads each one. All ids are gathered before any load, so the
		/// log read finishes first. A record that has since been removed loads as null and is
		/// skipped. An id logged as inserted twice is yielded twice.
		/// </summary>
		public IEnumerable<Appointment> GetNewAppointments()
		{
			List<int> transactions = new List<int>();


			foreach (Traveltransactionlog transaction in provider.Catalog.Traveltransactionlog.SelectAll(connection))
			{
				if ( transaction.Tablenumber == 9 && transaction.Type == DataProviderLog.InsertType)
				{
					transactions.Add(transaction.RecordId);
				}
			}

			foreach (int transaction in transactions)
			{
				Appointment app = provider.Catalog.Appointment.SelectOne( transaction, connection );

				if ( app != null )
				{
					yield return app;
				}
			}
		}


		/// <summary>
		/// Keeps only rows with Type 2 whose Status isn't 3, the same test that GetTask applies.
		/// </summary>
		public IEnumerable<Appointment> GetNewTasks()
		{
			foreach (Appointment app in GetNewAppointments())
			{
				if (app.Type == 2 && app.Status != 3)
				{
					yield return app;
				}
			}
		}



		/// <summary>
		/// Runs the query eagerly into a list. maxId starts at startId, so an empty result leaves
		/// the cursor where it was. For example, with startId 100 and log rows 104 then 101, maxId
		/// ends at 104 whatever the row order.
		/// </summary>
		protected List<int> GetChangeSet(IUserState state, int startId, int tableId, int type, out int maxId)
		{
			List<int> changeSet = new List<int>();
			maxId = startId;

			foreach (Traveltransactionlog x in provider.Catalog.Traveltransactionlog.SelectTransactions(startId, state.UserId, tableId, type, connection))
			{
				maxId = Math.Max( maxId, x.TraveltransactionlogId );
				changeSet.Add( x.RecordId );
			}

			return changeSet;
		}


		/// <summary>
		/// Execution is deferred: the query runs on the first MoveNext, and LastInsert is written
		/// only after the caller enumerates to the end. If the caller stops early or an exception
		/// interrupts the loop, the cursor stays unchanged and those rows are read again next time.
		/// </summary>
		public IEnumerable<int> GetInsertedDirect( IUserState state, IMutationTrackerState mutationState, int tableId )
		{
			int maxTransaction;

			foreach (int transaction in GetChangeSet( state, mutationState.LastInsert, tableId, DataProviderLog.InsertType, out maxTransaction ))
				yield return transaction;

			mutationState.LastInsert = maxTransaction;
		}

		public IEnumerable<int> GetUpdatedDirect( IUserState state, IMutationTrackerState mutationState, int tableId )
		{
			int maxTransaction;

			foreach (int transaction in GetChangeSet( state, mutationState.LastUpdate, tableId, DataProviderLog.UpdateType, out maxTransaction ))
				yield return transaction;

			mutationState.LastUpdate = maxTransaction;
		}

		public IEnumerable<int> GetDeletedDirect( IUserState state, IMutationTrackerState mutationState, int tableId )
		{
			int maxTransaction;

			foreach (int transaction in GetChangeSet( state, mutationState.LastDeleted, tableId, DataProviderLog.DeleteType, out maxTransaction ))
				yield return transaction;

			mutationState.LastDeleted = maxTransaction;
		}

		/// <summary>
		/// Follows the same pattern as the other Direct methods, but passes the change type as the
		/// literal 5120 instead of a DataProviderLog constant, and uses LastMoved as the cursor.
		/// </summary>
		public IEnumerable<int> GetMovedDirect( IUserState state, IMutationTrackerState mutationState, int tableId )
		{
			int maxTransaction;

			foreach (int transaction in GetChangeSet( state, mutationState.LastMoved, tableId, 5120, out maxTransaction ))
				yield return transaction;

			mutationState.LastMoved = maxTransaction;
		}


		/// <summary>
		/// Returns null both for a missing record and for one that fails the Type 2 / Status-not-3
		/// filter, so callers cannot tell the two cases apart.
		/// </summary>
		protected Appointment GetTask( int appointmentId )
		{
			Appointment app = provider.Catalog.Appointment.SelectOne( appointmentId, connection );

			if (app != null && app.Type == 2 && app.Status != 3)
			{
				return app;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Accepts only Type 1 or 6. Tasks and appointments share table 9, so this filter and the
		/// one in GetTask decide which iterator claims a record.
		/// </summary>
		protected Appointment GetAppointment( int appointmentId )
		{
			Appointment app = provider.Catalog.Appointment.SelectOne( appointmentId, connection );
			
			if (app != null && (app.Type == 1 || app.Type == 6))
			{
				return app;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Applies no filtering; callers treat a null result as a record that no longer exists.
		/// </summary>
		protected Contact GetContact( int contactId )
		{
			return provider.Catalog.Contact.SelectOne( contactId, connection );
		}

		protected Person GetPerson( int personId )
		{
			return provider.Catalog.Person.SelectOne( personId, connection );
		}
		


		/// <summary>
		/// A record is marked handled only after it loads and passes the task filter. A table-9
		/// insert that is an appointment stays unmarked, so GetInsertedAppointments on the same set
		/// can still yield it. The cursor is state.TaskState, kept apart from AppointmentState, so
		/// the two iterators scan the same log rows independently.
		/// </summary>
		public IEnumerable<Appointment> GetInsertedTasks( MutationChangeSet set, IUserState state )
		{
			foreach (int transaction in GetInsertedDirect( state, state.TaskState, 9 ))
			{
				if ( !set.IsHandled( transaction ) )
				{
					Appointment app = GetTask( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}


		public IEnumerable<Appointment> GetUpdatedTasks( MutationChangeSet set, IUserState state )
		{
			foreach (int transaction in GetUpdatedDirect( state, state.TaskState, 9 ))
			{
				if (!set.IsHandled( transaction ))
				{
					Appointment app = GetTask( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}


		public IEnumerable<Appointment> GetMovedTasks( MutationChangeSet set, IUserState state )
		{
			foreach (int transaction in GetMovedDirect( state, state.TaskState, 9 ))
			{
				if (!set.IsHandled( transaction ))
				{
					Appointment app = GetTask( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}

		
		/// <summary>
		/// Deleted records can't be loaded, so their ids are marked and yielded with no type check.
		/// With a shared set, a deletion yielded here is then skipped by GetDeletedAppointments.
		/// </summary>
		public IEnumerable<int> GetDeletedTasks( MutationChangeSet set, IUserState state )
		{
			foreach (int transaction in GetDeletedDirect( state, state.TaskState, 9 ))
			{
				if (!set.IsHandled( transaction ))
				{
					set.SetHandled( transaction );

					yield return transaction;
				}
			}
		}


		#region Appointments


		/// <summary>
		/// Works like GetInsertedTasks, but filters through GetAppointment and advances
		/// AppointmentState.
		/// </summary>
		public IEnumerable<Appointment> GetInsertedAppointments( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetInsertedDirect( state, state.AppointmentState, 9 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Appointment app = GetAppointment( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}


		public IEnumerable<Appointment> GetUpdatedAppointments( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetUpdatedDirect( state, state.AppointmentState, 9 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Appointment app = GetAppointment( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}


		public IEnumerable<Appointment> GetMovedAppointments( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetMovedDirect( state, state.AppointmentState, 9 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Appointment app = GetAppointment( transaction );

					if ( app != null )
					{
						set.SetHandled( transaction );

						yield return app;
					}
				}
			}
		}


		public IEnumerable<int> GetDeletedAppointments( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetDeletedDirect( state, state.AppointmentState, 9 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					set.SetHandled( transaction );

					yield return transaction;
				}
			}
		}


		#endregion

		#region Contacts



		/// <summary>
		/// Contacts use table 5 and ContactState. If ContactState is a ContactTrackerState,
		/// LastInsert always reads -1 and the write-back is dropped, so each call rescans from -1.
		/// </summary>
		public IEnumerable<Contact> GetInsertedContacts( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetInsertedDirect( state, state.ContactState, 5 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Contact contact = GetContact( transaction );

					if ( contact != null )
					{
						set.SetHandled( transaction );

						yield return contact;
					}
				}
			}
		}


		public IEnumerable<Contact> GetUpdatedContacts( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetUpdatedDirect( state, state.ContactState, 5 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Contact contact = GetContact( transaction );

					if ( contact != null )
					{
						set.SetHandled( transaction );

						yield return contact;
					}
				}
			}
		}



		public IEnumerable<Contact> GetMovedContacts( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetMovedDirect( state, state.ContactState, 5 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Contact contact = GetContact( transaction );

					if ( contact != null )
					{
						set.SetHandled( transaction );

						yield return contact;
					}
				}
			}
		}


		public IEnumerable<int> GetDeletedContacts( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetDeletedDirect( state, state.ContactState, 5 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					set.SetHandled( transaction );

					yield return transaction;
				}
			}
		}


		#endregion

		#region Persons



		/// <summary>
		/// Persons use table 6 and PersonState. As with contacts, when PersonState is a
		/// PersonTrackerState only the update cursor is kept.
		/// </summary>
		public IEnumerable<Person> GetInsertedPersons( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetInsertedDirect( state, state.PersonState, 6 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Person person = GetPerson( transaction );

					if ( person != null )
					{
						set.SetHandled( transaction );

						yield return person;
					}
				}
			}
		}


		public IEnumerable<Person> GetUpdatedPersons( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetUpdatedDirect( state, state.PersonState, 6 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Person person = GetPerson( transaction );

					if ( person != null )
					{
						set.SetHandled( transaction );

						yield return person;
					}
				}
			}
		}



		public IEnumerable<Person> GetMovedPersons( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetMovedDirect( state, state.PersonState, 6 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					Person person = GetPerson( transaction );

					if ( person != null )
					{
						set.SetHandled( transaction );

						yield return person;
					}
				}
			}
		}


		/// <summary>
		/// Yields raw ids without loading the records, and marks each one so that a second deletion
		/// scan on the same set returns nothing new.
		/// </summary>
		public IEnumerable<int> GetDeletedPersons( MutationChangeSet set, IUserState state )
		{
			foreach ( int transaction in GetDeletedDirect( state, state.PersonState, 6 ) )
			{
				if ( !set.IsHandled( transaction ) )
				{
					set.SetHandled( transaction );

					yield return transaction;
				}
			}
		}


		#endregion


		#endregion
	}
}
