/*
 * Contract for types whose values can be read and written by key.
 */
namespace CalbeNia.Extra.Patterns
{
    public interface IIndexable<TKey, TValue>
    {
        TValue this[TKey index] { get; set; }
    }
}
