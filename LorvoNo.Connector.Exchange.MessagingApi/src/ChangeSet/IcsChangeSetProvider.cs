/*
 * Reports the changes in one folder since the last stored synchronization state. It runs an ICS
 * agent opened on the user's store and passes each change to a caller-supplied callback as a
 * ChangeSetItem. Synchronize first loads the stored state for the folder type and runs a normal
 * agent. If that pass fails, it opens a second, sweeping agent on the same state and runs that.
 * Afterwards the state field holds the state of whichever agent succeeded, or null if both failed.
 * SaveState writes that field back to the user's state store, and Synchronize does not call it
 * itself.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.MessagingApi.ChangeSet
{
    /// <summary>
    /// This is the _fast_ notifier, which uses easy synchronisation with the IAgent.
    /// 
    /// For it to be able to work, the incoming PR_SOURCE_KEY properties and all other identifring properties, that are not changeable on a message must be identified.
    /// The known issue:
    /// PR_SOURCE_KEY seems to be a field that changes during the lifetime of a message.
    /// </summary>
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public class IcsChangeSetProvider : IChangeSetProvider
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {

        protected MessagingApiUserSession user;
        private EntryId folder;
        private FolderType folderType;
        /// <summary>
        /// Opaque agent state. LoadState fills it from the user's stored state, and each
        /// Synchronize run replaces it.
        /// </summary>
        private byte[] state;

        public IcsChangeSetProvider(MessagingApiUserSession user, FolderType folderType, EntryId folder)
        {
            this.user = user;
            this.folder = folder;
            this.folderType = folderType;
        }

        /// <summary>
        /// Writes whatever the field holds, including null after a failed run.
        /// </summary>
        public void SaveState()
        {
            user.State.SetFolderChangeSetState(folderType, state);
        }

        public void LoadState()
        {
            state = user.State.GetFolderChangeSetState(folderType);
        }

        /// <summary>
        /// Syncs the changes.
        /// </summary>
        /// <param name="postback">Called with each detected change.</param>
        public void Synchronize(ChangeSetChangedDelegate postback)
        {
            // The state is reloaded on every run, so a state that was read from an agent but never
            // saved is replaced here.
            LoadState();

            using (ICSAgent icsAgent = user.Store.OpenICSAgent(folder, false))
            {
                if (icsAgent == null)
                {
                    // Without an agent the method returns early, and the state field keeps the
                    // value just loaded.
                    return;
                }
                try
                {
                    // A stored state the agent rejects is ignored, and the agent then runs without
                    // prior state.
                    icsAgent.State = state;
                }
                catch
                {
                    //state is broken, we will sync from scratch
                }

                // Each change is reported as soon as the agent raises it, with the same type
                // mapping as TranslateEventType.
                icsAgent.Changed += delegate (ICSAgent agent, EntryId entry, EventType type)
                {
                    postback(new ChangeSetItem(folderType, IdConverter.ToExchangeId(entry), TranslateEventType(type)));
                };

                // swept records that the fallback was attempted, so that the final state is taken
                // from the sweeping agent rather than the first one.
                bool unsuccessful = !icsAgent.Synchronize();
                bool swept = unsuccessful;
                // Stays null unless the sweeping pass succeeds and its state can be read.
                byte[] sweepState = null;

                if (unsuccessful)
                {
                    Logger.Log(Logger.Level.Warning, "IcsChangeSetProvider", "Synchronization failed! falling back to sweeping ICS synchronizer");
                    try
                    {
                        // Any exception from building or logging the state text is ignored, so
                        // logging cannot stop the fallback.
                        Logger.Log(Logger.Level.Warning, "IcsChangeSetProvider", "State file: " + new EntryId(state));
                    }
                    catch
                    {
                    }
                    // The second argument opens the sweeping variant of the agent. If it returns
                    // null, unsuccessful stays true.
                    using (ICSAgent icsSweepAgent = user.Store.OpenICSAgent(folder, true))
                    {
                        if (icsSweepAgent != null)
                        {

                            try
                            {
                                // Starts from the same loaded state as the first agent, so the
                                // sweep covers the same range of changes.
                                icsSweepAgent.State = state;
                            }
                            catch
                            {
                                //state is broken, we will sync from scratch
                            }

                            icsSweepAgent.Changed += delegate (ICSAgent agent, EntryId entry, EventType type)
                            {
                                postback(new ChangeSetItem(folderType, IdConverter.ToExchangeId(entry), TranslateEventType(type)));
                            };

                            // The sweep result replaces the first pass's result, so a successful
                            // sweep counts as a successful run.
                            unsuccessful = !icsSweepAgent.Synchronize();
                            if (!unsuccessful)
                            {
                                try
                                {
                                    sweepState = icsSweepAgent.State;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // Changes already posted by either pass are not withdrawn when both fail.
                    if (unsuccessful)
                    {
                        Logger.Log(Logger.Level.Error, "IcsChangeSetProvider", "Sweeping synchronization failed!");
                    }
                }
                // The field is cleared first, so a failed run, or a failure to read the new state,
                // leaves null. A SaveState that follows would store that null.
                state = null;
                if (!unsuccessful)
                {
                    try
                    {
                        // The state is read from the agent that did the successful pass.
                        state = swept ? sweepState : icsAgent.State;
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the notifier: Create is Added, Delete is Removed, and anything else is
        /// Modified.
        /// </summary>
        protected ChangeSetType TranslateEventType(EventType type)
        {
            switch (type)
            {
                case EventType.Create:
                    return ChangeSetType.Added;
                case EventType.Delete:
                    return ChangeSetType.Removed;
                default:
                    return ChangeSetType.Modified;
            }
        }
    }
}
