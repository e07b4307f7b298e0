/*
 * Owns the four entity change providers and the exclusive connection they all read through. The
 * constructor takes the connection and fails if none is available, then builds the providers and
 * initializes them. GetProviders yields them in appointment, task, contact order, adding the
 * selection provider only outside the lite edition.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using CalbeNia.DAL.Interface;
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Providers;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class MutationProviders
	{
		private DataAgent agent;
		private IConnectionContext connection;


		private MutationProvider appointmentProvider;
		private MutationProvider contactProvider;
		private MutationProvider taskProvider;
		private MutationProvider selectionProvider;


		internal DataAgent Agent
		{
			get { return agent; }
		}
		
		internal DataProvider Provider
		{
			get { return agent.Provider; }
		}

		public IConnectionContext Connection
		{
			get { return connection; }
		}

		
		public MutationProvider AppointmentProvider
		{
			get { return appointmentProvider; }
			set { appointmentProvider = value; }
		}

		public MutationProvider ContactProvider
		{
			get { return contactProvider; }
			set { contactProvider = value; }
		}

		public MutationProvider TaskProvider
		{
			get { return taskProvider; }
			set { taskProvider = value; }
		}

		public MutationProvider SelectionProvider
		{
			get { return selectionProvider; }
			set { selectionProvider = value; }
		}

		public MutationIgnoreSet IgnoreSet
		{
			get { return agent.IgnoreSet; }
		}


		public MutationProviders( DataAgent agent )
		{
			this.agent = agent;

			connection = agent.Provider.Catalog.ConnectionPool.AcquireExclusive();

			if ( connection == null )
            {
                throw new ArgumentNullException("No database connection available!");
			}

			InitializeProviders();
		}

		
		
		/// <summary>
		/// Reads the fields at enumeration time, so a provider assigned through a setter after
		/// construction takes that slot, and a null field is yielded as null.
		/// </summary>
		internal IEnumerable<MutationProvider> GetProviders()
		{
			yield return appointmentProvider;
			yield return taskProvider;
			yield return contactProvider;

			if ( !agent.IsLiteEdition )
				yield return selectionProvider;
		}


		private void InitializeProviders()
		{
			appointmentProvider =	new AppointmentMutationProvider( this );
			contactProvider =		new ContactMutationProvider( this );
			taskProvider =			new TaskMutationProvider( this );
			selectionProvider =		new SelectionMutationProvider( this );


			// Initialize is called only for providers that GetProviders yields, so in the lite
			// edition the selection provider is built but never initialized.
			foreach ( MutationProvider provider in GetProviders() ) 
				provider.Initialize();
		}
	}
}
