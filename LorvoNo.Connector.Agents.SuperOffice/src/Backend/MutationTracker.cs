/*
 * Keeps the list of users whose changes are tracked and makes sure each one has a Syncusers row.
 * Constructing it also builds a MutationManager, which takes an exclusive connection of its own.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;
using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class MutationTracker
	{
		private MutationManager manager;
		private DataAgent agent;

		public List< IUserState > Users
		{
			get { return users; }
			set { users = value; }
		}
		private List< IUserState > users = new List< IUserState >();


		public MutationTracker(DataAgent agent)
		{
			this.agent = agent;
			this.manager = new MutationManager(agent.Provider);
		}

		/// <summary>
		/// The user is added to the list even when a row already exists. Only a missing row
		/// triggers inserting a default one, with the calendar, contact and task options set to 1
		/// and FirstSync raised.
		/// </summary>
		public void AddUser( IUserState state )
		{
			users.Add( state );


			// Check to see if there is a syncusers row for this user, if not: create default one and signal firstSync


			if (agent.Provider.Catalog.Syncusers.SelectAssociate( state.UserId ) == null)
			{
				Syncusers s = Syncusers.GetDefault();

				s.AssociateId = state.UserId;
				s.Emailaddress = s.Emailaddress;
				s.OptCalendar = 1;
				s.OptContact = 1;
				s.OptTask = 1;

				agent.Provider.Catalog.Syncusers.Insert( s );

				state.FirstSync = true;
			}
		}

		internal void Update()
		{
			foreach (IUserState u in users)
			{
				UpdateUser( u );
			}
		}
		
		
		internal void UpdateUser( IUserState user )
		{
		}
	}
}
