/*
 * Holds an integer id and nine string slots, String41 to String49, as read-write properties. The
 * properties read and write fields inherited from UdcontactlargeTransferObject directly, with no
 * checks or conversion, so a null stored through a setter comes back as null. The string numbering
 * continues from Udcontactsmall, which stops at String40.
 */
using System;

using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class Udcontactlarge : UdcontactlargeTransferObject {

		public int UdcontactLargeId {
			get { return udcontactLargeId; }
			set { udcontactLargeId = value; }
		}

		public String String41 {
			get { return string41; }
			set { string41 = value; }
		}

		public String String42 {
			get { return string42; }
			set { string42 = value; }
		}

		public String String43 {
			get { return string43; }
			set { string43 = value; }
		}

		public String String44 {
			get { return string44; }
			set { string44 = value; }
		}

		public String String45 {
			get { return string45; }
			set { string45 = value; }
		}

		public String String46 {
			get { return string46; }
			set { string46 = value; }
		}

		public String String47 {
			get { return string47; }
			set { string47 = value; }
		}

		public String String48 {
			get { return string48; }
			set { string48 = value; }
		}

		public String String49 {
			get { return string49; }
			set { string49 = value; }
		}


		/// <summary>
		/// Fills the inherited fields directly, not through the setters, giving id 0 and
		/// String.Empty in all nine string slots. A caller can therefore read Length on any slot of
		/// a default instance without a null check. Each call returns a new object.
		/// </summary>
		public static Udcontactlarge GetDefault() {
			return new Udcontactlarge {
				udcontactLargeId = 0,
				string41 = String.Empty,
				string42 = String.Empty,
				string43 = String.Empty,
				string44 = String.Empty,
				string45 = String.Empty,
				string46 = String.Empty,
				string47 = String.Empty,
				string48 = String.Empty,
				string49 = String.Empty
			};
		}

	}

}
