/*
 * Field set shared by calendar-style messages: identity and origin, subject, body and time span,
 * reminder and sensitivity, company, person and project details, linked contacts and recurrence
 * data. Each property is an IField whose Value is read from and written to the value source of the
 * last element in that field's pipeline, so any property may yield null. Field.IsAvailable tests
 * both the field and its value. A write throws NotImplementedException when that source has no
 * response delegate.
 */
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface ICalendarMessage : IMessage
	{
		IField SourceFolder { get; }
		IField SourceUser { get; }
		IField MessageHash { get; }
		IField Id { get; }
		IField ExternalId { get; }
		IField IsRecurring { get; }
		IField IsExpandedRecurringInstance { get; }
		IField ExpandedRecurrenceIdentifier { get; }

		IField Subject { get; }
		IField SubjectIsGenerated { get; }
		IField Body { get; }
		IField Start { get; }
		IField End { get; }
		IField Sensitivity { get; }
		IField ReminderSet { get; }
		IField ReminderMinutesBeforeStart { get; }
		IField Categories { get; }
		IField CompanyName { get; }
		IField CompanyPhone { get; }
		IField CompanyDialInPrefix { get; }
		IField CompanyInterAreaPrefix { get; }
		IField CompanyStreet { get; }
		IField CompanyStreet2 { get; }
		IField CompanyStreet3 { get; }
		IField CompanyPostalCode { get; }
		IField CompanyCity { get; }
		IField CompanyCounty { get; }
		IField CompanyEmail { get; }
		IField Department { get; }
		IField Country { get; }
		IField Participants { get; }
		IField PersonTitle { get; }
		IField PersonFirstName { get; }
		IField PersonMiddleName { get; }
		IField PersonLastName { get; }
		IField PersonPhone { get; }
		IField PersonMobilePhone { get; }
		IField PersonFullName { get; }
		IField PersonDialInPrefix { get; }
		IField PersonInterAreaPrefix { get; }
		IField PersonEmail { get; }
		IField TaskName { get; }
		IField ProjectName { get; }
		IField ProjectNumber { get; }
		IField ContactId { get; }
		IField PersonId { get; }
		IField LinkedContacts { get; }
		IField RecurrencePattern { get; }
		IField RecurrenceOriginalDate { get; }
		IField RecurrenceClose { get; }
	}
}
