/*
 * Builds a customer record for the licensed installation, taking its data from the source that
 * ProbeConnectionType selects. Under manual override it returns a stored parameter object, but
 * only if that object is customer data. Under the NetServer connection it reads the serial number,
 * the company name and the owner contact's address, country, first email and first URL. Otherwise
 * it reads saved settings and queries the database tables directly. Every path ends by setting the
 * platform vendor id.
 */
using System;
using System.Collections;
using LorvoNo.Licensing.Data;

namespace LorvoNo.Licensing.Client.SuperOffice
{
	public partial class PlatformClient : IPlatformClient
	{
        /// <summary>
        /// Fields are filled only when their lookup returns data, so a source that yields nothing
        /// gives a record that holds just the vendor id.
        /// </summary>
        public LorvoNo.Licensing.Data.CustomerData GetCustomer()
        {
            LorvoNo.Licensing.Data.CustomerData c = new LorvoNo.Licensing.Data.CustomerData();

            // Must run first, because connectionType is read right after it and decides which
            // branch fills the record.
            ProbeConnectionType();

            if (connectionType == EConnectionType.MANUAL_OVERRIDE)
            {
                // A missing or wrongly typed parameter leaves the empty record in place instead of
                // failing the cast.
                if (GetParameter(EConnectionType.MANUAL_OVERRIDE.ToString()) is LorvoNo.Licensing.Data.CustomerData) {
                    c = (LorvoNo.Licensing.Data.CustomerData)GetParameter(EConnectionType.MANUAL_OVERRIDE.ToString());
                }
            }
            else if (connectionType == EConnectionType.SO_NETSERVER)
            {
                c.identifier1 = SoDatabase.SerialNumber.GetCurrent();
                c.name = SoDatabase.CompanyName.GetCurrent();
                // admin is dynamic, so the member names below are bound at run time, and a missing
                // member throws there.
                dynamic admin = Contact.GetFromIdxContactId(SoDatabase.OwnerContactId.GetCurrent());

                if (admin != null)
                {
                    if (! (admin.PostalAddress == null))
                    {
                        c.address1 = admin.PostalAddress.Address1;
                        c.address2 = admin.PostalAddress.Address2;
                        c.address3 = admin.PostalAddress.Address3;
                        c.zipcode = admin.PostalAddress.Zipcode;
                        c.city = admin.PostalAddress.City;
                        c.state = admin.PostalAddress.State;
                        c.county = admin.PostalAddress.County;
                    }
                    if (! (admin.Country == null))
                    {
                        c.country = admin.Country.EnglishName;
                    }
                    // Failures while reading email or URL are swallowed, so the record keeps the
                    // address fields already set.
                    try
                    {
                        if (!(admin.Emails == null))
                        {
                            if (admin.Emails.Count > 0)
                            {
                                // Only the first entry of each list is used.
                                c.email = admin.Emails[0].EmailAddress;
                            }
                        }
                        if ( !(admin.Urls == null))
                        {
                            if (admin.Urls.Count > 0)
                            {
                                c.website = admin.Urls[0].UrlAddress;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }
            else
            {
                c.identifier1 = LoadSetting(prefkeySOSerialNumber);
                // Convert.ToInt32 throws on non-numeric text, and a null setting gives 0.
                int ownerId = Convert.ToInt32(LoadSetting(prefkeySOOwnerContactId));
                ArrayList rd;
                rd = GetDbFirstRow(string.Format("SELECT name, department, country_id FROM CONTACT WHERE contact_id = {0}", ownerId));
                if (rd != null)
                {
                    c.name = (string)rd[0];
                    // The department is appended after a space, for example "Acme" and "Sales"
                    // give "Acme Sales". A blank department is skipped.
                    if (!string.IsNullOrWhiteSpace((string)rd[1])) {
                        c.name = c.name + " " + (string)rd[1];
                    }

                    // The country_id is read from the contact row before rd is overwritten by the
                    // country lookup.
                    rd = GetDbFirstRow(string.Format("SELECT english_name FROM COUNTRY WHERE country_id = {0}", (int)rd[2]));
                    if (rd != null)
                    {
                        c.country = (string)rd[0];
                    }
                }
                // atype_idx = 1 restricts the lookup to one address type, and only the first
                // matching row is used.
                rd = GetDbFirstRow(string.Format("SELECT address1, address2, address3, zipcode, city, state, county FROM ADDRESS WHERE owner_id = {0} AND atype_idx = 1", ownerId));
                if (rd != null)
                {
                    c.address1 = (string)rd[0];
                    c.address2 = (string)rd[1];
                    c.address3 = (string)rd[2];
                    c.zipcode = (string)rd[3];
                    c.city = (string)rd[4];
                    c.state = (string)rd[5];
                    c.county = (string)rd[6];
                }
				try
				{
					// ORDER BY rank puts the lowest rank first, and that first row becomes the
					// email.
					rd = GetDbFirstRow(string.Format("SELECT email_address FROM EMAIL WHERE contact_id = {0} ORDER BY rank", ownerId));
					if (rd != null)
					{
						c.email = (string)rd[0];
					}
					rd = GetDbFirstRow(string.Format("SELECT url_address FROM URL WHERE contact_id = {0} ORDER BY rank", ownerId));
					if (rd != null)
					{
						c.website = (string)rd[0];
					}
				}
				catch (Exception)
				{
			    }

            }

            // Runs after every branch and overwrites any vendor id that the manual override object
            // carried.
            c.vendor_id_platform = GetPlatformVendor().vendor_id;

            return c;
        }

	}
}
