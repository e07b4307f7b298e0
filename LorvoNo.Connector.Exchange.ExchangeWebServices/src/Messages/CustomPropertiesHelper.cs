/*
 * Declares the extended MAPI property definitions read from Exchange items, plus extension methods
 * that check for a property and read it as a requested type. CustomPropertyDefinitions builds
 * Integer-typed named properties from the CustomProperties names under the CustomSetId property
 * set. GetExtendedProperty reads a value through TryGetProperty. It then parses enums, casts
 * directly, wraps a lone element into an array, or falls back to Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
    public static class CustomPropertiesHelper
    {
        /// <summary>
        /// Property-set GUID shared by every definition that CustomPropertyDefinitions builds, so
        /// changing it changes which named properties are found on items.
        /// </summary>
        public static Guid CustomSetId = new Guid("D077EB36-52B7-48B7-B5CA-F72FAC1D3A31");
        /// <summary>
        /// Each name becomes one named property, and every one is typed Integer whatever its name
        /// suggests.
        /// </summary>
        public static readonly string[] CustomProperties = new string[] { "ContactId", "PersonId", "ExternalId", "SubjectIsGenerated", "OriginalFromSuperOffice" };
        public static ExtendedPropertyDefinition AppointmentIsRecurring = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33315, MapiPropertyType.Boolean);
        public static ExtendedPropertyDefinition ClipStart = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33333, MapiPropertyType.SystemTime);
        public static ExtendedPropertyDefinition ClipEnd = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33334, MapiPropertyType.SystemTime);
        public static ExtendedPropertyDefinition ContactLinkName = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Common, 34182, MapiPropertyType.String);
        public static ExtendedPropertyDefinition Contacts = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Common, 34106, MapiPropertyType.StringArray);
        public static ExtendedPropertyDefinition ContactLinkEntry = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Common, 34181, MapiPropertyType.Binary);
        public static ExtendedPropertyDefinition RecurrencePattern = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33302, MapiPropertyType.Binary);
        public static ExtendedPropertyDefinition TimeZoneData = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33331, MapiPropertyType.Binary);
        public static ExtendedPropertyDefinition DisplayNamePrefix = new ExtendedPropertyDefinition(14917, MapiPropertyType.String);
        public static ExtendedPropertyDefinition Title = new ExtendedPropertyDefinition(14871, MapiPropertyType.String);
        public static ExtendedPropertyDefinition Body = new ExtendedPropertyDefinition(4096, MapiPropertyType.String);
        public static ExtendedPropertyDefinition HtmlBody = new ExtendedPropertyDefinition(4115, MapiPropertyType.Binary);
        public static readonly ExtendedPropertyDefinition PidLidResponseStatus = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 33304, MapiPropertyType.Integer);

        public static ExtendedPropertyDefinition[] CustomPropertyDefinitions
        {
            get
            {
                // Builds a new array of new definitions on every read of the property.
                return CustomProperties.Select(property => new ExtendedPropertyDefinition(CustomSetId, property, MapiPropertyType.Integer)).ToArray();
            }
        }

        public static bool HasProperty(this Item item, PropertyDefinitionBase propertyDefinition)
        {
            object value;
            // Only the presence of the property matters here, so the fetched value is discarded.
            return item.TryGetProperty(propertyDefinition, out value);
        }

        /// <summary>
        /// A missing property yields default(T) unless throwOnNotFound is true, in which case
        /// KeyNotFoundException is thrown.
        /// </summary>
        public static T GetExtendedProperty<T>(this Item item, ExtendedPropertyDefinition propertyDefinition, bool throwOnNotFound = false)
        {
            if (typeof(T).IsEnum)
            {
                object value;

                if (!item.TryGetProperty(propertyDefinition, out value))
                {
                    if (throwOnNotFound) throw new KeyNotFoundException("Unable to locate extended property on item");
                    return default(T);
                }

                // Parses the value's string form, so a stored member name or a number both work; a
                // stored integer 2 becomes "2", which maps to the member whose value is 2.
                var enumValue = (T)Enum.Parse(typeof(T), value.ToString());
                // Enum.Parse accepts numbers that match no member, such as "7" for an enum without
                // a 7, so this check turns such values into a KeyNotFoundException.
                if (!Enum.IsDefined(typeof(T), enumValue))
                {
                    throw new KeyNotFoundException(string.Format("Unknown enum value returned: {0} - {1}", typeof(T).Name, enumValue));
                }
                return enumValue;
            }
            else
            {
                object value;

                if (!item.TryGetProperty(propertyDefinition, out value))
                {
                    if (throwOnNotFound) throw new KeyNotFoundException("Unable to locate extended property on item");
                    return default(T);
                }

                if (value is T)
                    return (T)value;

                // Handles a single stored element when T is an array of that element's type. With
                // T as string[] and a stored "x", the result is a one-element string[] holding
                // "x".
                if (typeof(T).IsArray && value != null && value.GetType() == typeof(T).GetElementType())
                {
                    var array = Array.CreateInstance(typeof(T).GetElementType(), 1);
                    array.SetValue(value, 0);
                    return (T)(object)array;
                }

                // Last resort for any other pair of types; Convert.ChangeType throws when the
                // value cannot be converted to T.
                return (T)Convert.ChangeType(value, typeof(T));
            }
        }
    }
}
