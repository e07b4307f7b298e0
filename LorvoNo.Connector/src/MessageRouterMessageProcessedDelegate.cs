/*
 * Callback signature reporting a work item and its processing result.
 */
using LorvoNo.Connector;

namespace LorvoNo.Connector
{
	public delegate void MessageRouterMessageProcessedDelegate(IMessageWorkItem workItem, MessageProcessingResult result);
}
