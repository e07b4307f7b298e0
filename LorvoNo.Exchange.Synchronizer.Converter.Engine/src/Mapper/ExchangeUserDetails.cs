/*
 * Holds a user's name, account and email, and also acts as an equality comparer that treats two
 * users as equal when their ExchangeAccount strings match, ignoring the other fields.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    using System;
    using System.Collections.Generic;

    public class ExchangeUserDetails : IEqualityComparer<ExchangeUserDetails>
    {
        public string DisplayName { get; set; }

        public string ExchangeAccount { get; set; }

        public string Email { get; set; }

        public string AccountName { get; set; }

        public bool Equals(
            ExchangeUserDetails x,
            ExchangeUserDetails y)
        {
            // Both arguments must be non-null.
            return x.ExchangeAccount == y.ExchangeAccount;
        }

        public int GetHashCode(
            ExchangeUserDetails obj)
        {
            return obj.ExchangeAccount.GetHashCode();
        }
    }
}
