using System;
using LorvoNo.Connector;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using ContextBase = LorvoNo.Connector.Agents.SuperOffice.Messages.AppointmentMessageContextBase;

namespace LorvoNo.Synchronizer.Core
{
    /// <summary>
    /// The external subject line of the appointments and tasks the SuperOffice agent sends, as its source user's
    /// SuperOffice CRM settings choose it: "&lt;Company&gt; &lt;Person&gt; &lt;Phone Number&gt; &lt;Task Type&gt;" (the task
    /// type first with TaskFirst), "&lt;250 Characters of App. or Task Text&gt;", "&lt;Task Type&gt; &lt;First line of App.
    /// or Task&gt;", or the custom format made of those fields.
    /// </summary>
    public static class ExternalSubject
    {
        /// <summary>The SuperOffice agent's MessageInitialize: the subject is built when it is first read.</summary>
        public static void Initialize(IDataAgent agent, IMessage message)
        {
            var calendar = message as ICalendarMessage;
            if (calendar == null || !calendar.SourceUser.IsAvailable())
                return;
            var settings = calendar.SourceUser.Value.GetDirect<UserConfig>().SuperOfficeSIXSettings;
            // Built once, when first read, as the message contexts keep their own lookups.
            var subject = new Lazy<string>(() => Build(calendar, settings));
            calendar.Subject.Pipeline.AddElement(new DelegatedValueElementSource("value", () => string.IsNullOrEmpty(subject.Value) ? null : new DataValue(subject.Value)));
            calendar.SubjectIsGenerated.Pipeline.AddElement(new DelegatedValueElementSource("value", () => new DataValue(!string.IsNullOrEmpty(subject.Value))));
        }

        private static string Build(ICalendarMessage message, SuperOfficeSIXSettings settings)
        {
            string body = Read(message.Body) ?? string.Empty;
            string taskType = Read(message.TaskName);
            string phone = Read(message.PersonPhone);
            if (string.IsNullOrEmpty(phone))
                phone = Read(message.CompanyPhone);
            string person = ContextBase.AppendValue(ContextBase.AppendValue(Read(message.PersonFirstName), Read(message.PersonMiddleName)), Read(message.PersonLastName));
            string firstLine = body.Split(new[] { '\r', '\n' }, 2)[0];
            string text = body.Length > 250 ? body.Substring(0, 250) : body;

            if (settings.SubjectType1)
            {
                string subject = ContextBase.AppendValue(ContextBase.AppendValue(Read(message.CompanyName), person), phone);
                return settings.TaskFirst ? ContextBase.AppendValue(taskType, subject) : ContextBase.AppendValue(subject, taskType);
            }
            if (settings.SubjectType2)
                return text;
            if (settings.SubjectType3)
                return ContextBase.AppendValue(taskType, firstLine);
            if (settings.SubjectType4)
                return settings.SubjectFormatText.Replace("<Company>", Read(message.CompanyName)).Replace("<Person>", person).Replace("<Phone Number>", phone)
                    .Replace("<Task Type>", taskType).Replace("<First line of App. or Task>", firstLine).Replace("<250 Characters of App. or Task Text>", text).Trim();
            return null;
        }

        private static string Read(IField field)
        {
            return field.IsAvailable() ? field.Value.String : null;
        }
    }
}
