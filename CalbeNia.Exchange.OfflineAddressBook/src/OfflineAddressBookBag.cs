/*
 * Holds one parsed record as property id to value, with the header's total record count attached.
 */
using System.Collections.Generic;

namespace CalbeNia.Exchange.OfflineAddressBook
{
    public class OfflineAddressBookBag : Dictionary<uint, object>
    {
        public int TotalRecords { get; set; }

        /// <summary>
        /// On a missing key this returns false with default(TModel). A stored value of another type
        /// throws InvalidCastException.
        /// </summary>
        public bool TryGetValue<TModel>(uint key, out TModel value)
        {
            value = default(TModel);
            object oValue;
            if (base.TryGetValue(key, out oValue))
            {
                value = (TModel)oValue;
                return true;
            }
            return false;
        }
    }
}
