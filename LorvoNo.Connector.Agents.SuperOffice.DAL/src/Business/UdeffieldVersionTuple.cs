/*
 * Wraps one Nullable<Int16> version over an inherited field. GetDefault sets it to 0, so HasValue
 * is true on a default instance, and the type matches Udeffield.Version.
 */
using System;


using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class UdeffieldVersionTuple : UdeffieldVersionTupleTransferObject {

		public Nullable<Int16> Version {
			get { return version; }
			set { version = value; }
		}


		public static UdeffieldVersionTuple GetDefault() {
			return new UdeffieldVersionTuple {
				version = 0
			};
		}

	}

}
