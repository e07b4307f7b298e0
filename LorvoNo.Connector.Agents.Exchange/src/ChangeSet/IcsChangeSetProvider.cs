/*
 * Detects changes in one folder using the store's ICS agent and keeps the agent's state blob in a
 * per-user, per-folder-type file, so each run picks up after the last saved one. Synchronize loads
 * the saved blob, runs the agent and passes each reported change to the postback with its action
 * translated. If that run fails, it tries again with a sweeping agent started from the same saved
 * blob. Synchronize only keeps the resulting state in memory; a later SaveState call writes it to
 * disk. When both runs fail, the held state is null and SaveState leaves the existing file as it
 * is.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Interface;
using System.IO;
using LorvoNo.Synchronizer;

namespace LorvoNo.Connector.Agents.Exchange.ChangeSet
{
    public class IcsChangeSetProvider : IChangeSetProvider
    {
        public int StateId
        {
            get;
            set;
        }

        private UserStoreTracker user;
        private EntryId folder;
        private FolderSynchronizer.FolderType folderType;

        private string stateFileName;

        /// <summary>
        /// Null until a Synchronize run succeeds and its state can be read; SaveState writes
        /// nothing while this is null.
        /// </summary>
        private byte[] state = null;

        private DateTime latestDump = DateTime.MinValue;

        public IcsChangeSetProvider(UserStoreTracker user, EntryId folder, FolderSynchronizer.FolderType folderType)
        {
            this.user = user;
            this.folder = folder;
            this.folderType = folderType;

            // The name is fixed for the life of the provider; for user id 42 and folder type 3 it
            // ends in "ics.state.0000002a.03" under the directory chosen by the path builder.
            this.stateFileName = IcsChangeSetPathBuilder.BuildStateFileName(user.Id, (int)folderType);
        }

        /// <summary>
        /// Write errors are logged and swallowed, so a failed save leaves the previous file and the
        /// caller is not told.
        /// </summary>
        public void SaveState()
        {
            if (this.state != null)
            {
                try
                {
                    File.WriteAllBytes(this.stateFileName, this.state);
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.Level.Fatal, "IcsChangeSetProvider", "Unable to save synchronizer state to file: " + this.stateFileName + " message: " + e.Message);
                    Logger.Log(Logger.Level.Warning, "IcsChangeSetProvider", "Stacktrace: " + e);
                }
            }
        }

        public void Synchronize(ChangeSetChangedDelegate postback)
        {
            // The agent is disposed when the block ends; if the store returns no agent, nothing is
            // reported and the held state keeps its previous value.
            using (ICSAgent icsAgent = user.Store.OpenICSAgent(folder, false))
            {
                if (icsAgent != null)
                {
                    {
                        try
                        {
                            // A missing or unreadable state file is ignored, and the agent keeps
                            // whatever State it had when it was opened.
                            icsAgent.State = File.ReadAllBytes(this.stateFileName);
                        }
                        catch
                        {
                        }

                        // Handlers run synchronously inside Synchronize, so each change reaches
                        // the postback as soon as the agent raises it.
                        icsAgent.Changed += (agent, entry, type) =>
                                                 {
                                                     postback(new ChangeSetItem(entry, TranslateEventType(type)));
                                                 };

                        bool failure = !icsAgent.Synchronize();
                        byte[] sweptState = null;

                        if (failure)
                        {
                            Logger.Log(Logger.Level.Error, "IcsChangeSetProvider", "Synchronization failed! falling back to sweeping ICS synchronizer");

                            try
                            {
                                Logger.Log(Logger.Level.Error, "IcsChangeSetProvider", "State file: " + new EntryId(File.ReadAllBytes(this.stateFileName)));
                            }
                            catch
                            {
                            }

                            // The sweeping agent (second argument true) starts from the same saved
                            // blob, not from anything the first run reached. Changes the first
                            // agent reported before it failed have already gone to the postback,
                            // so the postback can receive some changes twice.
                            using (var sweeper = user.Store.OpenICSAgent(folder, true))
                            {
                                if (sweeper != null)
                                {
                                    try
                                    {
                                        sweeper.State = File.ReadAllBytes(this.stateFileName);
                                    }
                                    catch
                                    {
                                    }

                                    sweeper.Changed += (agent, entry, type) =>
                                                            {
                                                                postback(new ChangeSetItem(entry, TranslateEventType(type)));
                                                            };

                                    failure = !sweeper.Synchronize();

                                    if (!failure)
                                    {
                                        try
                                        {
                                            // Reading State can throw; that case counts as a
                                            // failure, so no state is kept.
                                            sweptState = sweeper.State;
                                        }
                                        catch
                                        {
                                            failure = true;
                                        }
                                    }
                                }
                            }

                            if (failure)
                            {
                                Logger.Log(Logger.Level.Fatal, "IcsChangeSetProvider", "Sweeping synchronization failed!");
                            }

                        }

                        // Reset first so that a failed run leaves null and SaveState does not
                        // overwrite the file with stale data.
                        this.state = null;

                        if (!failure)
                        {
                            try
                            {
                                // State is taken from the agent that succeeded.
                                this.state = sweptState ?? icsAgent.State;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs a non-sweeping agent from the given state and collects the reported entry ids
        /// instead of forwarding them. Returns null when no agent can be opened; otherwise the list
        /// holds whatever was reported, whether or not Synchronize returns true.
        /// </summary>
        protected List<EntryId> ExecuteMonitoringIcs(byte[] state)
        {
            using (ICSAgent icsAgent = user.Store.OpenICSAgent(folder, false))
            {
                if (icsAgent != null)
                {
                    List<EntryId> entries = new List<EntryId>();

                    {
                        icsAgent.State = state;

                        icsAgent.Changed += (agent, entry, type) =>
                                             {
                                                 entries.Add(entry);
                                             };

                        icsAgent.Synchronize();

                        return entries;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Created maps to Added and Deleted maps to Removed; Updated and any other event type map
        /// to Modified.
        /// </summary>
        protected MessageAction TranslateEventType(EventType type)
        {
            switch (type)
            {
                case EventType.Created:
                    return MessageAction.Added;

                case EventType.Deleted:
                    return MessageAction.Removed;

                case EventType.Updated:
                default:
                    return MessageAction.Modified;
            }
        }
    }
}
