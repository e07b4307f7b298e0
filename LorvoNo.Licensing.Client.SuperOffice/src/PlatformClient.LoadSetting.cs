/*
 * Reads one stored setting by key from the source that ProbeConnectionType selects: a parameter
 * lookup, dynamic row searches through the platform's object types, or two direct database
 * queries. The last two paths first find a user preference row that matches fixed level and owner
 * values, prefsection and the key. That row's id then finds a text row holding the value. Any text
 * found is decompressed before it is returned, and a missing value yields null.
 */
using System;
using System.Collections;
using LorvoNo.Licensing.Data;

namespace LorvoNo.Licensing.Client.SuperOffice
{
    public partial class PlatformClient : IPlatformClient
    {
        public string LoadSetting(string key)
        {
            string item = null;
            // This must run first, since connectionType decides which of the three lookup paths
            // runs.
            ProbeConnectionType();
            if (connectionType == PlatformClient.EConnectionType.MANUAL_OVERRIDE)
            {
                item = (string)this.GetParameter(key);
            }
            else if (connectionType == PlatformClient.EConnectionType.SO_NETSERVER)
            {
                dynamic userPreferenceRowCustomSearch = Activator.CreateInstance(typeUserPreferenceRowCustomSearch);
                userPreferenceRowCustomSearch.RestrictionAnd(userPreferenceRowCustomSearch.TableInfo.Deflevel.Equal(GetDynArg((object)2)));
                userPreferenceRowCustomSearch.RestrictionAnd(userPreferenceRowCustomSearch.TableInfo.Maxlevel.Equal(GetDynArg((object)5)));
                userPreferenceRowCustomSearch.RestrictionAnd(userPreferenceRowCustomSearch.TableInfo.OwnerId.Equal(GetDynArg((object)0)));
                userPreferenceRowCustomSearch.RestrictionAnd(userPreferenceRowCustomSearch.TableInfo.Prefsection.Equal(GetDynArg(prefsection)));
                userPreferenceRowCustomSearch.RestrictionAnd(userPreferenceRowCustomSearch.TableInfo.Prefkey.Equal(GetDynArg(key)));
                dynamic userPreferenceRow = this.UserPreferenceRow.GetFromCustomSearch(userPreferenceRowCustomSearch);
                // A null or new row means no matching preference exists, so item stays null.
                if (userPreferenceRow != null && !userPreferenceRow.IsNew)
                {
                    dynamic streamTextSearch = Activator.CreateInstance(typeTextRowCustomSearch);
                    streamTextSearch.RestrictionAnd(streamTextSearch.TableInfo.Type.Equal(GetDynArg((object)16)));
                    // The preference id links the text row to the preference row found above.
                    streamTextSearch.RestrictionAnd(streamTextSearch.TableInfo.OwnerId.Equal(GetDynArg(userPreferenceRow.UserpreferenceId)));
                    dynamic textRow = this.TextRow.GetFromCustomSearch(streamTextSearch);
                    if (textRow != null && !textRow.IsNew)
                    {
                        item = textRow.Text;
                    }
                }
            }
            else
            {
                // Both strings go inside quotes in the query, so each passes through
                // EscapeSqlLiteral first.
                ArrayList dbFirstRow = GetDbFirstRow(string.Format("SELECT userpreference_id FROM USERPREFERENCE WHERE deflevel = 2 AND maxlevel = 5 AND owner_id = 0 AND prefsection = '{0}' AND prefkey = '{1}'", EscapeSqlLiteral(prefsection), EscapeSqlLiteral(key)));
                ArrayList dbFirstRow2 = dbFirstRow;
                if (dbFirstRow2 != null)
                {
                    // The first column of the first row is cast to int and used as the owner_id
                    // value.
                    dbFirstRow2 = GetDbFirstRow(string.Format("SELECT text FROM TEXT WHERE type = 16 AND owner_id = {0}", (int)dbFirstRow2[0]
                        ));
                    ArrayList list2 = dbFirstRow2;
                    if (list2 != null)
                    {
                        item = (string)list2[0];
                    }
                }
            }
           // Null is returned directly rather than passed to DecompressText.
           if (item == null)
           {
                return null;
           }
           return DataStatics.DecompressText(item);
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each quote keeps a value inside one SQL string literal, for example it's
            // becomes it''s; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
