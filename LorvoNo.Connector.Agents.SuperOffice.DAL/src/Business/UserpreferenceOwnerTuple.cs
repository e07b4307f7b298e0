/*
 * Holds a single owner id, inherited from its transfer object, behind a read/write property.
 * GetDefault returns a new instance whose owner id is 0.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;
using CalbeNia.DAL.Util;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a UserpreferenceOwnerTuple.</summary>
    public class UserpreferenceOwnerTuple : UserpreferenceOwnerTupleTransferObject
	{
		public int OwnerId {
			get { return ownerId;}
			set { ownerId = value;}
		}

        public static UserpreferenceOwnerTuple GetDefault()         
        {
            UserpreferenceOwnerTuple setDefaults = new UserpreferenceOwnerTuple();
            setDefaults.ownerId = 0;

            return setDefaults;
        }

    }
}
