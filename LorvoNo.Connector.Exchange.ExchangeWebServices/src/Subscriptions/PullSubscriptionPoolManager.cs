/*
 * Maps each impersonated user id or delegated mailbox address to a pull subscription pool,
 * creating the pool on first lookup. Keys carry a kind prefix, so an impersonation id and a
 * delegation address with the same text get separate pools, and they are compared ignoring case.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// One pull subscription pool per impersonated user or delegated mailbox address
    /// </summary>
    public class PullSubscriptionPoolManager : IEnumerable<PullSubscriptionPool>
    {
        private readonly Dictionary<string, PullSubscriptionPool> _pools = new Dictionary<string, PullSubscriptionPool>(System.StringComparer.OrdinalIgnoreCase);

        public PullSubscriptionPool this[ImpersonatedUserId impersonater]
        {
            get { return GetPool("impersonation:" + impersonater.Id); }
        }

        public PullSubscriptionPool this[Mailbox delegation]
        {
            // Every null mailbox yields the same key, so all such lookups share one pool.
            get { return GetPool("delegation:" + (delegation == null ? string.Empty : delegation.Address)); }
        }

        public int Count { get { lock (_pools) return _pools.Count; } }

        private PullSubscriptionPool GetPool(string key)
        {
            lock (_pools)
            {
                PullSubscriptionPool pool;
                // Lookup and insert happen under one lock, so concurrent callers asking for the
                // same key receive the same pool.
                if (!_pools.TryGetValue(key, out pool))
                {
                    pool = new PullSubscriptionPool();
                    _pools.Add(key, pool);
                }
                return pool;
            }
        }

        public IEnumerator<PullSubscriptionPool> GetEnumerator()
        {
            // The values are copied under the lock, so callers can iterate while other threads add
            // pools.
            lock (_pools) return new List<PullSubscriptionPool>(_pools.Values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
