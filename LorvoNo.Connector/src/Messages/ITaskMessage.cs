/*
 * Extends calendar messages with task fields for completion flag, completion date, provider source
 * and exception.
 */
using System;

using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface ITaskMessage: ICalendarMessage
	{
		IField Completed { get; }
		IField CompletedDate { get; }
		IField ProviderSource { get; }
		IField Exception { get; }
	}
}
