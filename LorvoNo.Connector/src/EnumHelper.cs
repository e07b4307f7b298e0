using System;
using System.Linq;

namespace LorvoNo.Connector
{
    public static class EnumHelper
    {
        /// <summary>
        /// For certain cache like structure the array based on value lookup is by far the fastes solution.
        /// So during initialization we set the size of the array to the highest enum value.
        /// It assumes that the enum has continous values
        /// So that it doesnt waste to much memory
        /// </summary>
        public static int GetHighestValue(Type enumType)
        {
            // Starting at zero means an empty or all-negative enum yields 0; the result is the
            // highest value, not a count.
            int max = 0;
            // Unboxing to int needs an int-based enum; other underlying types throw
            // InvalidCastException.
            foreach (int item in Enum.GetValues(enumType))
            {
                max = Math.Max(max, item);
            }
            return max;
        }
    }
}
