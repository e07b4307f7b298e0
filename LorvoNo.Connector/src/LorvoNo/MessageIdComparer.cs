/*
 * Equality comparer that treats two message ids as equal when their extended key bytes match, so
 * ids can key hash-based collections by content.
 */
using LorvoNo.Connector;
using System.Collections.Generic;

namespace LorvoNo
{
    public class MessageIdComparer:IEqualityComparer<IMessageId>
    {
        public bool Equals(IMessageId xId, IMessageId yId)
        {
            var x  = xId.ExtendedKey.Value;
            var y = yId.ExtendedKey.Value;
            // Keys of different lengths can never match, and this check also lets the loop index
            // both arrays.
            if (x.Length != y.Length)
            {
                return false;
            }

            for (int i=0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }

            return true;
        }

        public int GetHashCode(IMessageId obj)
        {
            int result = 0;

            for (int i = 0; i < obj.ExtendedKey.Value.Length; i++)
            {
                // Polynomial hash over the bytes: for {1, 2} the result is 0*37+1 = 1, then 1*37+2
                // = 39; long keys wrap silently in the default unchecked context.
                result = result*37 + obj.ExtendedKey.Value[i];
            }

            return result;
        }
    }
}
