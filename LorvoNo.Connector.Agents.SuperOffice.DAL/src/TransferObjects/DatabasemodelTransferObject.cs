/*
 * Holds one databasemodel row of four columns and moves it to and from an object array in the
 * order id, version, unicode flag and binary data. The key built in the constructor reads and
 * writes databasemodelId through delegates, so GetID and SetID act on that field. SetObject fills
 * the fields by direct unboxing, mapping DBNull.Value to null, or through the converter when one
 * is given.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	using System;
	using System.Data.Common;
	using CalbeNia.DAL;
	using CalbeNia.DAL.Interface;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common.Helpers;

	/// <remarks>Represents databasemodel object instance. </remarks>
	public class DatabasemodelTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
	{
		#region Fields

		#region Storage fields

		protected CalbeNia.DAL.PrimaryKey _primaryKey;
		protected int databasemodelId;
		protected string modelVersion;
		protected System.Nullable<short> isDatabaseUnicode;
		/// <summary>
		/// SetObject stores the array it is given, and GetObject hands out that same reference,
		/// sending null as DBNull.Value.
		/// </summary>
		protected byte[] modelData;
		#endregion

		#endregion

		#region Constructor
		public DatabasemodelTransferObject()
		{
			this._primaryKey = new PrimaryKey(
				new PrimaryKeyValue(0, typeof(int), 
				delegate() { return this.databasemodelId; },
				delegate(object value) { this.databasemodelId = (int)value; }));
		}
		#endregion

		#region IPrimaryKeyAccessor

		PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID() 
		{ 
			return this._primaryKey; 
		}
		void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(PrimaryKey key) 
		{
			this._primaryKey.Values = key.Values; 
		}
		#endregion

		#region ITransferObject

		object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
		{
			return new object[] {  
				databasemodelId, 
				modelVersion, 
				isDatabaseUnicode==null? (object)DBNull.Value: isDatabaseUnicode.Value,
				modelData?? (object)DBNull.Value}
				;
		}

		void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
		{
			if(typeConverter == null)
			{
				this.databasemodelId = (int)values[0];
				this.modelVersion = (string)(values[1]==DBNull.Value? null: values[1]);
				// Needs a boxed short or DBNull.Value here, because a boxed int throws
				// InvalidCastException.
				this.isDatabaseUnicode = (short?)(values[2]==DBNull.Value? null: values[2]);
				this.modelData = (byte[])(values[3]==DBNull.Value? null: values[3]);
				return;
			}
			// values needs at least 4 entries, and the converter's result for slot 0 must be a
			// non-null boxed int.
			this.databasemodelId= (int)typeConverter.ConvertSetValue(values[0] , typeof(int)); 
			this.modelVersion= (string)typeConverter.ConvertSetValue(values[1] , typeof(string)); 
			this.isDatabaseUnicode= (short?)typeConverter.ConvertSetValue(values[2] , typeof(short?)); 
			this.modelData= (byte[])typeConverter.ConvertSetValue(values[3] , typeof(byte[])); 
		}
		#endregion
	}
}
