/*
 * Appointment message: the calendar fields plus all-day, busy status, location and exception
 * fields.
 */
using System;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface IAppointmentMessage : ICalendarMessage, IMessage
	{
		IField AllDayEvent { get; }
		IField BusyStatus { get; }
		IField Location { get; }
		IField Exception { get; }
	}
}
