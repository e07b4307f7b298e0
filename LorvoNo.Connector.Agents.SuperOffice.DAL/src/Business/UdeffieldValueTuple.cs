/*
 * Holds a string, a Nullable<int> and a Nullable<double> over inherited fields, with the same
 * types as the String, Long and Double slots of Udcontactsmall. GetDefault sets them to
 * String.Empty, 0 and 0.0, so all three report a value.
 */
using System;


using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class UdeffieldValueTuple : UdeffieldValueTupleTransferObject {

		public string StringValue {
			get { return stringValue; }
			set { stringValue = value; }
		}

		public Nullable<int> LongValue {
			get { return longValue; }
			set { longValue = value; }
		}

		public Nullable<double> DoubleValue {
			get { return doubleValue; }
			set { doubleValue = value; }
		}


		public static UdeffieldValueTuple GetDefault() {
			return new UdeffieldValueTuple {
				stringValue = String.Empty,
				longValue = 0,
				doubleValue = 0.0
			};
		}

	}

}
