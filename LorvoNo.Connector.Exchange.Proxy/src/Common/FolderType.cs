/*
 * Names the folders that sessions, change sets and messages are keyed by.
 */
namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public enum FolderType 
	{ 
		Task, 
		
		Calendar, 
		
		Contact, 
		
		Mail, 
		
		OutBox, 
		
		SentMail 
	};
}
