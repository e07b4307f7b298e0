/*
 * Stores a keyed setting under the section held in the prefsection field. It compresses the value
 * first, then writes it through one of three paths chosen by the probed connection type. With a
 * manual override the pair goes to SetParameter. With NetServer it finds or creates a system-wide
 * user preference row and a linked text row, using search objects and dynamic rows built through
 * reflection. Otherwise it runs SQL directly against the USERPREFERENCE and TEXT tables. In both
 * database paths the preference row only records that its value is text, and the value itself sits
 * in a type 16 TEXT row whose owner_id is the preference's id.
 */
using LorvoNo.Licensing.Client;
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Security.Cryptography;

namespace LorvoNo.Licensing.Client.SuperOffice
{
    public partial class PlatformClient : IPlatformClient
    {
        public void SaveSetting(string key, string value)
        {
            // Compression happens before branching, so every storage path receives the compressed
            // text rather than the caller's original string.
            value = Data.DataStatics.CompressText(value);

            // Runs before the branch so that connectionType has been probed when it is read below.
            ProbeConnectionType();

            // Handle manual override
            if (connectionType == EConnectionType.MANUAL_OVERRIDE)
            {
                SetParameter(key, value);
                return;
            }

            else if (connectionType == EConnectionType.SO_NETSERVER)
            {
                // Look up the system wide user preference row for this key
                dynamic cs = Activator.CreateInstance(typeUserPreferenceRowCustomSearch);
                // The five restrictions are combined with AND, so only the row with deflevel 2,
                // maxlevel 5, owner 0 and matching section and key is returned.
                cs.RestrictionAnd(cs.TableInfo.Deflevel.Equal(GetDynArg(2)));
                cs.RestrictionAnd(cs.TableInfo.Maxlevel.Equal(GetDynArg(5)));
                cs.RestrictionAnd(cs.TableInfo.OwnerId.Equal(GetDynArg(0)));
                cs.RestrictionAnd(cs.TableInfo.Prefsection.Equal(GetDynArg(prefsection)));
                cs.RestrictionAnd(cs.TableInfo.Prefkey.Equal(GetDynArg(key)));
                dynamic upRow = UserPreferenceRow.GetFromCustomSearch(cs);

                // Do we have a row?
                if (upRow == null || upRow.IsNew)
                {
                    // Create user preference row - enum values are resolved through reflection
                    upRow = UserPreferenceRow.CreateNew();
                    upRow.SetDefaults();
                    // The enum type is looked up in the loaded core assembly at runtime, so the
                    // value is read with reflection instead of being referenced at compile time.
                    upRow.Deflevel = assemblySOCore.GetType("SuperOffice.Data.UserPreferenceDefLevel").GetField("SystemWide").GetValue(null);
                    upRow.Maxlevel = 5;
                    upRow.OwnerId = 0;
                    upRow.Prefsection = prefsection;
                    upRow.Prefkey = key;
                }
                // Set for new and existing rows alike; the actual value is stored separately in
                // the linked text row.
                upRow.Prefvalue = "text";
                // Saved before the text lookup because the text row is linked through this row's
                // UserpreferenceId.
                upRow.Save();

                // Look up the text row belonging to the preference
                dynamic csText = Activator.CreateInstance(typeTextRowCustomSearch);
                // Type 16 is the same literal that the SQL path uses for text rows.
                csText.RestrictionAnd(csText.TableInfo.Type.Equal(GetDynArg(16)));
                csText.RestrictionAnd(csText.TableInfo.OwnerId.Equal(GetDynArg(upRow.UserpreferenceId)));
                dynamic textRow = TextRow.GetFromCustomSearch(csText);

                // Does the text row exist?
                if (textRow == null || textRow.IsNew)
                {
                    // Create new row
                    textRow = TextRow.CreateNew();
                    textRow.SetDefaults();
                    textRow.Type = assemblySOCore.GetType("SuperOffice.Data.TextType").GetField("LongPreference").GetValue(null);
                    textRow.OwnerId = upRow.UserpreferenceId;
                }
                // Assigned on both the found and the newly created row, so an existing value is
                // overwritten.
                textRow.Text = value;
                textRow.Save();
            }
            else
            {
                // Single quotes are doubled so that the values can sit inside the quoted literals
                // of the formatted SQL below; null inputs stay null.
                string sqlSection = prefsection == null ? null : prefsection.Replace("'", "''");
                string sqlKey = key == null ? null : key.Replace("'", "''");
                string sqlValue = value == null ? null : value.Replace("'", "''");

                // Uses the same fixed deflevel, maxlevel and owner values as the NetServer search.
                // A null result is treated as no matching preference.
                ArrayList upRow = GetDbFirstRow(String.Format("SELECT userpreference_id FROM USERPREFERENCE WHERE deflevel = 2 AND maxlevel = 5 AND owner_id = 0 AND prefsection = '{0}' AND prefkey = '{1}'", sqlSection, sqlKey));
                if (upRow != null) // If userPreference exists
                {
                    // Select text row
                    ArrayList textRow = GetDbFirstRow(String.Format("SELECT text_id FROM TEXT WHERE type = 16 AND owner_id = {0}", (int)upRow[0]));
                    if (textRow != null) // If textRow exists
                    {
                        // Update row
                        using (IDbConnection conn = GetDbConnection())
                        {
                            using (IDbCommand cmd = conn.CreateCommand())
                            {
                                cmd.CommandText = String.Format("UPDATE TEXT SET text = '{0}' WHERE text_id = {1}", sqlValue, (int)textRow[0]);
                                cmd.ExecuteScalar();
                            }
                        }
                    }
                    else
                    {
                        // Create new row
                        using (IDbConnection conn = GetDbConnection())
                        {
                            using (IDbCommand cmd = conn.CreateCommand())
                            {
                                cmd.CommandText = String.Format("INSERT INTO TEXT (type, owner_id, text) VALUES (16, {0}, '{1}')", (int)upRow[0], sqlValue);
                                cmd.ExecuteScalar();
                            }
                        }
                    }
                }
                else
                {
                    // Create user preference
                    int userPreferenceId = 0;
                    using (IDbConnection conn = GetDbConnection())
                    {
                        using (IDbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO USERPREFERENCE (deflevel, maxlevel, owner_id, prefsection, prefkey, prefvalue) VALUES (2, 5, 0, '{0}', '{1}', '{2}')", sqlSection, sqlKey, "text");
                            // The scalar result of the insert is taken as the new preference id
                            // and becomes the owner_id of the text row inserted next.
                            userPreferenceId = (int)cmd.ExecuteScalar();
                        }
                    }

                    // Create text row
                    using (IDbConnection conn = GetDbConnection())
                    {
                        using (IDbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO TEXT (type, owner_id, text) VALUES (16, {0}, '{1}')", userPreferenceId, sqlValue);
                            cmd.ExecuteScalar();
                        }
                    }
                }
            }
        }
    }
}
