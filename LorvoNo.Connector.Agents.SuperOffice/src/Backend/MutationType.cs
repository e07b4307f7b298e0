/*
 * The four kinds of change that dispatchers distinguish for a record.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public enum MutationType
    {
        Deleted,
        Moved,
        Added,
        Changed
    }
}
