/*
 * Contract for getting and setting a value associated with an input.
 */
namespace CalbeNia.Extra.Patterns
{
    public interface IValueRetriever<TValue, TInput>
    {
        TValue Get(TInput input);
        void Set(TInput input, TValue value);
    }
}
