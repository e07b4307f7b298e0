/*
 * Describes one table column as a name, one of four value types and a length. Create builds a
 * field in one expression, and DictionaryManager.CreateTable later maps the type onto the SDK's
 * field types and may replace the length.
 */
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DictionarySDK
{
    /// <summary>
    /// CreateTable casts any value other than these four straight to the SDK field type by number.
    /// </summary>
    public enum DictionaryFieldType
    {
        Integer = 1,
        String = 2,
        Float = 3,
        DateTime = 4,
    }

    public class DictionaryField
    {
        string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        DictionaryFieldType type;

        public DictionaryFieldType Type
        {
            get { return type; }
            set { type = value; }
        }

        int length;

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public static DictionaryField Create(string name, DictionaryFieldType type, int length)
        {
            return new DictionaryField()
            {
                name = name,
                type = type,
                length = length
            };
        }
    }
}
