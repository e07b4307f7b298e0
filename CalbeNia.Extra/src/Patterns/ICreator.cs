/*
 * Contract for an object that produces a new TType without arguments.
 */
namespace CalbeNia.Extra.Patterns
{
    public interface ICreator<TType>
    {
        TType Create();
    }
}
