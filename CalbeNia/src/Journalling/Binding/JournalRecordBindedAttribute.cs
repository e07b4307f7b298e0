/*
 * Marks a property for journal binding; SerializeAsXml stores its value as an XML string.
 */
using System;

namespace CalbeNia.Journalling.Binding
{
    [AttributeUsage(AttributeTargets.Property)]
    public class JournalRecordBindedAttribute : Attribute
    {
        public bool SerializeAsXml
        {
            get;
            set;
        }
    }
}
