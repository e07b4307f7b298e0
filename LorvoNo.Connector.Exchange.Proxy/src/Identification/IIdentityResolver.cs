/*
 * Maps between Exchange ids and IMessageId values for a given user and folder. ResolveDeleted
 * works from a message key alone, without an open message.
 */
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;

namespace LorvoNo.Connector.Exchange.Proxy.Identification
{
	public interface IIdentityResolver
	{
		IMessageId Resolve(IExchangeUserSession user, FolderType folder, IExchangeMessage message);

		IMessageId ResolveDeleted(IExchangeUserSession user, FolderType folder, ExchangeId messageKey);

		ExchangeId MakeId(IExchangeUserSession user, FolderType folder, IMessageId messageId);
	}
}
