/*
 * Adapts one Syncusers row into per-entity change cursors: each class implements
 * IMutationTrackerState by mapping LastInsert, LastUpdate, LastMoved and LastDeleted onto columns
 * of the row it was given. Appointments and tasks keep all four positions in their own columns.
 * Contacts, persons and the two selection kinds keep only an update position and report -1 for the
 * rest. Several of these objects can wrap the same row, so a write through any of them changes
 * that shared instance.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class AppointmentTrackerState : IMutationTrackerState
	{
		/// <summary>
		/// The row is held by reference, so each setter writes straight into it; nothing in this
		/// class saves the row.
		/// </summary>
		private Syncusers state;


		public int LastInsert 
		{
			// A null column reads as 0, not -1, so an unset column never satisfies
			// MutationProvider.IsFirstSync, which checks for -1.
			get { return state.LsSoAppInsert.GetValueOrDefault(); }
			set { state.LsSoAppInsert = value; }
		}

		public int LastUpdate
		{
			get { return state.LsSoAppUpdate.GetValueOrDefault(); }
			set { state.LsSoAppUpdate = value; }
		}

		public int LastMoved
		{
			get { return state.LsSoAppMoved.GetValueOrDefault(); }
			set { state.LsSoAppMoved = value; }
		}

		public int LastDeleted
		{
			get { return state.LsSoAppDelete.GetValueOrDefault(); }
			set { state.LsSoAppDelete = value; }
		}


		public AppointmentTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}


	/// <summary>
	/// Only LastUpdate is stored. The other three getters return -1 and their setters drop the
	/// value, so they still read -1 after SetSyncState, and IsFirstSync for this state depends on
	/// LastUpdate alone.
	/// </summary>
	public class ContactTrackerState : IMutationTrackerState
	{
		private Syncusers state;


		public int LastInsert
		{
			get { return -1; }
			set {}
		}

		public int LastUpdate
		{
			get { return state.LsSoContacts.GetValueOrDefault(); }
			set { state.LsSoContacts = value; }
		}

		public int LastMoved
		{
			get { return -1; }
			set {}
		}

		public int LastDeleted
		{
			get { return -1; }
			set {}
		}


		public ContactTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}

	public class SelectionPersonTrackerState : IMutationTrackerState
	{
		private Syncusers state;


		public int LastInsert
		{
			get { return -1; }
			set {}
		}

		public int LastUpdate
		{
			get { return state.LsSoSelPerson.GetValueOrDefault(); }
			set { state.LsSoSelPerson = value; }
		}

		public int LastMoved
		{
			get { return -1; }
			set {}
		}

		public int LastDeleted
		{
			get { return -1; }
			set {}
		}


		public SelectionPersonTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}

	public class SelectionContactTrackerState : IMutationTrackerState
	{
		private Syncusers state;


		public int LastInsert
		{
			get { return -1; }
			set {}
		}

		public int LastUpdate
		{
			get { return state.LsSoSelContacts.GetValueOrDefault(); }
			set { state.LsSoSelContacts = value; }
		}

		public int LastMoved
		{
			get { return -1; }
			set {}
		}

		public int LastDeleted
		{
			get { return -1; }
			set {}
		}


		public SelectionContactTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}



	public class PersonTrackerState : IMutationTrackerState
	{
		private Syncusers state;


		public int LastInsert
		{
			get { return -1; }
			set { }
		}

		public int LastUpdate
		{
			get { return state.LsSoPerson.GetValueOrDefault(); }
			set { state.LsSoPerson = value; }
		}

		public int LastMoved
		{
			get { return -1; }
			set { }
		}

		public int LastDeleted
		{
			get { return -1; }
			set { }
		}


		public PersonTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}



	/// <summary>
	/// Follows the same pattern as AppointmentTrackerState but uses the task columns, so tasks get
	/// four cursors of their own.
	/// </summary>
	public class TaskTrackerState : IMutationTrackerState
	{
		private Syncusers state;


		public int LastInsert
		{
			get { return state.LsSoTaskInsert.GetValueOrDefault(); }
			set { state.LsSoTaskInsert = value; }
		}

		public int LastUpdate
		{
			get { return state.LsSoTaskUpdate.GetValueOrDefault(); }
			set { state.LsSoTaskUpdate = value; }
		}

		public int LastMoved
		{
			get { return state.LsSoTaskMoved.GetValueOrDefault(); }
			set { state.LsSoTaskMoved = value; }
		}

		public int LastDeleted
		{
			get { return state.LsSoTaskDelete.GetValueOrDefault(); }
			set { state.LsSoTaskDelete = value; }
		}


		public TaskTrackerState( Syncusers state )
		{
			this.state = state;
		}
	}
}
