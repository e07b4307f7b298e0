/*
 * Base of every message view: identifiers, version info, integer custom fields and Save. Because
 * it is IDisposable, an opened message should be disposed after use.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.Proxy.Messages
{
	public interface IExchangeMessage : IDisposable
	{
		ExchangeId Id { get; }

		IMessageId MessageId { get; }
	
		ExchangeChangeId ChangeId { get; }
	
		ExchangeId ChangeKey { get; }

		ExchangeId SourceKey { get; }

		void SetCustomField(string fieldName, int value);
		
		int GetCustomField(string fieldName);

		void Save();
	}
}
