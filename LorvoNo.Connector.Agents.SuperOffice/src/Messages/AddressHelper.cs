using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;


namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
    public static class AddressHelper
    {
        /// <summary>
        /// Returns a sorted set of addresses matching by one of the specified types.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="ownerId"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public static IEnumerable<Address> GetAddress(DataProvider provider, int ownerId, params int[] types)
        {
            // Keyed by type, so when an owner has several addresses of one type, the last one
            // enumerated wins.
            var priorityMap = new SortedDictionary<int, Address>();
            foreach (var address in provider.Catalog.Address.SelectOwner(ownerId))
            {
                // The break stops at the first matching type; an address is stored only once.
                foreach (var type in types)
                {
                    if (address.AtypeIdx == type)
                    {
                        priorityMap[type] = address;
                        break;
                    }
                }
            }
            // Results come out in the order the caller listed the types, so earlier types have
            // priority; types with no address are skipped.
            foreach (var type in types)
            {
                Address selected = null;
                if (priorityMap.TryGetValue(type, out selected)) yield return selected;
            }
        }

        /// <summary>
        /// Returns the first address matching one of the specified types.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="ownerId"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public static Address GetSingleAddress(DataProvider provider, int ownerId, params int[] types)
        {
            // Gives the address of the highest-priority type present, or null when none matches.
            foreach (var address in GetAddress(provider, ownerId, types)) return address;
            return null;
        }
    }
}
