/*
 * Runs one background thread that takes work items from a MessageQueue, posts each through the
 * item's connection, and then tells the queue to remove or retry the item based on the result. The
 * thread does work only while three events are all set: running (Start/Stop), the queue's
 * items-available event and processingEnabled (SuspendProcessing/ResumeProcessing, which nest).
 * Initialize creates the thread once. Nothing is processed until Start is called, because running
 * starts unsignalled. processingLock is held around each item, so a suspend that waits until idle
 * blocks until the current item has finished.
 */
using System;
using System.Linq;
using System.Threading;
using LorvoNo.Connector.Queue;

namespace LorvoNo.Connector
{
	public class MessageRouter : IServiceControllable
	{
		private ManualResetEvent running = new ManualResetEvent(false);
		/// <summary>
		/// Starts signalled, so processing is enabled by default and only Start is needed to begin
		/// work.
		/// </summary>
		private ManualResetEvent processingEnabled = new ManualResetEvent(true);

		private MessageQueue queue;
		private Thread thread;

		/// <summary>
		/// Counts nested suspends; processing resumes only when every SuspendProcessing call has a
		/// matching ResumeProcessing.
		/// </summary>
		private int suspendCount;
		/// <summary>
		/// Held by the worker for the whole of each item, and by SuspendProcessing(true), so that a
		/// suspend cannot land halfway through an item.
		/// </summary>
		private object processingLock = new object();
		
		private Engine engine;

		private MessageRouterMessageProcessedDelegate messageProcessed;
		public event MessageRouterMessageProcessedDelegate MessageProcessed
		{
			add
			{
				this.messageProcessed += value;
			}
			remove
			{
				this.messageProcessed -= value;
			}
		}

		public MessageRouter(Engine engine, MessageQueue queue)
		{
			this.engine = engine;
			this.queue = queue;
		}

		public void Initialize()
		{
			// The thread runs Runner, which wraps QueueRunner with the engine's Starting and
			// Stopping thread-state notifications.
			thread = new Thread(this.Runner);
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.MTA);
			thread.Start();
		}

		protected void QueueRunner()
		{
			WaitHandle[] handles = new WaitHandle[3]
				{ running, queue.ItemsAvailableEvent, processingEnabled };

			while(true)
			{
				// WaitAll returns false when the one-second wait times out. Even then, if the
				// Queued list still holds items, control falls through to the drain loop, which
				// re-checks running and processingEnabled itself before doing anything.
				if(!WaitHandle.WaitAll(handles, 1000, false))
				{
					if(queue.Count < 1)
					{
						continue;
					}
				}

                // Drains the queue one item at a time until it is empty, stopped or suspended.
                // Each break leaves only this inner loop, and the thread goes back to waiting.
                while(true)
                {
				    lock(processingLock)
				    {
				    	// A zero-timeout WaitOne just samples the event. A Stop or Suspend issued
				    	// since the last item takes effect here, before the next item is taken.
				    	if(!processingEnabled.WaitOne(0, false) || !running.WaitOne(0, false))
				    	{
				    		break;
				    	}

				    	Log("QueueRunner", "Queued items: " + queue.Count);
				    
				    	// NextItem already moves the item into the Processing list, so it stays
				    	// there until the result switch in ProcessMessageWorkItem removes or
				    	// retries it.
				    	IMessageWorkItem item = queue.NextItem();
				    	if(item == null)	// Check if there's really something in the queue
				    	{
				    		break;
				    	}

				    	ProcessMessageWorkItem(item);
                    }
				}
			}
		}

		protected void Runner()
		{
			// QueueRunner never returns normally, so the finally block fires Stopping only when
			// the loop ends through an exception. A ThreadAbortException is logged, and any other
			// exception propagates after Stopping fires.
			try
			{
				engine.FireThreadState(EngineThreadState.Starting);
				QueueRunner();
			}
			catch(ThreadAbortException)
			{
				Logger.Log(Logger.Level.Debug, "Runner", "Thread aborted");
			}
			finally
			{
				engine.FireThreadState(EngineThreadState.Stopping);	
			}
		}

		protected void ProcessMessageWorkItem(IMessageWorkItem workitem)
		{
			Logger.Log(Logger.Level.Info, "ProccessItem", "Proccessing workitem from agent: " +
					workitem.Source.ToString() + " action: " + 
					workitem.Action.ToString() + " UID: " + 
					workitem.QueueUid);

			// Defaults to Error, so an invalid item, a message that cannot be opened, or an
			// exception from PostMessage all end in removal from the queue rather than a retry.
			MessageProcessingResult result = MessageProcessingResult.Error;

			if(workitem.IsMessageStillValid())
			{
				IMessageHandle handle = workitem.OpenMessage();
				if(handle != null && handle.Message != null)
				{
					try
					{
						result = workitem.Connection.PostMessage(
							workitem.Source, handle.Message, workitem.Action);
					}
					catch(Exception ex)
					{
						Logger.Log(Logger.Level.Info, "ProccessItem", "Posting message failed for work item UID: "+workitem.QueueUid+": "+ex.Message);
					}
				}
				else
				{
					Logger.Log(Logger.Level.Info, "ProccessItem", "Unable to open message associated with work item UID: "+workitem.QueueUid);
				}

				// Processed is called even when the handle or its message is null, so
				// implementations must accept a null handle. The handle is closed only after
				// Processed returns.
				workitem.Processed(handle, result);

				if(handle != null)
				{
					handle.CloseMessage();
				}
			}
			else
			{
				Logger.Log(Logger.Level.Info, "ProcessItem", " - Ignoring workitem from agent, message is no longer valid");
			}

			Logger.Log(Logger.Level.Info, "ProcessItem", 
				"Processed workitem: UID: "+workitem.QueueUid+", result: "+result);

			// Subscribers run before the queue removes or retries the item, so at this point the
			// item is still in the Processing list.
			if(messageProcessed != null)
			{
				messageProcessed(workitem, result);
			}

			// Success, Skip and Error all remove the item and its journal record. Retry hands it
			// to RetryItem, which either reschedules it or drops it once it has used up its
			// retries.
			switch(result)
			{
				case MessageProcessingResult.Success:
				case MessageProcessingResult.Skip:
				case MessageProcessingResult.Error:
					queue.RemoveItem(workitem);
				break;
				case MessageProcessingResult.Retry:
					queue.RetryItem(workitem);
				break;
			}
		}

		public void Start()
		{
			running.Set();
		}

		public void Stop()
		{
			running.Reset();
		}

		/// <summary>
		/// With waitUntilIdle set, taking processingLock blocks until the worker finishes its
		/// current item. Without it, the event is reset at once and an item already in progress
		/// runs to completion.
		/// </summary>
		public void SuspendProcessing(bool waitUntilIdle)
		{
			if(waitUntilIdle)
			{
				lock(processingLock)
				{
					processingEnabled.Reset();
					Interlocked.Increment(ref suspendCount);
				}
			}
			else
			{
				processingEnabled.Reset();
				Interlocked.Increment(ref suspendCount);
			}
		}

		public void ResumeProcessing()
		{
			// The event is set only when the count drops below 1. For example, two suspends
			// followed by one resume leave processing disabled.
			if(Interlocked.Decrement(ref suspendCount) < 1)
			{
				processingEnabled.Set();
			}
		}

		private void Log(string minor, string message)
		{
			Logger.Log(Logger.Level.Info, "MessageRouter", minor, message);
		}
	}
}
