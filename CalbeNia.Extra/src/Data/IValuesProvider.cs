/*
 * Read-only indexed sequence of values that also reports its minimum, maximum and length.
 */
namespace CalbeNia.Extra.Data
{
    using System.Collections.Generic;

    public interface IValuesProvider<TType> : IEnumerable<TType>
    {
        TType MaxValue { get; }
        TType MinValue { get; }
        int Length { get; }

        TType this[int index] { get; }
    }
}
