/*
 * Attribute for properties that carries a canonical name and a description as public fields.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldDescriptor:Attribute
    {
        public string CanonicalName;
        public string Description;
    }
}
