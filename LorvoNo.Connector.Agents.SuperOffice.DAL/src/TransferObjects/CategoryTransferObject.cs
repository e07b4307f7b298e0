/*
 * Maps one category row between an 11-slot object array and typed fields. GetObject emits the
 * fields in the slot order that SetObject reads, writing DBNull.Value for nullable fields without
 * a value. SetObject either casts slots directly or passes each one through an
 * IFactoryTypeConverter. The primary key's single value reads and writes categoryId through
 * delegates.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class CategoryTransferObject : ITransferObject, IPrimaryKeyAccessor
    { 
        #region Membervariables
        protected PrimaryKey            _primaryKey;
        protected Int32                 categoryId;
        protected String                name;
        protected Nullable<Int16>       rank;
        protected String                tooltip;
        protected Nullable<Int16>       deleted;
        protected Int32                 registered;
        protected Int32                 registeredAssociateId;
        protected Int32                 updated;
        protected Int32                 updatedAssociateId;
        protected Int16                 updatedCount;
        protected Nullable<Int32>       categoryFamilyId;
        #endregion

        public CategoryTransferObject()
        {
		    // The setter unboxes with (int), so setting the key with anything but a boxed Int32
		    // throws InvalidCastException. The getter reads categoryId at call time.
		    _primaryKey = new PrimaryKey(new PrimaryKeyValue[] 
		    { 
			    new PrimaryKeyValue(0, typeof(int), 
				    delegate { return categoryId; }, 
				    delegate(object value) { categoryId = (int)value; }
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
			// Slot 10 is categoryFamilyId, the last field. A new column must be added at the same
			// index here and in both SetObject branches.
			return new object[] {	categoryId, 
									name, 
									rank == null? (object) DBNull.Value : (object) rank.Value, 
									tooltip == null? (object) DBNull.Value : (object) tooltip, 
									deleted == null? (object) DBNull.Value : (object) deleted.Value, 
									registered, 
									registeredAssociateId, 
									updated, 
									updatedAssociateId, 
									updatedCount, 
									categoryFamilyId == null? (object) DBNull.Value : (object) categoryFamilyId.Value};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter, the array must already hold exact CLR types. Nullable and
			// string slots turn DBNull.Value into null, while int slots such as registered throw
			// InvalidCastException on DBNull.Value.
			if (typeConverter == null)
			{
				categoryId = (int) values[0];
				name = values[1] == DBNull.Value ? null : (String) values[1];
				rank = values[2] == DBNull.Value ? null : (Nullable<Int16>) values[2];
				tooltip = values[3] == DBNull.Value ? null : (String) values[3];
				deleted = values[4] == DBNull.Value ? null : (Nullable<Int16>) values[4];
				registered = (int) values[5];
				registeredAssociateId = (int) values[6];
				updated = (int) values[7];
				updatedAssociateId = (int) values[8];
				// Convert.ToInt16 lets updatedCount arrive as any number in Int16 range: a boxed
				// int 2 gives 2, but 70000 throws OverflowException.
				updatedCount = Convert.ToInt16(values[9]);
				// Unboxing to Nullable<Int32> needs a boxed Int32, so a boxed long of the same
				// value throws InvalidCastException.
				categoryFamilyId = values[10] == DBNull.Value ? null : (Nullable<Int32>) values[10];
			} 
			else
			{
				categoryId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
				name = (String) typeConverter.ConvertSetValue(values[1], typeof(String));
				rank = (Nullable<Int16>) typeConverter.ConvertSetValue(values[2], typeof(Nullable<Int16>));
				tooltip = (String) typeConverter.ConvertSetValue(values[3], typeof(String));
				deleted = (Nullable<Int16>) typeConverter.ConvertSetValue(values[4], typeof(Nullable<Int16>));
				registered = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
				registeredAssociateId = (int) typeConverter.ConvertSetValue(values[6], typeof(int));
				updated = (int) typeConverter.ConvertSetValue(values[7], typeof(int));
				updatedAssociateId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
				updatedCount = (Int16) typeConverter.ConvertSetValue(values[9], typeof(Int16));
				categoryFamilyId = (Nullable<Int32>) typeConverter.ConvertSetValue(values[10], typeof(Nullable<Int32>));
			}
		}

		#endregion
    }
}
