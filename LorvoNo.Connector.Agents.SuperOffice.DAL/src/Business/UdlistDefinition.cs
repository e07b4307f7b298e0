/*
 * Holds an id, a name, a rank, a tooltip, a Deleted value, a ListTableId, a RequiredLicense string
 * and registration and update values. They are pass-through properties over fields inherited from
 * UdlistdefinitionTransferObject. The class is named Udlistdefinition, although its path reads
 * UdlistDefinition.
 */
using System;

using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class Udlistdefinition : UdlistdefinitionTransferObject {

		public int UDListDefinitionId {
			get { return uDListDefinitionId; }
			set { uDListDefinitionId = value; }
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

		public Nullable<Int16> Deleted {
			get { return deleted; }
			set { deleted = value; }
		}

		/// <summary>
		/// A plain Int16 here but nullable on Udeffield. Assigning from Udeffield.ListTableId needs
		/// .Value or GetValueOrDefault.
		/// </summary>
		public Int16 ListTableId {
			get { return listTableId; }
			set { listTableId = value; }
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
		/// Stored as given, and GetDefault starts it as String.Empty rather than null.
		/// </summary>
		public String RequiredLicense {
			get { return requiredLicense; }
			set { requiredLicense = value; }
		}


		/// <summary>
		/// Returns a new instance with every number at 0, including the nullable Rank and Deleted,
		/// and the three strings as String.Empty.
		/// </summary>
		public static Udlistdefinition GetDefault() {
			return new Udlistdefinition {
				uDListDefinitionId = 0,
				name = String.Empty,
				rank = 0,
				tooltip = String.Empty,
				deleted = 0,
				listTableId = 0,
				registered = 0,
				registeredAssociateId = 0,
				updated = 0,
				updatedAssociateId = 0,
				updatedCount = 0,
				requiredLicense = String.Empty
			};
		}

	}

}
