/*
 * Holds one row of fifteen values and moves it between fields and a positional object array.
 * GetObject packs the fields in a fixed order, and SetObject unpacks an array in that same order,
 * either by direct casts or through an IFactoryTypeConverter when one is passed. The one-part
 * primary key reads and writes binaryObjectId through delegates, so GetID and SetID act on the
 * same field that both arrays use.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Data-transfer record for one stored-file row. Its 15 columns keep a fixed order, and
    /// binaryData sits at index 9.
    /// </summary>
    public class BinaryobjectTransferObject : ITransferObject, IPrimaryKeyAccessor
    { 
        #region Membervariables
        /// <summary>
        /// Built once in the constructor and handed out by GetID itself, so every caller shares
        /// this one instance.
        /// </summary>
        protected PrimaryKey            _primaryKey;
        protected Int32                 binaryObjectId;
        protected String                conceptualType;
        protected String                mimeType;
        protected String                description;
        protected Int32                 originalSize;
        protected Int32                 blobSize;
        protected Int16                 isZipped;
        protected Int16                 isEncrypted;
        protected String                extraInfo;
        protected Byte[]                binaryData;
        protected Int32                 registered;
        protected Int32                 registeredAssociateId;
        protected Int32                 updated;
        protected Int32                 updatedAssociateId;
        protected Int16                 updatedCount;
        #endregion

        /// <summary>
        /// binaryObjectId is the single int key part, bound through delegates to the live field.
        /// </summary>
        public BinaryobjectTransferObject()
        {
		    // The setter delegate unboxes with (int), so a key value written back must be a boxed
		    // Int32; a boxed long or short throws InvalidCastException.
		    _primaryKey = new PrimaryKey(new PrimaryKeyValue[] 
		    { 
			    new PrimaryKeyValue(0, typeof(int), 
				    delegate { return binaryObjectId; }, 
				    delegate(object value) { binaryObjectId = (int)value; }
			    ) 
		    }); 
        }

		#region IPrimaryKeyAccessor Members

		/// <summary>
		/// Returns the same instance on each call, not a new key.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// Only the values are taken from key, and key itself is not stored, so GetID keeps
			// returning the instance that is bound to binaryObjectId.
			_primaryKey.Values = key.Values;
		}

		#endregion

		#region ITransferObject Members

		/// <summary>
		/// conceptualType, mimeType, description, extraInfo and binaryData become DBNull.Value
		/// when null.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			// Int16 fields go out as boxed Int16 and int fields as boxed Int32. The fallback
			// branch of SetObject unboxes or converts exactly these types, so an array built here
			// can be read back without a converter.
			return new object[] {	binaryObjectId, 
									conceptualType == null? (object) DBNull.Value : (object) conceptualType, 
									mimeType == null? (object) DBNull.Value : (object) mimeType, 
									description == null? (object) DBNull.Value : (object) description, 
									originalSize, 
									blobSize, 
									isZipped, 
									isEncrypted, 
									extraInfo == null? (object) DBNull.Value : (object) extraInfo, 
									binaryData == null? (object) DBNull.Value : (object) binaryData, 
									registered, 
									registeredAssociateId, 
									updated, 
									updatedAssociateId, 
									updatedCount};
		}

		/// <summary>
		/// binaryData is stored as the array reference the provider returned, not a copy, so
		/// changing it also changes the caller's array.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// A null converter selects direct casts. In that case values must hold at least 15
			// entries, or reading an index past the end throws IndexOutOfRangeException.
			if (typeConverter == null)
			{
				binaryObjectId = (int) values[0];
				conceptualType = values[1] == DBNull.Value ? null : (String) values[1];
				mimeType = values[2] == DBNull.Value ? null : (String) values[2];
				description = values[3] == DBNull.Value ? null : (String) values[3];
				// originalSize and blobSize have no DBNull check, so a DBNull.Value here throws
				// InvalidCastException.
				originalSize = (int) values[4];
				blobSize = (int) values[5];
				// isZipped and isEncrypted use Convert.ToInt16, so a boxed bool or int from the
				// provider is accepted. For a bool, true gives 1 and false gives 0.
				isZipped = Convert.ToInt16(values[6]);
				isEncrypted = Convert.ToInt16(values[7]);
				extraInfo = values[8] == DBNull.Value ? null : (String) values[8];
				// Any value that is not a byte[], such as a string, throws InvalidCastException.
				// An empty array stays an empty array and does not become null.
				binaryData = values[9] == DBNull.Value ? null : (Byte[]) values[9];
				registered = (int) values[10];
				registeredAssociateId = (int) values[11];
				updated = (int) values[12];
				updatedAssociateId = (int) values[13];
				// Convert.ToInt16 turns a plain null entry into 0, throws InvalidCastException on
				// DBNull.Value, and throws OverflowException outside -32768 to 32767, for example
				// on a boxed int 40000.
				updatedCount = Convert.ToInt16(values[14]);
			} 
			else
			{
				// Each result is unboxed to the field's exact type, so the converter must return a
				// boxed Int32 for typeof(int) and a boxed Int16 for typeof(Int16). A null returned
				// for an int or Int16 field throws NullReferenceException.
				binaryObjectId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
				conceptualType = (String) typeConverter.ConvertSetValue(values[1], typeof(String));
				mimeType = (String) typeConverter.ConvertSetValue(values[2], typeof(String));
				description = (String) typeConverter.ConvertSetValue(values[3], typeof(String));
				originalSize = (int) typeConverter.ConvertSetValue(values[4], typeof(int));
				blobSize = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
				isZipped = (Int16) typeConverter.ConvertSetValue(values[6], typeof(Int16));
				isEncrypted = (Int16) typeConverter.ConvertSetValue(values[7], typeof(Int16));
				extraInfo = (String) typeConverter.ConvertSetValue(values[8], typeof(String));
				// For byte[] the cast is a reference conversion, so a null from the converter is
				// accepted and leaves binaryData null.
				binaryData = (Byte[]) typeConverter.ConvertSetValue(values[9], typeof(Byte[]));
				registered = (int) typeConverter.ConvertSetValue(values[10], typeof(int));
				registeredAssociateId = (int) typeConverter.ConvertSetValue(values[11], typeof(int));
				updated = (int) typeConverter.ConvertSetValue(values[12], typeof(int));
				updatedAssociateId = (int) typeConverter.ConvertSetValue(values[13], typeof(int));
				updatedCount = (Int16) typeConverter.ConvertSetValue(values[14], typeof(Int16));
			}
		}

		#endregion
    }
}
