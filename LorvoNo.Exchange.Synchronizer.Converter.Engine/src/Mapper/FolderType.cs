/*
 * Names the kinds of mailbox folder that the mapper tells apart.
 */
using System;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
	public enum FolderType
	{
		Task,
		Calendar,
		Contact,
		Mail,
		OutBox,
		SentMail
	}
}
