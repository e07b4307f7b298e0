/*
 * Maps one country row between a 34-slot object array and the protected fields, for a data layer
 * that works through ITransferObject and IPrimaryKeyAccessor. GetObject flattens the fields into
 * an array, and SetObject fills them back either by direct casts or through a supplied type
 * converter. The primary key holds no copy of the id. Its delegates read and write countryId, so
 * the key and the field stay one value whichever route changes it. Until SetObject or SetID runs,
 * countryId keeps its default of 0.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	using System;
	using System.Data.Common;
	using CalbeNia.DAL;
	using CalbeNia.DAL.Interface;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common.Helpers;

	/// <remarks>Represents country object instance. </remarks>
	public class CountryTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
	{
		#region Fields

		#region Storage fields

		/// <summary>
		/// Assigned only in the constructor; SetID copies values into this key instead of replacing
		/// it, so a key object returned earlier by GetID still belongs to this instance.
		/// </summary>
		protected CalbeNia.DAL.PrimaryKey _primaryKey;
		/// <summary>
		/// Slot 0 in both arrays and the value behind the primary key; being a plain int, it cannot
		/// hold a database null.
		/// </summary>
		protected int countryId;
		protected string name;
		/// <summary>
		/// Short-typed nullable fields are unboxed as short? on the direct path, so a boxed int
		/// arriving in their slot throws InvalidCastException even when the number would fit.
		/// </summary>
		protected System.Nullable<short> rank;
		protected string tooltip;
		protected System.Nullable<short> deleted;
		protected string englishName;
		protected string zipPrefix;
		protected System.Nullable<int> flagresId;
		protected int addressLayout;
		protected int addressLayoutDomestic;
		protected int addressLayoutForeign;
		protected System.Nullable<int> currencyId;
		protected string orgNrText;
		protected string domainName;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		/// <summary>
		/// The only non-nullable short field; the direct path reads it with Convert.ToInt16, while
		/// the converter path casts the result to short.
		/// </summary>
		protected short updatedCount;
		protected System.Nullable<int> defaultLcid;
		protected string dialInPrefix;
		protected string dialOutPrefix;
		protected string interAreaPrefix;
		protected string customPhoneDesc;
		protected System.Nullable<short> phonePartOfNA;
		protected System.Nullable<short> isBuiltIn;
		protected System.Nullable<int> isoNumber;
		protected string abbrev3;
		protected string abbrev2;
		protected System.Nullable<int> tzLocationId;
		protected string phonePrefix;
		protected System.Nullable<short> timeOffset;
		protected string timeName;
		protected System.Nullable<int> defaultTimeZone;
		#endregion

		#endregion

		#region Constructor
		/// <summary>
		/// The key delegates read and write countryId directly, so setting the key value through
		/// the key updates this field.
		/// </summary>
		public CountryTransferObject()
		{
			// The getter and setter delegates capture this instance, so the key always works on
			// this object's countryId.
			this._primaryKey = new PrimaryKey(
				new PrimaryKeyValue(0, typeof(int), 
				delegate() { return this.countryId; },
				delegate(object value) { this.countryId = (int)value; }));
		}
		#endregion

		#region IPrimaryKeyAccessor

		/// <summary>
		/// Returns the live key rather than a copy, so whatever the caller does with it acts on
		/// this instance's key.
		/// </summary>
		PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID() 
		{ 
			return this._primaryKey; 
		}
		void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(PrimaryKey key) 
		{
			// Only the incoming key's Values are taken; the delegates bound to countryId stay in
			// place.
			this._primaryKey.Values = key.Values; 
		}
		#endregion

		#region ITransferObject

		/// <summary>
		/// Builds the row as an ordered array of 34 values whose positions must match SetObject;
		/// changing the order in one method without the other puts values into the wrong fields.
		/// </summary>
		object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
		{
			// Null strings and nullables are sent as DBNull.Value, except name, phonePrefix and
			// timeName, which are passed as is, so a null there goes out as a plain null.
			return new object[] {  
				countryId, 
				name, 
				rank==null? (object)DBNull.Value: rank.Value,
				tooltip?? (object)DBNull.Value,
				deleted==null? (object)DBNull.Value: deleted.Value,
				englishName?? (object)DBNull.Value,
				zipPrefix?? (object)DBNull.Value,
				flagresId==null? (object)DBNull.Value: flagresId.Value,
				addressLayout, 
				addressLayoutDomestic, 
				addressLayoutForeign, 
				currencyId==null? (object)DBNull.Value: currencyId.Value,
				orgNrText?? (object)DBNull.Value,
				domainName?? (object)DBNull.Value,
				registered, 
				registeredAssociateId, 
				updated, 
				updatedAssociateId, 
				updatedCount, 
				defaultLcid==null? (object)DBNull.Value: defaultLcid.Value,
				dialInPrefix?? (object)DBNull.Value,
				dialOutPrefix?? (object)DBNull.Value,
				interAreaPrefix?? (object)DBNull.Value,
				customPhoneDesc?? (object)DBNull.Value,
				phonePartOfNA==null? (object)DBNull.Value: phonePartOfNA.Value,
				isBuiltIn==null? (object)DBNull.Value: isBuiltIn.Value,
				isoNumber==null? (object)DBNull.Value: isoNumber.Value,
				abbrev3?? (object)DBNull.Value,
				abbrev2?? (object)DBNull.Value,
				tzLocationId==null? (object)DBNull.Value: tzLocationId.Value,
				phonePrefix, 
				timeOffset==null? (object)DBNull.Value: timeOffset.Value,
				timeName, 
				defaultTimeZone==null? (object)DBNull.Value: defaultTimeZone.Value}
				// A new array is built on every call, so writing into it does not change the
				// fields.
				;
		}

		/// <summary>
		/// Fills the fields from an array in the same order as GetObject; values must hold at least
		/// 34 entries.
		/// </summary>
		void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
		{
			// The direct path unboxes each value, so the array must carry the exact column types
			// and DBNull only in nullable slots.
			if(typeConverter == null)
			{
				// countryId is unboxed with no DBNull check, and it is the first assignment, so a
				// null id throws before any field changes.
				this.countryId = (int)values[0];
				this.name = (string)(values[1]==DBNull.Value? null: values[1]);
				this.rank = (short?)(values[2]==DBNull.Value? null: values[2]);
				this.tooltip = (string)(values[3]==DBNull.Value? null: values[3]);
				this.deleted = (short?)(values[4]==DBNull.Value? null: values[4]);
				this.englishName = (string)(values[5]==DBNull.Value? null: values[5]);
				this.zipPrefix = (string)(values[6]==DBNull.Value? null: values[6]);
				this.flagresId = (int?)(values[7]==DBNull.Value? null: values[7]);
				// The address layout columns are plain ints, so a DBNull in any of these slots
				// throws InvalidCastException.
				this.addressLayout = (int)values[8];
				// The layout fields have no DBNull check here, and a later failing cast does not
				// undo earlier ones: an exception at slot 9 leaves countryId through addressLayout
				// already replaced.
				this.addressLayoutDomestic = (int)values[9];
				this.addressLayoutForeign = (int)values[10];
				this.currencyId = (int?)(values[11]==DBNull.Value? null: values[11]);
				this.orgNrText = (string)(values[12]==DBNull.Value? null: values[12]);
				this.domainName = (string)(values[13]==DBNull.Value? null: values[13]);
				// Audit columns are plain ints and must be present; a DBNull here throws
				// InvalidCastException after slots 0 to 13 were already written.
				this.registered = (int)values[14];
				this.registeredAssociateId = (int)values[15];
				this.updated = (int)values[16];
				this.updatedAssociateId = (int)values[17];
				// Convert.ToInt16 lets the counter arrive as any numeric type; a value above 32767
				// throws OverflowException.
				this.updatedCount = Convert.ToInt16(values[18]);
				this.defaultLcid = (int?)(values[19]==DBNull.Value? null: values[19]);
				this.dialInPrefix = (string)(values[20]==DBNull.Value? null: values[20]);
				this.dialOutPrefix = (string)(values[21]==DBNull.Value? null: values[21]);
				this.interAreaPrefix = (string)(values[22]==DBNull.Value? null: values[22]);
				this.customPhoneDesc = (string)(values[23]==DBNull.Value? null: values[23]);
				this.phonePartOfNA = (short?)(values[24]==DBNull.Value? null: values[24]);
				this.isBuiltIn = (short?)(values[25]==DBNull.Value? null: values[25]);
				this.isoNumber = (int?)(values[26]==DBNull.Value? null: values[26]);
				this.abbrev3 = (string)(values[27]==DBNull.Value? null: values[27]);
				this.abbrev2 = (string)(values[28]==DBNull.Value? null: values[28]);
				this.tzLocationId = (int?)(values[29]==DBNull.Value? null: values[29]);
				// A DBNull in slot 30 becomes null, and GetObject sends this field unchanged, so
				// such a row is written back with a plain null rather than DBNull.
				this.phonePrefix = (string)(values[30]==DBNull.Value? null: values[30]);
				this.timeOffset = (short?)(values[31]==DBNull.Value? null: values[31]);
				// As with phonePrefix, a DBNull read in slot 32 comes back out of GetObject as a
				// plain null.
				this.timeName = (string)(values[32]==DBNull.Value? null: values[32]);
				// Slot 33 is the last one read; entries beyond index 33 are ignored.
				this.defaultTimeZone = (int?)(values[33]==DBNull.Value? null: values[33]);
				return;
			}
			// Every value goes through the converter with its target type, so null handling in
			// this branch depends entirely on ConvertSetValue.
			this.countryId= (int)typeConverter.ConvertSetValue(values[0] , typeof(int)); 
			// name has no special case in this branch; what a DBNull becomes depends on
			// ConvertSetValue returning something castable to string.
			this.name= (string)typeConverter.ConvertSetValue(values[1] , typeof(string)); 
			this.rank= (short?)typeConverter.ConvertSetValue(values[2] , typeof(short?)); 
			this.tooltip= (string)typeConverter.ConvertSetValue(values[3] , typeof(string)); 
			this.deleted= (short?)typeConverter.ConvertSetValue(values[4] , typeof(short?)); 
			this.englishName= (string)typeConverter.ConvertSetValue(values[5] , typeof(string)); 
			this.zipPrefix= (string)typeConverter.ConvertSetValue(values[6] , typeof(string)); 
			this.flagresId= (int?)typeConverter.ConvertSetValue(values[7] , typeof(int?)); 
			// A converter result of null or DBNull for these int slots makes the (int) cast throw,
			// so the converter must return a boxed int.
			this.addressLayout= (int)typeConverter.ConvertSetValue(values[8] , typeof(int)); 
			this.addressLayoutDomestic= (int)typeConverter.ConvertSetValue(values[9] , typeof(int)); 
			this.addressLayoutForeign= (int)typeConverter.ConvertSetValue(values[10] , typeof(int)); 
			this.currencyId= (int?)typeConverter.ConvertSetValue(values[11] , typeof(int?)); 
			this.orgNrText= (string)typeConverter.ConvertSetValue(values[12] , typeof(string)); 
			this.domainName= (string)typeConverter.ConvertSetValue(values[13] , typeof(string)); 
			this.registered= (int)typeConverter.ConvertSetValue(values[14] , typeof(int)); 
			this.registeredAssociateId= (int)typeConverter.ConvertSetValue(values[15] , typeof(int)); 
			this.updated= (int)typeConverter.ConvertSetValue(values[16] , typeof(int)); 
			this.updatedAssociateId= (int)typeConverter.ConvertSetValue(values[17] , typeof(int)); 
			// Unlike Convert.ToInt16 on the direct path, this is an unboxing cast, so the
			// converter must return a boxed short; a boxed int throws InvalidCastException.
			this.updatedCount= (short)typeConverter.ConvertSetValue(values[18] , typeof(short)); 
			this.defaultLcid= (int?)typeConverter.ConvertSetValue(values[19] , typeof(int?)); 
			this.dialInPrefix= (string)typeConverter.ConvertSetValue(values[20] , typeof(string)); 
			this.dialOutPrefix= (string)typeConverter.ConvertSetValue(values[21] , typeof(string)); 
			this.interAreaPrefix= (string)typeConverter.ConvertSetValue(values[22] , typeof(string)); 
			this.customPhoneDesc= (string)typeConverter.ConvertSetValue(values[23] , typeof(string)); 
			this.phonePartOfNA= (short?)typeConverter.ConvertSetValue(values[24] , typeof(short?)); 
			this.isBuiltIn= (short?)typeConverter.ConvertSetValue(values[25] , typeof(short?)); 
			this.isoNumber= (int?)typeConverter.ConvertSetValue(values[26] , typeof(int?)); 
			this.abbrev3= (string)typeConverter.ConvertSetValue(values[27] , typeof(string)); 
			this.abbrev2= (string)typeConverter.ConvertSetValue(values[28] , typeof(string)); 
			this.tzLocationId= (int?)typeConverter.ConvertSetValue(values[29] , typeof(int?)); 
			// phonePrefix goes through the converter with typeof(string) like the other string
			// columns; the plain null sent by GetObject applies only on the way out.
			this.phonePrefix= (string)typeConverter.ConvertSetValue(values[30] , typeof(string)); 
			this.timeOffset= (short?)typeConverter.ConvertSetValue(values[31] , typeof(short?)); 
			this.timeName= (string)typeConverter.ConvertSetValue(values[32] , typeof(string)); 
			// Like the direct path, this branch reads exactly slots 0 to 33 and has no return
			// value or rollback, so an exception here leaves the fields assigned before it.
			this.defaultTimeZone= (int?)typeConverter.ConvertSetValue(values[33] , typeof(int?)); 
		}
		#endregion
	}
}
