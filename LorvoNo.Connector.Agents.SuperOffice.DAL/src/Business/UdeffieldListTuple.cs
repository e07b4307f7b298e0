/*
 * Carries a single int, UDListDefinitionId, over an inherited field. GetDefault sets it to 0, and
 * its type matches the same-named property on Udeffield, Udlist and Udlistdefinition.
 */
using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class UdeffieldListTuple : UdeffieldListTupleTransferObject {

		public int UDListDefinitionId {
			get { return uDListDefinitionId; }
			set { uDListDefinitionId = value; }
		}


		public static UdeffieldListTuple GetDefault() {
			return new UdeffieldListTuple {
				uDListDefinitionId = 0
			};
		}

	}

}
