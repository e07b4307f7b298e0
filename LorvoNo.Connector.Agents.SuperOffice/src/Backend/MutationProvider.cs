/*
 * Serves as the base for the per-entity change sources: a subclass supplies criteria setup and
 * four queries, and GetMutations runs them in a fixed order (deleted, moved, added, changed),
 * dropping any record already reported earlier in the same pass. Data access goes through the
 * owning MutationProviders, so all subclasses share its connection and provider. Dispatch and
 * work-item handling are forwarded to an IMutationDispatcherStrategy. Helper methods let a
 * subclass detect a first sync and jump its cursors to the end of the transaction log.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using CalbeNia.DAL.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public abstract class MutationProvider
	{
		protected IMutationDispatcherStrategy dispatcherStrategy;

		protected MutationProviders factory;

		protected int tableNumber;

		protected Stopwatch stopwatch;


		protected abstract void InitializeCriteria( MutationCriteria criteria );

		protected abstract IEnumerable< Mutation > GetMutationsDeleted( MutationCriteria criteria );

		protected abstract IEnumerable< Mutation > GetMutationsMoved( MutationCriteria criteria );

		protected abstract IEnumerable< Mutation > GetMutationsAdded( MutationCriteria criteria );

		protected abstract IEnumerable< Mutation > GetMutationsChanged( MutationCriteria criteria );



		protected DataProvider Provider
		{
			get { return factory.Provider; }
		}

		protected DAL.Factories.IFactoryProvider Catalog
		{
			get { return factory.Provider.Catalog; }
		}

		protected IConnectionContext Connection
		{
			get { return factory.Connection; }
		}
		
		public IMutationDispatcherStrategy DispatcherStrategy
		{
			get { return dispatcherStrategy; }
			set { dispatcherStrategy = value; }
		}


		public MutationProvider( MutationProviders factory, IMutationDispatcherStrategy strategy )
		{
			this.factory = factory;
			this.dispatcherStrategy = strategy;
		}
		
		public virtual void Initialize( )
		{
		}
		
		
		/// <summary>
		/// Creates a new stopwatch on each call. StatsShow and StatsStop read it, so calling either
		/// before any StatsStart throws on the null field.
		/// </summary>
		protected void StatsStart( MethodBase method )
		{
			stopwatch = new Stopwatch();
			stopwatch.Start();
		}

		protected void StatsShow( MethodBase method, string message )
		{
			Logger.Log( Logger.Level.Info, "MutationProvider: " + method.Name + " Timestamp: " + stopwatch.Elapsed.ToString() + " Message: " + message );
		}

		protected void StatsStop( MethodBase method )
		{
			stopwatch.Stop();

			Logger.Log( Logger.Level.Info, "MutationProvider: " + method.Name + " Done in: " + stopwatch.Elapsed );
		}


		/// <summary>
		/// Must run before tableNumber is used, since the field is 0 until then. Throws if the
		/// mapping has no entry for the name.
		/// </summary>
		protected void InitializeTableNumber( string tableName )
		{
			DAL.DataProviderTableMapping.Entry entry = Provider.TableMapping[tableName];
			
			if ( entry == null )
            {
                throw new Exception("Unable to locate conceptualtable entry for '" + tableName + "' table");
			}

			this.tableNumber = entry.TableNumber;
		}


		public virtual IEnumerable<Mutation> GetMutationsGlobal()
		{
            yield break;
		}


		/// <summary>
		/// Tests and marks in one call: the first mutation for a RecordId returns false and claims
		/// the id, and later ones return true. A mutation with CheckUniqueness off always returns
		/// false and claims nothing.
		/// </summary>
		protected bool IsHandled( MutationChangeSet changeSet, Mutation mutation )
		{
			if ( !mutation.CheckUniqueness )
				return false;

			if ( changeSet.IsHandled( mutation.RecordId ) )
				return true;

			changeSet.SetHandled( mutation.RecordId );

			return false;
		}

		/// <summary>
		/// A new change set is created per call, so de-duplication covers one pass only. Because
		/// deletions are read first, a record that was both deleted and changed is reported once,
		/// as deleted. InitializeCriteria runs lazily, on the first MoveNext.
		/// </summary>
		public IEnumerable<Mutation> GetMutations( MutationCriteria criteria )
		{
			MutationChangeSet changeSet = new MutationChangeSet();

			InitializeCriteria( criteria );

			foreach (Mutation mutation in GetMutationsDeleted( criteria ))
            {
            	if (!IsHandled(changeSet, mutation))
            	{
					yield return mutation;
				}
			}

			foreach (Mutation mutation in GetMutationsMoved( criteria ))
			{
				if (!IsHandled(changeSet, mutation))
				{
            		yield return mutation;
				}
			}
			
			foreach (Mutation mutation in GetMutationsAdded( criteria ))
			{
				if (!IsHandled( changeSet, mutation ))
				{
					// Added and changed mutations are also passed whole to the set, in addition to
					// the RecordId marking done by IsHandled.
					changeSet.SetHandled( mutation );
					yield return mutation;
				}
			}
			
			foreach (Mutation mutation in GetMutationsChanged( criteria ))
			{
				if (!IsHandled( changeSet, mutation ))
				{
					changeSet.SetHandled( mutation );
					yield return mutation;
				}
			}
		}

		public void DispatchMutation( Mutation mutation, UserState user )
		{
			dispatcherStrategy.DispatchMutation( mutation, user );
		}

		public void DispatchMutationGlobal( Mutation mutation )
		{
			dispatcherStrategy.DispatchGlobalMutation( mutation );
		}

		public void OnWorkItemProcessed( SuperOfficeWorkItem item, MessageProcessingResult result )
		{
			dispatcherStrategy.OnWorkItemProcessed( item, result );
		}

		public IMessage OpenWorkItemMessage( SuperOfficeWorkItem item )
		{
			return dispatcherStrategy.OpenWorkItemMessage( item );
		}

		public bool IsWorkItemStillValid( SuperOfficeWorkItem item )
		{
			return dispatcherStrategy.IsWorkItemStillValid( item );
		}

		
		/// <summary>
		/// Returns true only when all four cursors read -1, so a tracker state whose null columns
		/// read as 0 never counts as a first sync.
		/// </summary>
		protected bool IsFirstSync( IMutationTrackerState state )
		{
			return state.LastDeleted == -1 && state.LastInsert == -1 && state.LastMoved == -1 && state.LastUpdate == -1;
		}
		
		
		protected void SetSyncState( IMutationTrackerState state, int value )
		{
			state.LastDeleted = value;
			state.LastInsert = value;
			state.LastMoved = value;
			state.LastUpdate = value;
		}
		
		/// <summary>
		/// Points every given state at the highest log id, or at 0 when the log is empty, so later
		/// reads start after the existing entries instead of replaying history. For example, with a
		/// maximum id of 5000, every cursor that stores its value becomes 5000.
		/// </summary>
		protected void SetSyncStateMaxLog( params IMutationTrackerState[] states )
		{
			DAL.Business.TraveltransactionlogMaxTuple tuple = Catalog.Traveltransactionlog.SelectMaxTransaction( this.Connection );
			
			int maxId = 0;
			
			if ( tuple != null )
				maxId = tuple.TraveltransactionlogId;

			foreach ( IMutationTrackerState state in states ) 
				SetSyncState( state, maxId );
		}
	}
}
