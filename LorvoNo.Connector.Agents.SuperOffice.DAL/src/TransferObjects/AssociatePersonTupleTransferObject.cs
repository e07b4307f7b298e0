/*
 * Holds one record keyed by associateId, 33 columns of associate and person fields, and moves it
 * to and from a positional object array. GetObject emits the fields in a fixed order, and
 * SetObject reads the same indices back, either by direct casts or through a type converter. Both
 * methods and any array builder must therefore agree on positions 0 to 32. The key is one int
 * column at position 0, bound by delegates to associateId.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	/// Generated Entity Class: AssociatePersonTupleTransferObject
	/// </summary>
	public class AssociatePersonTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		/// <summary>
		/// Created in the constructor and kept for the object's lifetime. SetID replaces only its
		/// Values, so its delegates stay bound to this instance's associateId.
		/// </summary>
		protected PrimaryKey _primaryKey;
		/// <summary>
		/// Int and Int16 fields are required columns. Nullable fields are optional and round-trip
		/// as DBNull, as do the strings tooltip, userFlags, locationAddress, middleName and
		/// lastname.
		/// </summary>
		protected int associateId;
		protected string associateName;
		protected Nullable<Int16> rank;
		protected string tooltip;
		protected Nullable<Int16> deleted;
		protected int groupIdx;
		protected int lastlogin;
		protected int lastlogout;
		protected int personId;
		protected int checklistlimit;
		protected Nullable<Int16> type;
		protected string userFlags;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		protected Int16 updatedCount;
		protected Nullable<Int16> isLocation;
		protected Nullable<int> tzLocationId;
		protected string locationAddress;
		protected Nullable<int> ejuserId;
		protected string encryptedCheck;
		protected string reserved;
		protected string reserved2;
		protected string osname;
		protected string mailname;
		protected Nullable<int> timeZoneId;
		protected string firstname;
		protected string middleName;
		protected string lastname;
		protected string usergroupName;
		protected int contactId;
		protected Nullable<Int16> retired;

		/// <summary>
		/// Only the key is set up; the other fields stay at 0 or null until SetObject runs.
		/// </summary>
		public AssociatePersonTupleTransferObject()
		{
			// The setter unboxes with (int), so a key value other than a boxed int throws
			// InvalidCastException.
			_primaryKey = new PrimaryKey(new PrimaryKeyValue[]{
new PrimaryKeyValue(0, typeof(int), delegate(){return associateId; }, delegate(object value){associateId = (int)value;}),
});
		}

		/// <summary>
		/// Returns the constructor's key.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Writes the given key's values into associateId through this object's key.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}

		object[] ITransferObject.GetObject()
		{
			// associateName, encryptedCheck, reserved, reserved2, osname, mailname, firstname and
			// usergroupName are emitted as they are, so when null they appear as null rather than
			// DBNull.Value. The other strings and the empty Nullable fields become DBNull.Value.
			// Example: rank null and groupIdx 3 give DBNull.Value at position 2 and 3 at position
			// 5.
			return new object[] {
			associateId, 
			associateName, 
			(rank == null ? (object)DBNull.Value : (object)rank.Value), 
			(tooltip == null ? (object)DBNull.Value : (object)tooltip), 
			(deleted == null ? (object)DBNull.Value : (object)deleted.Value), 
			groupIdx, 
			lastlogin, 
			lastlogout, 
			personId, 
			checklistlimit, 
			(type == null ? (object)DBNull.Value : (object)type.Value), 
			(userFlags == null ? (object)DBNull.Value : (object)userFlags), 
			registered, 
			registeredAssociateId, 
			updated, 
			updatedAssociateId, 
			updatedCount, 
			(isLocation == null ? (object)DBNull.Value : (object)isLocation.Value), 
			(tzLocationId == null ? (object)DBNull.Value : (object)tzLocationId.Value), 
			(locationAddress == null ? (object)DBNull.Value : (object)locationAddress), 
			(ejuserId == null ? (object)DBNull.Value : (object)ejuserId.Value), 
			encryptedCheck, 
			reserved, 
			reserved2, 
			osname, 
			mailname, 
			(timeZoneId == null ? (object)DBNull.Value : (object)timeZoneId.Value), 
			firstname, 
			(middleName == null ? (object)DBNull.Value : (object)middleName), 
			(lastname == null ? (object)DBNull.Value : (object)lastname), 
			usergroupName, 
			contactId, 
			(retired == null ? (object)DBNull.Value : (object)retired.Value), 
			};
		}

		/// <summary>
		/// Expects at least 33 entries ordered as GetObject emits them. A shorter array throws
		/// IndexOutOfRangeException after the earlier fields have been overwritten.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				// Unboxing casts need exact types. Required int columns such as associateId,
				// personId and contactId throw InvalidCastException on DBNull.Value or on a boxed
				// long.
				associateId = (int)values[0];
				// Every string column maps DBNull.Value to null here, including those GetObject
				// never turns into DBNull. So a DBNull read in comes back out of GetObject as null
				// for associateName and the other strings it passes through unchanged.
				associateName = (values[1] == DBNull.Value ? (string)null : (string)values[1]);
				rank = (values[2] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[2]);
				tooltip = (values[3] == DBNull.Value ? (string)null : (string)values[3]);
				deleted = (values[4] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[4]);
				groupIdx = (int)values[5];
				lastlogin = (int)values[6];
				lastlogout = (int)values[7];
				personId = (int)values[8];
				checklistlimit = (int)values[9];
				type = (values[10] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[10]);
				userFlags = (values[11] == DBNull.Value ? (string)null : (string)values[11]);
				registered = (int)values[12];
				registeredAssociateId = (int)values[13];
				updated = (int)values[14];
				updatedAssociateId = (int)values[15];
				// Convert.ToInt16 converts any numeric IConvertible. A boxed int 2 becomes 2, a
				// value above 32767 throws OverflowException, and DBNull.Value throws
				// InvalidCastException.
				updatedCount = Convert.ToInt16(values[16]);
				isLocation = (values[17] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[17]);
				tzLocationId = (values[18] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[18]);
				locationAddress = (values[19] == DBNull.Value ? (string)null : (string)values[19]);
				ejuserId = (values[20] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[20]);
				encryptedCheck = (values[21] == DBNull.Value ? (string)null : (string)values[21]);
				reserved = (values[22] == DBNull.Value ? (string)null : (string)values[22]);
				reserved2 = (values[23] == DBNull.Value ? (string)null : (string)values[23]);
				osname = (values[24] == DBNull.Value ? (string)null : (string)values[24]);
				mailname = (values[25] == DBNull.Value ? (string)null : (string)values[25]);
				timeZoneId = (values[26] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[26]);
				firstname = (values[27] == DBNull.Value ? (string)null : (string)values[27]);
				middleName = (values[28] == DBNull.Value ? (string)null : (string)values[28]);
				lastname = (values[29] == DBNull.Value ? (string)null : (string)values[29]);
				usergroupName = (values[30] == DBNull.Value ? (string)null : (string)values[30]);
				contactId = (int)values[31];
				retired = (values[32] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[32]);
			}
			else
			{
				// The converter result is cast to the requested type, so for required columns it
				// must return exactly a boxed int or Int16. Null there throws
				// NullReferenceException, while null is fine for Nullable and string fields.
				associateId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				associateName = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
				rank = (Nullable<Int16>)typeConverter.ConvertSetValue(values[2], typeof(Nullable<Int16>));
				tooltip = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
				deleted = (Nullable<Int16>)typeConverter.ConvertSetValue(values[4], typeof(Nullable<Int16>));
				groupIdx = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
				lastlogin = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
				lastlogout = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
				personId = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
				checklistlimit = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
				type = (Nullable<Int16>)typeConverter.ConvertSetValue(values[10], typeof(Nullable<Int16>));
				userFlags = (string)typeConverter.ConvertSetValue(values[11], typeof(string));
				registered = (int)typeConverter.ConvertSetValue(values[12], typeof(int));
				registeredAssociateId = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
				updated = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
				updatedAssociateId = (int)typeConverter.ConvertSetValue(values[15], typeof(int));
				// This branch unboxes updatedCount with (Int16) instead of using Convert.ToInt16,
				// so the converter must return a boxed Int16.
				updatedCount = (Int16)typeConverter.ConvertSetValue(values[16], typeof(Int16));
				isLocation = (Nullable<Int16>)typeConverter.ConvertSetValue(values[17], typeof(Nullable<Int16>));
				tzLocationId = (Nullable<int>)typeConverter.ConvertSetValue(values[18], typeof(Nullable<int>));
				locationAddress = (string)typeConverter.ConvertSetValue(values[19], typeof(string));
				ejuserId = (Nullable<int>)typeConverter.ConvertSetValue(values[20], typeof(Nullable<int>));
				encryptedCheck = (string)typeConverter.ConvertSetValue(values[21], typeof(string));
				reserved = (string)typeConverter.ConvertSetValue(values[22], typeof(string));
				reserved2 = (string)typeConverter.ConvertSetValue(values[23], typeof(string));
				osname = (string)typeConverter.ConvertSetValue(values[24], typeof(string));
				mailname = (string)typeConverter.ConvertSetValue(values[25], typeof(string));
				timeZoneId = (Nullable<int>)typeConverter.ConvertSetValue(values[26], typeof(Nullable<int>));
				firstname = (string)typeConverter.ConvertSetValue(values[27], typeof(string));
				middleName = (string)typeConverter.ConvertSetValue(values[28], typeof(string));
				lastname = (string)typeConverter.ConvertSetValue(values[29], typeof(string));
				usergroupName = (string)typeConverter.ConvertSetValue(values[30], typeof(string));
				contactId = (int)typeConverter.ConvertSetValue(values[31], typeof(int));
				// Position 32 is the last one read, so values beyond the 33rd entry are ignored.
				retired = (Nullable<Int16>)typeConverter.ConvertSetValue(values[32], typeof(Nullable<Int16>));
			}
		}
	}
}
