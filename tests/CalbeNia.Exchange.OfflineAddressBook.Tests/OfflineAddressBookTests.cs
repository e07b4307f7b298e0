/*
 * Writes small OAB v4 full-details files into memory and reads them back through the reader and
 * the parser. AddressBook lays out a header whose third word is the record count, an attribute
 * table built from RecordProperties and an empty header record. Each record follows as a presence
 * bitmap and one null-terminated UTF-8 string per present value. The second test writes such a
 * file by hand to cover an encoded integer and a multi-valued string.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CalbeNia.Exchange.OfflineAddressBook;
using Xunit;

namespace CalbeNia.Exchange.OfflineAddressBook.Tests
{
    public class OfflineAddressBookTests
    {
        /// <summary>
        /// Each tag holds the property id in its high 16 bits and the MAPI type in its low 16, so
        /// DisplayName is id 0x3001 of string type 0x001E.
        /// </summary>
        private const uint DisplayName = 0x3001001E, Alias = 0x39FE001E, Account = 0x3003001E, Surname = 0x3A11001F;
        private static readonly uint[] RecordProperties = { DisplayName, Alias, Account, Surname };

        // An uncompressed OAB v4 full details file: header, attribute tables, then the records,
        // each with its presence bitmap.
        private static Stream AddressBook(params string[][] records)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0x20u); w.Write(1u); w.Write((uint)records.Length); w.Write(0u);
            w.Write(0u);
            w.Write((uint)RecordProperties.Length);
            foreach (var p in RecordProperties) { w.Write(p); w.Write(0u); }
            w.Write(4u); // header record: no attributes
            foreach (var values in records)
            {
                w.Write(0u);
                byte bitmap = 0;
                for (int i = 0; i < values.Length; i++)
                    if (values[i] != null) bitmap |= (byte)(0x80 >> i);
                w.Write(bitmap);
                for (int i = 0; i < values.Length; i++)
                    if (values[i] != null) { w.Write(Encoding.UTF8.GetBytes(values[i])); w.Write((byte)0); }
            }
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void GetContactsTurnsUserRecordsIntoContactsAndSkipsThoseWithoutNameOrAlias()
        {
            var book = AddressBook(
                new[] { "Ann Berg", "ann@example.test", "/o=Org/cn=ann", "Berg" },
                new[] { null, "room@example.test", "/o=Org/cn=room", null },
                new[] { "No Mail", null, "/o=Org/cn=nomail", null },
                new[] { "Bob Dahl", "bob@example.test", null, "Dahl" });

            var reader = new OfflineAddressBookReader(null, "http://127.0.0.1/OAB/", "u", "p", "d");
            List<OfflineAddressBookContact> contacts = reader.GetContacts(book).ToList();

            // The room has no display name and "No Mail" has no alias, so both are dropped, while
            // Bob is kept without an account.
            Assert.Equal(new[] { "Ann Berg", "Bob Dahl" }, contacts.Select(c => c.DisplayName));
            Assert.Equal("ann@example.test", contacts[0].Email);
            Assert.Equal("ann@example.test", contacts[0].AccountName);
            Assert.Equal("/o=Org/cn=ann", contacts[0].ExchangeAccount);
            Assert.Equal("Dahl", contacts[1].LastName);
            Assert.Null(contacts[1].ExchangeAccount);
            // TotalRecords is the file's record count of four, the skipped records included.
            Assert.Equal(4, contacts[0].TotalRecords);
        }

        [Fact]
        public void ParserReadsEncodedIntegersAndMultiValuedStrings()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0x20u); w.Write(1u); w.Write(1u); w.Write(0u);
            w.Write(0u);
            // Two attributes: type 0x0003 is an integer and 0x101F a multi-valued Unicode string,
            // with ids 0x3A4D and 0x800F.
            w.Write(2u); w.Write(0x3A4D0003u); w.Write(0u); w.Write(0x800F101Fu); w.Write(0u);
            w.Write(4u);
            w.Write(0u); w.Write((byte)0xC0);
            // The lead byte 0x82 has its top bit set and a low part of 2, the count of bytes that
            // follow, read low byte first: 0x34 then 0x12 gives 0x1234.
            w.Write((byte)0x82); w.Write((byte)0x34); w.Write((byte)0x12);   // 0x1234 in two bytes
            w.Write((byte)2); w.Write(Encoding.UTF8.GetBytes("smtp:a@x")); w.Write((byte)0);
            w.Write(Encoding.UTF8.GetBytes("X500:/o=a")); w.Write((byte)0);
            ms.Position = 0;

            var bags = new OfflineAddressBookParser(ms).Parse().ToList();

            // Parse yields the header record's bag first, so the data record is bags[1], and each
            // bag is keyed by property id.
            Assert.Equal(2, bags.Count);
            Assert.Equal(0x1234u, bags[1][0x3A4D]);
            Assert.Equal(new[] { "smtp:a@x", "X500:/o=a" }, (string[])bags[1][0x800F]);
        }
    }
}
