/*
 * Turns a set of database settings, a command and two flags into one string and back. Save encodes
 * each value as UTF-8 and then Base64 and joins the nine pieces with '|' in a fixed order. Load
 * splits on '|', decodes each piece and assigns it by position, so both methods must keep the same
 * order. Base64 text never contains '|', so values that contain pipes still round-trip.
 */
using System;
using System.Linq;
using System.Text;

namespace LorvoNo.Synchronizer.Configuration
{
	public class StartupParameters
	{
        public string DatabaseDSN;
        public string DatabasePrefix;
        public string DatabaseUID;
        public string DatabasePWD;
        public string DatabaseServer;
        public string DatabaseName;
        public string Command;
        public bool IsSeven;
        public bool Is81;

        /// <summary>
        /// Load a serialized set of parameters, as created with the Save method.
        /// </summary>
        /// <param name="serialized">Serialized parameters</param>
        /// <returns>Strongly typed StartupParameters instance</returns>
        public static StartupParameters Load( string serialized )
        {
            string[] items = ( serialized ?? string.Empty ).Split( '|' );

            // Null or empty input splits into a single piece, so it returns null here rather than
            // throwing. Pieces beyond the ninth are decoded but ignored.
            if ( items.Length < 9 )
            {
                return null;
            }

            for ( int i = 0; i < items.Length; i++ )
            {
                // A piece that is not valid Base64 makes FromBase64String throw a FormatException.
                byte[] bytes = System.Convert.FromBase64String( items[i] );
                items[i] = System.Text.Encoding.UTF8.GetString( bytes );
            }

            // Server and name sit at positions 6 and 7, after Command, not in field declaration
            // order. Positions 5 and 8 hold the "True" or "False" text written by bool.ToString.
            return new StartupParameters()
            {
                DatabaseDSN = items[0],
                DatabasePrefix = items[1],
                DatabaseUID = items[2],
                DatabasePWD = items[3],
                Command = items[4],
                IsSeven = bool.Parse( items[5] ),
                DatabaseServer = items[6],
                DatabaseName = items[7],
                Is81 = bool.Parse( items[8] )
            };
        }

        /// <summary>
        /// Serialize properties for future use
        /// </summary>
        /// <returns>Associated string</returns>
        public string Save()
        {
            StringBuilder text = new StringBuilder();

            text.Append( this.GetEncodedString( DatabaseDSN ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( DatabasePrefix ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( DatabaseUID ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( DatabasePWD ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( Command ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( IsSeven.ToString() ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( DatabaseServer ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( DatabaseName ) );
            text.Append( "|" );
            text.Append( this.GetEncodedString( Is81.ToString() ) );

            return text.ToString();
        }

        /// <summary>
        /// Null becomes empty, so a null field loads back as "". For example, "ab" becomes the
        /// bytes 0x61 0x62, which encode to "YWI=".
        /// </summary>
        private string GetEncodedString( string value )
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes( value ?? string.Empty );
            return System.Convert.ToBase64String( bytes );
        }
    }
}
