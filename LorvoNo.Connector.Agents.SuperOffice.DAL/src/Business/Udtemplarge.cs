/*
 * Exposes nine string slots, numbered 41 to 49, and an integer id as public read/write properties
 * over fields inherited from UdtemplargeTransferObject, plus a GetDefault factory that fills them
 * with 0 and string.Empty.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Udtemplarge : UdtemplargeTransferObject
	{
        #region Business Properties

        /// <summary>
        /// The id is a plain int, so it cannot be null, and the setter stores any value unchecked.
        /// </summary>
        public int UdtempLargeId
        {
            get { return udtempLargeId; }
            set { udtempLargeId = value; }
        }

        /// <summary>
        /// Numbering starts at 41, so String41 maps to string41; null and text of any length are
        /// stored as given.
        /// </summary>
        public string String41
        {
            get { return string41; }
            set { string41 = value; }
        }

        public string String42
        {
            get { return string42; }
            set { string42 = value; }
        }

        public string String43
        {
            get { return string43; }
            set { string43 = value; }
        }

        public string String44
        {
            get { return string44; }
            set { string44 = value; }
        }

        public string String45
        {
            get { return string45; }
            set { string45 = value; }
        }

        public string String46
        {
            get { return string46; }
            set { string46 = value; }
        }

        public string String47
        {
            get { return string47; }
            set { string47 = value; }
        }

        public string String48
        {
            get { return string48; }
            set { string48 = value; }
        }

        public string String49
        {
            get { return string49; }
            set { string49 = value; }
        }
	    #endregion

		/// <summary>
		/// Sets the fields directly rather than through the properties and returns a fresh instance
		/// on each call; every string comes back as string.Empty, not null.
		/// </summary>
		public static Udtemplarge GetDefault()
		{
			return new Udtemplarge {
				udtempLargeId = 0,
				string41 = string.Empty,
				string42 = string.Empty,
				string43 = string.Empty,
				string44 = string.Empty,
				string45 = string.Empty,
				string46 = string.Empty,
				string47 = string.Empty,
				string48 = string.Empty,
				string49 = string.Empty,
			};
		}
    }
}
