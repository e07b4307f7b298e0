using System.Linq;
using System.Reflection;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.UserDefinedFields
{
    /// <summary>
    /// Reads a person's user-defined field: udeffield.column_id falls in one of the ranges below,
    /// which names the column of udpersonsmall (userdef_id) or udpersonlarge (userdef2_id).
    /// </summary>
    public static class UserDefinedFieldProvider
    {
        private static readonly UserDefinedFieldRange[] Ranges =
        {
            new UserDefinedFieldRange("udpersonsmall", "long", 1, 10, 1, 10),
            new UserDefinedFieldRange("udpersonsmall", "double", 1, 3, 11, 13),
            new UserDefinedFieldRange("udpersonsmall", "string", 1, 12, 14, 25),
            new UserDefinedFieldRange("udpersonlarge", "long", 1, 50, 26, 75),
            new UserDefinedFieldRange("udpersonlarge", "double", 1, 7, 76, 82),
            new UserDefinedFieldRange("udpersonlarge", "string", 1, 37, 83, 119),
        };

        /// <summary>Returns null when the field, its column or the person's row is unknown.</summary>
        public static object GetFieldValue(DataProvider provider, int fieldId, int userdefId, int userdef2Id)
        {
            var field = provider.Catalog.Udeffield.SelectOne(fieldId);
            if (field == null)
                return null;

            var range = Ranges.FirstOrDefault(r => field.ColumnId >= r.BeginCode && field.ColumnId <= r.EndCode);
            if (range == null)
                return null;

            var definition = new UserDefinedFieldDefinition(range, field.ColumnId);
            object row = definition.IsSecondBaseKey() ? (object)provider.Catalog.Udpersonlarge.SelectOne(userdef2Id) : provider.Catalog.Udpersonsmall.SelectOne(userdefId);
            if (row == null)
                return null;

            var property = row.GetType().GetProperty(definition.Column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null ? null : property.GetValue(row, null);
        }
    }
}
