/*
 * Plain data holder that GetContacts fills from one record bag. TotalRecords repeats the header
 * count shared by every contact.
 */
namespace CalbeNia.Exchange.OfflineAddressBook
{
    public class OfflineAddressBookContact
    {
        public string AccountName { get; set; }
        public string ExchangeAccount { get; set; }
        public string[] ExchangeAccountAliases { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string Email { get; set; }

        public int TotalRecords { get; set; }
    }
}
