/*
 * Maps one associate row between a 27-slot object array and typed fields, in both directions.
 * GetObject emits the fields in a fixed slot order and turns nullable fields without a value into
 * DBNull.Value. SetObject reads the fields back from the same positions, either by direct casts or
 * through an IFactoryTypeConverter when one is given. The primary key keeps no copy of the id: its
 * single value reads and writes associateId through delegates, so key access and row loading share
 * that one field.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class AssociateTransferObject : ITransferObject, IPrimaryKeyAccessor
    { 
        #region Membervariables
        /// <summary>
        /// Built once in the constructor; GetID returns this same instance rather than a new key on
        /// each call.
        /// </summary>
        protected PrimaryKey            _primaryKey;
        protected Int32                 associateId;
        protected String                name;
        protected Nullable<Int16>       rank;
        protected String                tooltip;
        protected Nullable<Int16>       deleted;
        protected Int32                 groupIdx;
        protected Int32                 lastlogin;
        protected Int32                 lastlogout;
        protected Int32                 personId;
        protected Int32                 checklistlimit;
        protected Nullable<Int16>       type;
        protected String                userFlags;
        protected Int32                 registered;
        protected Int32                 registeredAssociateId;
        protected Int32                 updated;
        protected Int32                 updatedAssociateId;
        protected Int16                 updatedCount;
        protected Nullable<Int16>       isLocation;
        protected Nullable<Int32>       tzLocationId;
        protected String                locationAddress;
        protected Nullable<Int32>       ejuserId;
        protected String                encryptedCheck;
        protected String                reserved;
        protected String                reserved2;
        protected String                osname;
        protected String                mailname;
        protected Nullable<Int32>       timeZoneId;
        #endregion

        public AssociateTransferObject()
        {
		    // The key has one int entry whose getter reads associateId at call time. Its setter
		    // unboxes with (int), so any value other than a boxed Int32 throws
		    // InvalidCastException and leaves associateId unchanged.
		    _primaryKey = new PrimaryKey(new PrimaryKeyValue[] 
		    { 
			    new PrimaryKeyValue(0, typeof(int), 
				    delegate { return associateId; }, 
				    delegate(object value) { associateId = (int)value; }
			    ) 
		    }); 
        }

		#region IPrimaryKeyAccessor Members

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Writes the values of a key passed in here into associateId through this object's own
		/// key, which stays bound to the field.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}

		#endregion

		#region ITransferObject Members

		object[] ITransferObject.GetObject()
		{
			// Slot order here is the contract SetObject reads back: slot 0 is associateId, slot 1
			// is name and slot 26 is timeZoneId, 27 slots in all. Moving a field means changing
			// both methods together. Nullable fields with no value become DBNull.Value, while
			// plain ints and shorts are boxed as they are.
			return new object[] {	associateId, 
									name, 
									rank == null? (object) DBNull.Value : (object) rank.Value, 
									tooltip == null? (object) DBNull.Value : (object) tooltip, 
									deleted == null? (object) DBNull.Value : (object) deleted.Value, 
									groupIdx, 
									lastlogin, 
									lastlogout, 
									personId, 
									checklistlimit, 
									type == null? (object) DBNull.Value : (object) type.Value, 
									userFlags == null? (object) DBNull.Value : (object) userFlags, 
									registered, 
									registeredAssociateId, 
									updated, 
									updatedAssociateId, 
									updatedCount, 
									isLocation == null? (object) DBNull.Value : (object) isLocation.Value, 
									tzLocationId == null? (object) DBNull.Value : (object) tzLocationId.Value, 
									locationAddress == null? (object) DBNull.Value : (object) locationAddress, 
									ejuserId == null? (object) DBNull.Value : (object) ejuserId.Value, 
									encryptedCheck, 
									reserved, 
									reserved2, 
									osname, 
									mailname, 
									timeZoneId == null? (object) DBNull.Value : (object) timeZoneId.Value};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// A null converter means the array must already hold the exact CLR types, so this
			// branch unboxes directly. Otherwise every slot goes through ConvertSetValue with its
			// target type. Either way, values needs at least 27 entries or indexing throws
			// IndexOutOfRangeException.
			if (typeConverter == null)
			{
				// Unboxing with (int) accepts only a boxed Int32. A boxed long or short holding 5
				// throws InvalidCastException, and so does DBNull.Value, because the non-nullable
				// slots have no DBNull check.
				associateId = (int) values[0];
				name = values[1] == DBNull.Value ? null : (String) values[1];
				// DBNull.Value maps to null. Otherwise the box must hold an Int16, so a boxed
				// Int32 such as 3 throws InvalidCastException rather than converting.
				rank = values[2] == DBNull.Value ? null : (Nullable<Int16>) values[2];
				tooltip = values[3] == DBNull.Value ? null : (String) values[3];
				deleted = values[4] == DBNull.Value ? null : (Nullable<Int16>) values[4];
				groupIdx = (int) values[5];
				lastlogin = (int) values[6];
				lastlogout = (int) values[7];
				personId = (int) values[8];
				checklistlimit = (int) values[9];
				type = values[10] == DBNull.Value ? null : (Nullable<Int16>) values[10];
				userFlags = values[11] == DBNull.Value ? null : (String) values[11];
				registered = (int) values[12];
				registeredAssociateId = (int) values[13];
				updated = (int) values[14];
				updatedAssociateId = (int) values[15];
				// Unlike the other numeric slots, this one uses Convert.ToInt16, which accepts any
				// IConvertible number. A boxed int 7 becomes 7, while 40000 throws
				// OverflowException and DBNull.Value throws InvalidCastException.
				updatedCount = Convert.ToInt16(values[16]);
				isLocation = values[17] == DBNull.Value ? null : (Nullable<Int16>) values[17];
				tzLocationId = values[18] == DBNull.Value ? null : (Nullable<Int32>) values[18];
				locationAddress = values[19] == DBNull.Value ? null : (String) values[19];
				ejuserId = values[20] == DBNull.Value ? null : (Nullable<Int32>) values[20];
				encryptedCheck = values[21] == DBNull.Value ? null : (String) values[21];
				reserved = values[22] == DBNull.Value ? null : (String) values[22];
				reserved2 = values[23] == DBNull.Value ? null : (String) values[23];
				osname = values[24] == DBNull.Value ? null : (String) values[24];
				mailname = values[25] == DBNull.Value ? null : (String) values[25];
				timeZoneId = values[26] == DBNull.Value ? null : (Nullable<Int32>) values[26];
			} 
			else
			{
				// Each converted result is cast to the requested type, so the converter must
				// return a box of exactly that type, or null for the nullable and string targets.
				// A null returned for an int target throws NullReferenceException on unboxing.
				associateId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
				name = (String) typeConverter.ConvertSetValue(values[1], typeof(String));
				rank = (Nullable<Int16>) typeConverter.ConvertSetValue(values[2], typeof(Nullable<Int16>));
				tooltip = (String) typeConverter.ConvertSetValue(values[3], typeof(String));
				deleted = (Nullable<Int16>) typeConverter.ConvertSetValue(values[4], typeof(Nullable<Int16>));
				groupIdx = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
				lastlogin = (int) typeConverter.ConvertSetValue(values[6], typeof(int));
				lastlogout = (int) typeConverter.ConvertSetValue(values[7], typeof(int));
				personId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
				checklistlimit = (int) typeConverter.ConvertSetValue(values[9], typeof(int));
				type = (Nullable<Int16>) typeConverter.ConvertSetValue(values[10], typeof(Nullable<Int16>));
				userFlags = (String) typeConverter.ConvertSetValue(values[11], typeof(String));
				registered = (int) typeConverter.ConvertSetValue(values[12], typeof(int));
				registeredAssociateId = (int) typeConverter.ConvertSetValue(values[13], typeof(int));
				updated = (int) typeConverter.ConvertSetValue(values[14], typeof(int));
				updatedAssociateId = (int) typeConverter.ConvertSetValue(values[15], typeof(int));
				updatedCount = (Int16) typeConverter.ConvertSetValue(values[16], typeof(Int16));
				isLocation = (Nullable<Int16>) typeConverter.ConvertSetValue(values[17], typeof(Nullable<Int16>));
				tzLocationId = (Nullable<Int32>) typeConverter.ConvertSetValue(values[18], typeof(Nullable<Int32>));
				locationAddress = (String) typeConverter.ConvertSetValue(values[19], typeof(String));
				ejuserId = (Nullable<Int32>) typeConverter.ConvertSetValue(values[20], typeof(Nullable<Int32>));
				encryptedCheck = (String) typeConverter.ConvertSetValue(values[21], typeof(String));
				reserved = (String) typeConverter.ConvertSetValue(values[22], typeof(String));
				reserved2 = (String) typeConverter.ConvertSetValue(values[23], typeof(String));
				osname = (String) typeConverter.ConvertSetValue(values[24], typeof(String));
				mailname = (String) typeConverter.ConvertSetValue(values[25], typeof(String));
				timeZoneId = (Nullable<Int32>) typeConverter.ConvertSetValue(values[26], typeof(Nullable<Int32>));
			}
		}

		#endregion
    }
}
