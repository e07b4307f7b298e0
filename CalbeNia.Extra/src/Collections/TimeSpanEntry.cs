namespace CalbeNia.Extra.Collections
{
    using System;

    /// <summary>
    /// A value that held for a span of time.
    /// </summary>
    public class TimeSpanEntry<TType>
    {
        public TType Value { get; set; }

        public TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Value is the value that held for the duration TimeSpan.
        /// </summary>
        public TimeSpanEntry(TType value, TimeSpan timeSpan)
        {
            Value = value;
            TimeSpan = timeSpan;
        }

        public override string ToString()
        {
            // Written as span, then " :: ", then value.
            return TimeSpan + " :: " + Value;
        }
    }
}
