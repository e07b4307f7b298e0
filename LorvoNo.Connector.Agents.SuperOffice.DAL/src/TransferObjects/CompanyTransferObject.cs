/*
 * Holds one row of twenty values and copies it between fields and a positional object array.
 * GetObject builds the array in a fixed column order, and SetObject reads an array in that same
 * order, by direct casts when no IFactoryTypeConverter is passed or through the converter
 * otherwise. The key has one int part, bound through delegates to companyId, and GetID and SetID
 * both work through that single PrimaryKey instance. Because the three methods share one array
 * shape, adding or moving a column means changing GetObject and both SetObject branches in step.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Data-transfer record for the company licence row. Its 20 columns keep a fixed order across
    /// GetObject and both SetObject branches.
    /// </summary>
    public class CompanyTransferObject : ITransferObject, IPrimaryKeyAccessor
    { 
        #region Membervariables
        /// <summary>
        /// Built once in the constructor and returned as is by GetID, so callers share it.
        /// </summary>
        protected PrimaryKey            _primaryKey;
        protected Int32                 companyId;
        protected Int32                 version;
        protected Int16                 revision;
        protected String                ownerContactName;
        protected String                ownerDepartmentName;
        protected Int32                 ownerContactId;
        protected String                dbContactName;
        protected String                dbDepartmentName;
        protected Int32                 dbContactId;
        protected String                serialNo;
        protected String                extraInfo;
        protected String                encryptedCheck;
        protected Int32                 registered;
        protected Int32                 registeredAssociateId;
        protected Int32                 updated;
        protected Int32                 updatedAssociateId;
        protected Int16                 updatedCount;
        protected String                reserved;
        protected String                reserved2;
        protected String                keyCode;
        #endregion

        /// <summary>
        /// companyId is the single int key part, bound through delegates to the live field.
        /// </summary>
        public CompanyTransferObject()
        {
		    // The setter delegate unboxes with (int), so only a boxed Int32 can be written back
		    // through the key. A boxed long or short throws InvalidCastException.
		    _primaryKey = new PrimaryKey(new PrimaryKeyValue[] 
		    { 
			    new PrimaryKeyValue(0, typeof(int), 
				    delegate { return companyId; }, 
				    delegate(object value) { companyId = (int)value; }
			    ) 
		    }); 
        }

		#region IPrimaryKeyAccessor Members

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			// Returns the same instance on each call.
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// The incoming key object is not kept; only its values are copied into the key that
			// stays bound to companyId.
			_primaryKey.Values = key.Values;
		}

		#endregion

		#region ITransferObject Members

		/// <summary>
		/// Only extraInfo is mapped to DBNull.Value. The other string columns are passed as stored,
		/// so a null read in from DBNull goes back out as null and not as DBNull.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			// revision and updatedCount go out as boxed Int16 and the other numbers as boxed
			// Int32. A null string goes out as null, and the fallback branch reads it back as
			// null. So an array built here round-trips through SetObject without a converter.
			return new object[] {	companyId, 
									version, 
									revision, 
									ownerContactName, 
									ownerDepartmentName, 
									ownerContactId, 
									dbContactName, 
									dbDepartmentName, 
									dbContactId, 
									serialNo, 
									extraInfo == null? (object) DBNull.Value : (object) extraInfo, 
									encryptedCheck, 
									registered, 
									registeredAssociateId, 
									updated, 
									updatedAssociateId, 
									updatedCount, 
									reserved, 
									reserved2, 
									keyCode};
		}

		/// <summary>
		/// Without a converter, the int columns at indexes 0, 1, 5, 8 and 12 to 15 need boxed
		/// Int32. Indexes 2 and 16 go through Convert.ToInt16. All string columns turn DBNull into
		/// null.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// With a null converter, values needs at least 20 entries. None of the int columns
			// checks for DBNull, so DBNull.Value at any of them throws InvalidCastException.
			if (typeConverter == null)
			{
				companyId = (int) values[0];
				version = (int) values[1];
				// Convert.ToInt16 accepts any numeric box within range. A plain null gives 0,
				// DBNull.Value throws InvalidCastException, and a value such as 40000 throws
				// OverflowException.
				revision = Convert.ToInt16(values[2]);
				// A non-string value, such as a boxed int, throws InvalidCastException on this
				// cast. A plain null passes through as null, just like DBNull.
				ownerContactName = values[3] == DBNull.Value ? null : (String) values[3];
				ownerDepartmentName = values[4] == DBNull.Value ? null : (String) values[4];
				ownerContactId = (int) values[5];
				dbContactName = values[6] == DBNull.Value ? null : (String) values[6];
				dbDepartmentName = values[7] == DBNull.Value ? null : (String) values[7];
				dbContactId = (int) values[8];
				serialNo = values[9] == DBNull.Value ? null : (String) values[9];
				extraInfo = values[10] == DBNull.Value ? null : (String) values[10];
				encryptedCheck = values[11] == DBNull.Value ? null : (String) values[11];
				registered = (int) values[12];
				registeredAssociateId = (int) values[13];
				updated = (int) values[14];
				updatedAssociateId = (int) values[15];
				// Follows the same rules as revision: null gives 0, DBNull throws, and any value
				// outside the Int16 range overflows.
				updatedCount = Convert.ToInt16(values[16]);
				reserved = values[17] == DBNull.Value ? null : (String) values[17];
				reserved2 = values[18] == DBNull.Value ? null : (String) values[18];
				keyCode = values[19] == DBNull.Value ? null : (String) values[19];
			} 
			else
			{
				// Converter branch. Each value is converted to its field type in the same index
				// order as the fallback branch.
				companyId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
				// The value-type fields are unboxed, so the converter must return the exact boxed
				// type. A null returned for version or any other int field throws
				// NullReferenceException, while the string fields accept null.
				version = (int) typeConverter.ConvertSetValue(values[1], typeof(int));
				revision = (Int16) typeConverter.ConvertSetValue(values[2], typeof(Int16));
				ownerContactName = (String) typeConverter.ConvertSetValue(values[3], typeof(String));
				ownerDepartmentName = (String) typeConverter.ConvertSetValue(values[4], typeof(String));
				ownerContactId = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
				dbContactName = (String) typeConverter.ConvertSetValue(values[6], typeof(String));
				dbDepartmentName = (String) typeConverter.ConvertSetValue(values[7], typeof(String));
				dbContactId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
				serialNo = (String) typeConverter.ConvertSetValue(values[9], typeof(String));
				extraInfo = (String) typeConverter.ConvertSetValue(values[10], typeof(String));
				encryptedCheck = (String) typeConverter.ConvertSetValue(values[11], typeof(String));
				registered = (int) typeConverter.ConvertSetValue(values[12], typeof(int));
				registeredAssociateId = (int) typeConverter.ConvertSetValue(values[13], typeof(int));
				updated = (int) typeConverter.ConvertSetValue(values[14], typeof(int));
				updatedAssociateId = (int) typeConverter.ConvertSetValue(values[15], typeof(int));
				// The (Int16) unbox requires the converter to have narrowed the value already. A
				// boxed Int32 returned here throws InvalidCastException.
				updatedCount = (Int16) typeConverter.ConvertSetValue(values[16], typeof(Int16));
				reserved = (String) typeConverter.ConvertSetValue(values[17], typeof(String));
				reserved2 = (String) typeConverter.ConvertSetValue(values[18], typeof(String));
				keyCode = (String) typeConverter.ConvertSetValue(values[19], typeof(String));
			}
		}

		#endregion
    }
}
