using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Reflection;

using LorvoNo.Licensing.Client;

using SuperOffice.COM.Application;



namespace LorvoNo.Licensing.Client.SuperOffice {
	public partial class PlatformClient : LorvoNo.Licensing.Client.IPlatformClient {

		/// <summary>
		/// Picks the route to the CRM database once, in fixed order: preset manual override, preset
		/// SO_SODBIF string, authenticated NetServer context, then the desktop client. Throws
		/// ApplicationException when none works.
		/// </summary>
		private void ProbeConnectionType() {
			if (connectionType != EConnectionType.UNDEFINED) {
				return;
			}

			// A preset parameter wins over any runtime probe, so nothing is loaded or saved when
			// one exists.
			if ( GetParameter( EConnectionType.MANUAL_OVERRIDE.ToString() ) != null ) {
				connectionType = EConnectionType.MANUAL_OVERRIDE;
				return;
			}

			if ( GetParameter( EConnectionType.SO_SODBIF.ToString() ) != null ) {
				connectionType = EConnectionType.SO_SODBIF;
				return;
			}
				// ADO connection string was not pre-configured, try to get it from the runtime

			// SOCore could be referenced directly, but reflection is used instead.

			// CONN_NS-S
			try {
				// This assembly is only relevant for the add-on functionality, so
				// we dynamically bind to avoid any object-misses at run-time
				// Load from SOCore Assembly 
				assemblySOCore = System.Reflection.Assembly.Load("SOCore");
				// Any failed load or binding in this block falls to the catch and on to the
				// desktop-client route.
				SoContext = new StaticDynamicWrapper(assemblySOCore.GetType("SuperOffice.SoContext"));

				// Load from SODataBase Assembly
				assemblySoDataBase = System.Reflection.Assembly.Load("SoDataBase");
				SoDatabase = new StaticDynamicWrapper(assemblySoDataBase.GetType("SuperOffice.Data.SoDatabase"));
				Contact = new StaticDynamicWrapper(assemblySoDataBase.GetType("SuperOffice.CRM.Entities.Contact"));
				UserPreferenceRow = new StaticDynamicWrapper(assemblySoDataBase.GetType("SuperOffice.CRM.Rows.UserPreferenceRow"));
				TextRow = new StaticDynamicWrapper(assemblySoDataBase.GetType("SuperOffice.CRM.Rows.TextRow"));
				typeUserPreferenceRowCustomSearch = assemblySoDataBase.GetType("SuperOffice.CRM.Rows.UserPreferenceRow+CustomSearch");
				typeTextRowCustomSearch = assemblySoDataBase.GetType("SuperOffice.CRM.Rows.TextRow+CustomSearch");
				typeS = assemblySoDataBase.GetType("SuperOffice.Data.S");

				// Only an authenticated NetServer context is used here
				if (SoContext.IsAuthenticated) {
					// Only the identity name is stored for NetServer, not a connection string.
					SetParameter(EConnectionType.SO_NETSERVER.ToString(), SoContext.CurrentIdentity.Name);
					connectionType = EConnectionType.SO_NETSERVER;

						// full connaction string to NetServer is not available here, but needs to be generated in resolver/connector implementation
					// by adding these two constituents and "localhost" (?)
					SaveSetting(prefkeySOSerialNumber, SoDatabase.GetCurrent().SerialNumber);
					// Serial number and owner id are saved as settings on both runtime routes, so
					// later reads do not depend on which route was found.
					SaveSetting(prefkeySOOwnerContactId, SoDatabase.GetCurrent().OwnerContactId.ToString());
					return;
				}
			}
			catch (Exception) {
				// Resets the type so a failure after it was set still lets the desktop-client
				// route run.
				connectionType = EConnectionType.UNDEFINED;
			}
			// CONN_NS-E
			
			// CONN_SO
			try {
				SOApplicationClass soApplication = new SOApplicationClass();

				// Storing the ADO string under SO_SODBIF makes the preset check take this path on
				// later probes.
				SetParameter(EConnectionType.SO_SODBIF.ToString(), soApplication.Database.GetADOConnectionString());

				connectionType = EConnectionType.SO_SODBIF;

				SaveSetting(prefkeySOSerialNumber, soApplication.Database.Settings.SerialNumber);
				SaveSetting(prefkeySOOwnerContactId, soApplication.Database.OwnerContactId.ToString());

				soApplication = null;
				return;
			}
			catch (Exception) {
				connectionType = EConnectionType.UNDEFINED;
			}
			// CONN_SO-END

			// just in case ...
			if (connectionType == EConnectionType.UNDEFINED) {
				throw new ApplicationException("The LorvoNo License Manager was unable to establish a connection to your SuperOffice database." + Environment.NewLine + "Please try again, in case you continue seeing this message please try again on a different machine with the SuperOffice Windows client installed.");
			}
		}

		/// <summary>
		/// Only SO_SODBIF yields a connection; the caller owns and disposes the opened connection.
		/// </summary>
		private System.Data.IDbConnection GetDbConnection() {
			IDbConnection cn = null;
			if ( connectionType == EConnectionType.SO_SODBIF ) {
				cn = new OleDbConnection( (string) GetParameter( EConnectionType.SO_SODBIF.ToString() ) );
			} 
			cn.Open();

			return cn;
		}

		/// <summary>
		/// Returns the first row's values in column order, or null when the query returns no rows.
		/// </summary>
		private ArrayList GetDbFirstRow(string cmd) {
			object[] res = null;
			using ( System.Data.IDbConnection cn = GetDbConnection() ) {
				using ( System.Data.IDbCommand comm = cn.CreateCommand() ) {
					comm.CommandText = cmd;
					// CloseConnection closes the connection together with the reader.
					using ( System.Data.IDataReader reader = comm.ExecuteReader( CommandBehavior.CloseConnection ) ) {
						if ( reader.Read() ) {
							res = new object[reader.FieldCount];
							reader.GetValues( res );
						}
						reader.Close();
					}
				}
			}

			if ( res == null ) {
				return null;
			} else {
				return new ArrayList( res );
			}
		}

		private object GetDynArg(object value) {
			// Chooses the Parameter overload by the runtime type of value, so value must not be
			// null.
			MethodInfo meth = typeS.GetMethod("Parameter", new Type[] { value.GetType() });
			return meth.Invoke(null, new object[] { value });
		}
	}
}
