/*
 * Maps one binary-object link row between a 12-slot object array and typed fields, with GetObject
 * and SetObject sharing one slot order. The primary key reads and writes binaryObjectLinkId
 * through delegates, so loading a row also sets the key's value. linkComment is the only
 * reference-type field, and it alone is written as DBNull.Value when null and read back from
 * DBNull.Value as null.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class BinaryobjectlinkTransferObject : ITransferObject, IPrimaryKeyAccessor
    { 
        #region Membervariables
        protected PrimaryKey            _primaryKey;
        protected Int32                 binaryObjectLinkId;
        protected Int32                 binaryObjectId;
        /// <summary>
        /// Short fields such as this one are filled with Convert.ToInt16 in the no-converter
        /// branch, so they accept any numeric box whose value fits in -32768 to 32767.
        /// </summary>
        protected Int16                 ownerTable;
        protected Int32                 ownerRecord;
        protected String                linkComment;
        protected Int16                 linkType;
        protected Int16                 rank;
        protected Int32                 registered;
        protected Int32                 registeredAssociateId;
        protected Int32                 updated;
        protected Int32                 updatedAssociateId;
        protected Int16                 updatedCount;
        #endregion

        public BinaryobjectlinkTransferObject()
        {
		    _primaryKey = new PrimaryKey(new PrimaryKeyValue[] 
		    { 
			    new PrimaryKeyValue(0, typeof(int), 
				    delegate { return binaryObjectLinkId; }, 
				    delegate(object value) { binaryObjectLinkId = (int)value; }
			    ) 
		    }); 
        }

		#region IPrimaryKeyAccessor Members

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}

		#endregion

		#region ITransferObject Members

		object[] ITransferObject.GetObject()
		{
			// Slot positions must match the indices in SetObject, running from slot 0
			// binaryObjectLinkId to slot 11 updatedCount.
			return new object[] {	binaryObjectLinkId, 
									binaryObjectId, 
									ownerTable, 
									ownerRecord, 
									linkComment == null? (object) DBNull.Value : (object) linkComment, 
									linkType, 
									rank, 
									registered, 
									registeredAssociateId, 
									updated, 
									updatedAssociateId, 
									updatedCount};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				// Int32 slots are unboxed directly, so they need an exact boxed int. They throw
				// InvalidCastException for DBNull.Value or for any other numeric type.
				binaryObjectLinkId = (int) values[0];
				binaryObjectId = (int) values[1];
				ownerTable = Convert.ToInt16(values[2]);
				ownerRecord = (int) values[3];
				linkComment = values[4] == DBNull.Value ? null : (String) values[4];
				linkType = Convert.ToInt16(values[5]);
				rank = Convert.ToInt16(values[6]);
				registered = (int) values[7];
				registeredAssociateId = (int) values[8];
				updated = (int) values[9];
				updatedAssociateId = (int) values[10];
				updatedCount = Convert.ToInt16(values[11]);
			} 
			else
			{
				// With a converter, every slot is converted to its field type and then cast. A
				// result of another type, or null for a value-type field, throws.
				binaryObjectLinkId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
				binaryObjectId = (int) typeConverter.ConvertSetValue(values[1], typeof(int));
				ownerTable = (Int16) typeConverter.ConvertSetValue(values[2], typeof(Int16));
				ownerRecord = (int) typeConverter.ConvertSetValue(values[3], typeof(int));
				linkComment = (String) typeConverter.ConvertSetValue(values[4], typeof(String));
				linkType = (Int16) typeConverter.ConvertSetValue(values[5], typeof(Int16));
				rank = (Int16) typeConverter.ConvertSetValue(values[6], typeof(Int16));
				registered = (int) typeConverter.ConvertSetValue(values[7], typeof(int));
				registeredAssociateId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
				updated = (int) typeConverter.ConvertSetValue(values[9], typeof(int));
				updatedAssociateId = (int) typeConverter.ConvertSetValue(values[10], typeof(int));
				updatedCount = (Int16) typeConverter.ConvertSetValue(values[11], typeof(Int16));
			}
		}

		#endregion
    }
}
