using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Tzlocation"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class Tzlocation : TzlocationTransferObject
	{
        /// <summary>
        /// Gets or sets the TZ_LOCATION_ID of the underlying row.
        /// </summary>
        public int TZLocationId { get { return tZLocationId; } set { tZLocationId = value;    } }
        /// <summary>
        /// Gets or sets the COUNTRY_ID of the underlying row.
        /// </summary>
        public int CountryId { get { return countryId; } set { countryId = value;    } }
        /// <summary>
        /// Gets or sets the LOCATION_CODE of the underlying row.
        /// </summary>
        public string LocationCode { get { return locationCode; } set { locationCode = value;    } }
        /// <summary>
        /// Gets or sets the GROUP_NAME of the underlying row.
        /// </summary>
        public string GroupName { get { return groupName; } set { groupName = value;    } }
        /// <summary>
        /// Gets or sets the REGION_NAME of the underlying row.
        /// </summary>
        public string RegionName { get { return regionName; } set { regionName = value;    } }
        /// <summary>
        /// Gets or sets the CITIES of the underlying row.
        /// </summary>
        public string Cities { get { return cities; } set { cities = value;    } }
        /// <summary>
        /// Gets or sets the SHORT_NAME of the underlying row.
        /// </summary>
        public string ShortName { get { return shortName; } set { shortName = value;    } }
        /// <summary>
        /// Gets or sets the DESCRIPTION of the underlying row.
        /// </summary>
        public string Description { get { return description; } set { description = value;    } }
        /// <summary>
        /// Gets or sets the IS_BUILT_IN of the underlying row.
        /// </summary>
        public short? IsBuiltIn { get { return isBuiltIn; } set { isBuiltIn = value;    } }
        /// <summary>
        /// Gets or sets the IS_ACTIVE of the underlying row.
        /// </summary>
        public short? IsActive { get { return isActive; } set { isActive = value;    } }
        /// <summary>
        /// Gets or sets the IS_DELETED of the underlying row.
        /// </summary>
        public short? IsDeleted { get { return isDeleted; } set { isDeleted = value;    } }
        /// <summary>
        /// Gets or sets the REGISTERED of the underlying row.
        /// </summary>
        public int Registered { get { return registered; } set { registered = value;    } }
        /// <summary>
        /// Gets or sets the REGISTERED_ASSOCIATE_ID of the underlying row.
        /// </summary>
        public int RegisteredAssociateId { get { return registeredAssociateId; } set { registeredAssociateId = value;    } }
        /// <summary>
        /// Gets or sets the UPDATED of the underlying row.
        /// </summary>
        public int Updated { get { return updated; } set { updated = value;    } }
        /// <summary>
        /// Gets or sets the UPDATED_ASSOCIATE_ID of the underlying row.
        /// </summary>
        public int UpdatedAssociateId { get { return updatedAssociateId; } set { updatedAssociateId = value;    } }
        /// <summary>
        /// Gets or sets the UPDATED_COUNT of the underlying row.
        /// </summary>
        public short UpdatedCount { get { return updatedCount; } set { updatedCount = value;    } }

        /// <summary>
        /// This method creates a <see cref="Tzlocation"/> instance and sets all properties to their default values.
        /// </summary>
        public static Tzlocation GetDefault()
        {
            // Every field is assigned explicitly below, so the returned values do not depend on
            // what the transfer-object base sets during construction.
            var tuple = new Tzlocation();
            tuple.tZLocationId = 0;
            tuple.countryId = 0;
            // All six text fields start non-null, so string members such as Length or Trim can be
            // called on a default location without a null check.
            tuple.locationCode = string.Empty;
            tuple.groupName = string.Empty;
            tuple.regionName = string.Empty;
            tuple.cities = string.Empty;
            tuple.shortName = string.Empty;
            tuple.description = string.Empty;
            // IsBuiltIn, IsActive and IsDeleted are nullable shorts, but each starts at 0 rather
            // than null, so HasValue is true for all three on a default location.
            tuple.isBuiltIn = 0;
            tuple.isActive = 0;
            tuple.isDeleted = 0;
            // Registered, Updated and their two associate ids are non-nullable ints, so a default
            // location carries 0 in each of them.
            tuple.registered = 0;
            tuple.registeredAssociateId = 0;
            tuple.updated = 0;
            tuple.updatedAssociateId = 0;
            // UpdatedCount is a non-nullable short and starts at 0.
            tuple.updatedCount = 0;
            
			// Each call builds a new instance, so a caller can change the result without affecting
			// any other default location.
			return tuple;
        }
	}
}
