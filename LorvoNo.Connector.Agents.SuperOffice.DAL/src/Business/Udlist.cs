/*
 * Holds an id, a name, a rank, a tooltip, a Deleted value, a UDListDefinitionId and registration
 * and update values. They are pass-through properties over fields inherited from
 * UdlistTransferObject, with no validation.
 */
using System;

using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class Udlist : UdlistTransferObject {

		public int UDListId {
			get { return uDListId; }
			set { uDListId = value; }
		}

		public String Name {
			get { return name; }
			set { name = value; }
		}

		public Nullable<Int16> Rank {
			get { return rank; }
			set { rank = value; }
		}

		public String Tooltip {
			get { return tooltip; }
			set { tooltip = value; }
		}

		/// <summary>
		/// A nullable Int16, so it can hold null, 0 or any other number in range. GetDefault picks
		/// 0, not null.
		/// </summary>
		public Nullable<Int16> Deleted {
			get { return deleted; }
			set { deleted = value; }
		}

		public int UDListDefinitionId {
			get { return uDListDefinitionId; }
			set { uDListDefinitionId = value; }
		}

		public int Registered {
			get { return registered; }
			set { registered = value; }
		}

		public int RegisteredAssociateId {
			get { return registeredAssociateId; }
			set { registeredAssociateId = value; }
		}

		public int Updated {
			get { return updated; }
			set { updated = value; }
		}

		public int UpdatedAssociateId {
			get { return updatedAssociateId; }
			set { updatedAssociateId = value; }
		}

		public Int16 UpdatedCount {
			get { return updatedCount; }
			set { updatedCount = value; }
		}


		/// <summary>
		/// Returns a new instance with every number at 0, including the nullable Rank and Deleted,
		/// and Name and Tooltip as String.Empty.
		/// </summary>
		public static Udlist GetDefault() {
			return new Udlist {
				uDListId = 0,
				name = String.Empty,
				rank = 0,
				tooltip = String.Empty,
				deleted = 0,
				uDListDefinitionId = 0,
				registered = 0,
				registeredAssociateId = 0,
				updated = 0,
				updatedAssociateId = 0,
				updatedCount = 0
			};
		}

	}

}
