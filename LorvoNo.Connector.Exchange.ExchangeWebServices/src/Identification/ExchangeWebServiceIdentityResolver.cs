using proxy = LorvoNo.Connector.Exchange.Proxy;
using proxyCommon = LorvoNo.Connector.Exchange.Proxy.Common;
using proxyMessages = LorvoNo.Connector.Exchange.Proxy.Messages;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Identification
{
	/// <summary>
	/// Identities pass the raw identifier through unchanged; the user and folder arguments are
	/// never used.
	/// </summary>
	public class ExchangeWebServiceIdentityResolver : proxy.Identification.IIdentityResolver
	{
		/// <summary>
		/// Resolve method, given a message returns an Id which can be used on any machine.
		/// </summary>
		/// <param name="user">The user for this session.</param>
		/// <param name="folder">the folder the message lies in</param>
		/// <param name="message">the message for which the identity will be generated</param>
		/// <returns></returns>
		public IMessageId Resolve(proxy.IExchangeUserSession user, proxyCommon.FolderType folder, proxyMessages.IExchangeMessage message)
		{
			// Only the identifier is carried; the two other MessageId parts stay null.
			return new MessageId(message.Id.Identifier, null, null);
		}

		/// <summary>
		/// Given an Id of a deleted message this returns an Id
		/// </summary>
		/// <param name="user">The user for this session.</param>
		/// <param name="folder">the folder the message lay in</param>
		/// <param name="messageKey">The unresolved id</param>
		/// <returns></returns>
		public IMessageId ResolveDeleted(proxy.IExchangeUserSession user, proxyCommon.FolderType folder, proxyCommon.ExchangeId messageKey)
		{
            return new MessageId(messageKey.Identifier, null, null);
		}

		/// <summary>
		/// Converts this into a valid proxy message Id that can be passed to an IExchangeFolder
		/// </summary>
		/// <param name="user">The users session</param>
		/// <param name="folder">the folder the message lies in</param>
		/// <param name="messageId">The unresolved id</param>
		/// <returns></returns>
		public proxyCommon.ExchangeId MakeId(proxy.IExchangeUserSession user, proxyCommon.FolderType folder, LorvoNo.Connector.IMessageId messageId)
		{
            // Expects ExtendedKey to hold a byte array; any other type throws on the cast.
            return new proxyCommon.ExchangeId((byte[])messageId.ExtendedKey);
		}
	}
}
