using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Identification;
using LorvoNo.Connector.Exchange.Proxy.Messages;

namespace LorvoNo.Connector.Exchange.Proxy
{
	/// <summary>
	/// One user's mailbox; Initialize must run before the folder methods are used.
	/// </summary>
	public interface IExchangeUserSession
	{
		/// <summary>
		/// Gets the associated session.
		/// </summary>
		IExchangeSession Session { get; }

		/// <summary>
		/// Gets the user's session state.
		/// </summary>
		IExchangeUserSessionState State { get; }

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Gets the change set provider for a specific folder type.
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <returns>An implementation of IChangeSetProvider.</returns>
		IChangeSetProvider GetChangeSetProvider(FolderType folderType);

		/// <summary>
		/// Gets the change notifier for a specific folder type.
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <returns>An implementation of IChangeNotifier, or <c>null</c> for no async change support.</returns>
		IChangeNotifier GetChangeNotifier(FolderType folderType);

		/// <summary>
		/// Resolves the specified identifier to an Exchange identifier.
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <param name="id">The identifier used by the remote core.</param>
		/// <returns>The exchange identifier.</returns>
		ExchangeId Resolve(FolderType folderType, IMessageId id);

		/// <summary>
		/// Resolves the specified identifier to a MAPI entry ID.
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <param name="id">The identifier used by the remote core.</param>
		/// <returns>The entry ID as a hex string.</returns>
		string ResolveAsEntryId(FolderType folderType, IMessageId id);

		/// <summary>
		/// Resolves the specified identifier in order to delete an appointment
		/// </summary>
		/// <param name="entryId">The identifier used by the remote core.</param>
		/// <returns>The exchange identifier</returns>
		ExchangeId ResolveEntryId(ExchangeId entryId);

		/// <summary>
		/// Resolves the specified identifier in order to delete an appointment
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <param name="messageKey">The identifier used by the remote core.</param>
		/// <returns>The exchange identifier</returns>
		IMessageId ResolveDeleted(FolderType folderType, ExchangeId messageKey);

		/// <summary>
		/// Gets the specified message object.
		/// </summary>
		/// <typeparam name="TMessage">The type of the message.</typeparam>
		/// <param name="folderType">Type of the folder.</param>
		/// <param name="id">The message identifier.</param>
		/// <returns>An interface implementing either IExchangeAppointment, IExchangeContact or IExchangeTask</returns>
		TMessage OpenMessage<TMessage>(FolderType folderType, ExchangeId id, bool isDelete = false) where TMessage : IExchangeMessage;
		
		/// <summary>
		/// Creates the specified message object.
		/// </summary>
		/// <typeparam name="TMessage">The type of the message.</typeparam>
		/// <param name="folderType">Type of the folder.</param>
		/// <returns>An interface implementing either IExchangeAppointment, IExchangeContact or IExchangeTask</returns>
		TMessage CreateMessage<TMessage>(FolderType folderType) where TMessage : IExchangeMessage;

		/// <summary>
		/// Deletes the message identified.
		/// </summary>
		/// <param name="folderType">Type of the folder.</param>
		/// <param name="id">The message identifier.</param>
		/// <returns><c>true</c> on success; otherwise, <c>false</c></returns>
		bool DeleteMessage(FolderType folderType, ExchangeId id);

		/// <summary>
		/// Finds all the messages between the dates supplied.
		/// </summary>
		/// <param name="startDate">The start date.</param>
		/// <param name="endDate">The end date.</param>
		/// <returns>A list of messages between the two dates supplied.</returns>
		List<ExchangeId> FindMessagesTimespan(FolderType folderType, DateTime startDate, DateTime endDate);

		/// <summary>
		/// Same range search, but returns recurring items that fall in the range.
		/// </summary>
		List<ExchangeId> FindMessagesTimespanRecurring(FolderType folderType, DateTime startDate, DateTime endDate);
	}
}
