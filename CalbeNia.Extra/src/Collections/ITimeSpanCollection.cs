namespace CalbeNia.Extra.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Receives each entry, or a trimmed copy, found by IterateThroughSpan.
    /// </summary>
    public delegate void ValueDelegate<TType>(TimeSpanEntry<TType> value);

    /// <summary>
    /// Interface for time span collection.
    /// </summary>
    public interface ITimeSpanCollection<TType> : IEnumerable
    {
        /// <summary>
        /// Average this object.
        /// </summary>
        ///
        /// <returns>A TType.</returns>
        TType Average();
        /// <summary>
        /// Average the specified span from end.
        /// </summary>
        ///
        /// <param name="spanFromEnd">The span from end.</param>
        ///
        /// <returns>A TType.</returns>
        TType Average(TimeSpan spanFromEnd);
        /// <summary>
        /// Average the specified start and span.
        /// </summary>
        ///
        /// <param name="start">The start.</param>
        /// <param name="span"> The span.</param>
        ///
        /// <returns>A TType.</returns>
        TType Average(TimeSpan start, TimeSpan span);
        /// <summary>
        /// Clears this object to its blank/initial state.
        /// </summary>
        void Clear();
        /// <summary>
        /// Iterate through span.
        /// </summary>
        ///
        /// <param name="start">         The start.</param>
        /// <param name="span">          The span.</param>
        /// <param name="valueDelegate"> The value delegate.</param>
        void IterateThroughSpan(TimeSpan start, TimeSpan span, ValueDelegate<TType> valueDelegate);
        /// <summary>
        /// Gets the total span.
        /// </summary>
        ///
        /// <value>The total span.</value>
        TimeSpan TotalSpan { get; }
    }
}
