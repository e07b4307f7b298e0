using System;

namespace CalbeNia.Journalling
{
    /// <summary>
    /// Defines the type of a single record column.
    /// </summary>
    public enum JournalRecordColumnType
    {
        /// <summary>
        /// The provider maps these members to SQL types and DbType values, so a new member needs
        /// handling in both mappings.
        /// </summary>
        Integer,
        String,
        Binary
    }
}
