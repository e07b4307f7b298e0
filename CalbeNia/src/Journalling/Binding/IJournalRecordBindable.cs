/*
 * Marks an object that carries the identifier of its journal record.
 */
using CalbeNia.Journalling;

namespace CalbeNia.Journalling.Binding
{
    public interface IJournalRecordBindable
    {
        long JournalRecordId { get; set; }
    }
}
