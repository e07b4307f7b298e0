/*
 * Gives an address record public read-write access to the fields it inherits from
 * AddressTransferObject, and supplies a ready-filled default instance. Each property reads and
 * writes its backing field directly, with no checks or conversion, so the properties and the
 * object initializer in GetDefault share the same storage.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Declares no fields of its own; every value lives in the inherited transfer-object fields.
	/// </summary>
	public class Address: AddressTransferObject
	{
		public int AddressId { 
			get { return addressId; } 
			set { addressId = value; } 
		}
		public int OwnerId { 
			get { return ownerId; } 
			set { ownerId = value; } 
		}
		public short AtypeIdx { 
			get { return atypeIdx; } 
			set { atypeIdx = value; } 
		}
		public string Zipcode { 
			get { return zipcode; } 
			set { zipcode = value; } 
		}
		public string City { 
			get { return city; } 
			set { city = value; } 
		}
		public string State { 
			get { return state; } 
			set { state = value; } 
		}
		public string County { 
			get { return county; } 
			set { county = value; } 
		}
		public string Address1 { 
			get { return address1; } 
			set { address1 = value; } 
		}
		public string Address2 { 
			get { return address2; } 
			set { address2 = value; } 
		}
		public string Address3 { 
			get { return address3; } 
			set { address3 = value; } 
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
		public short UpdatedCount { 
			get { return updatedCount; } 
			set { updatedCount = value; } 
		}
		/// <summary>
		/// The validity bounds and coordinates are nullable, so null passes through the setters
		/// unchanged.
		/// </summary>
		public Nullable<int> ValidFrom { 
			get { return validFrom; } 
			set { validFrom = value; } 
		}
		public Nullable<int> ValidTo { 
			get { return validTo; } 
			set { validTo = value; } 
		}
		public Nullable<Double> Wgs84latitude { 
			get { return wgs84latitude; } 
			set { wgs84latitude = value; } 
		}
		public Nullable<Double> Wgs84longitude { 
			get { return wgs84longitude; } 
			set { wgs84longitude = value; } 
		}


		/// <summary>
		/// Builds an instance with every numeric field at 0 and every string at string.Empty, so no
		/// field starts as null. That includes the nullable ones: GetDefault().ValidFrom.HasValue
		/// is true with value 0.
		/// </summary>
		public static Address GetDefault()
		{
			return new Address
			{
				addressId= 0,
				ownerId= 0,
				atypeIdx= 0,
				zipcode= string.Empty,
				city= string.Empty,
				state= string.Empty,
				county= string.Empty,
				address1= string.Empty,
				address2= string.Empty,
				address3= string.Empty,
				registered= 0,
				registeredAssociateId= 0,
				updated= 0,
				updatedAssociateId= 0,
				updatedCount= 0,
				validFrom= 0,
				validTo= 0,
				wgs84latitude= 0,
				wgs84longitude= 0
			};
		}




	}
}
