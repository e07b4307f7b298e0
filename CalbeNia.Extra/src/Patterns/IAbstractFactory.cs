/*
 * Factory contract that creates an instance of TCreate chosen by a key.
 */
namespace CalbeNia.Extra.Patterns
{
    public interface IAbstractFactory<TCreate, TKey>
    {
        TCreate Create(TKey id);
    }
}
