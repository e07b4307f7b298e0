/*
 * Holds one conceptualtable row as nine fields and converts it to and from object arrays in a
 * fixed column order: id, tablenumber, conceptualdatabaseId, name, version, vlenstartfieldnumber,
 * sequencefieldnumber, cfldChecksum, checksum. GetObject builds the array used for writing, and
 * SetObject fills the fields from a row that has been read. Both methods depend on that same index
 * order, so adding or moving a column means changing both together. The primary key object is
 * separate from id and is exposed only through IPrimaryKeyAccessor.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	public class ConceptualtableTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Private Variables
		/// <summary>
		/// Set to a new PrimaryKey in the constructor, so it holds an object until SetID replaces
		/// it.
		/// </summary>
		protected PrimaryKey _primaryKey;

		protected int id;

		protected short? tablenumber;

		protected int? conceptualdatabaseId;

		protected string name;

		protected short? version;

		protected short? vlenstartfieldnumber;

		protected short? sequencefieldnumber;

		protected int? cfldChecksum;

		protected int? checksum;
		#endregion

		public ConceptualtableTransferObject()
		{
			
			_primaryKey = new PrimaryKey();
		}

		#region IPrimaryKeyAccessor Members

		/// <summary>
		/// These are explicit interface members, visible only when the object is used as an
		/// IPrimaryKeyAccessor.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey = key;
		}
		#endregion

		#region ITransferObject Members
		object[] ITransferObject.GetObject()
		{
			// The array length of 9 must equal the number of columns that SetObject reads back.
			object[] ret = new object[9];
			
			ret[0] = id;
			// Nullable fields without a value become DBNull.Value; for example a null tablenumber
			// gives ret[1] = DBNull.Value. The string name uses ?? for the same effect.
			ret[1] = tablenumber == null ? DBNull.Value : (object)tablenumber.Value;
			ret[2] = conceptualdatabaseId == null ? DBNull.Value : (object)conceptualdatabaseId.Value;
			ret[3] = name ?? ((object)DBNull.Value);
			ret[4] = version == null ? DBNull.Value : (object)version.Value;
			ret[5] = vlenstartfieldnumber == null ? DBNull.Value : (object)vlenstartfieldnumber.Value;
			ret[6] = sequencefieldnumber == null ? DBNull.Value : (object)sequencefieldnumber.Value;
			ret[7] = cfldChecksum == null ? DBNull.Value : (object)cfldChecksum.Value;
			ret[8] = checksum == null ? DBNull.Value : (object)checksum.Value;

			return ret;
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if( typeConverter == null )
			{
				// With no converter, DBNull becomes null and everything else is unboxed directly.
				// A boxed int in values[1] therefore throws InvalidCastException on the short?
				// cast.
				id = 			 (int)values[0];
				tablenumber = 			 (short?)(values[1] == DBNull.Value ? null : values[1]);
				conceptualdatabaseId = 			 (int?)(values[2] == DBNull.Value ? null : values[2]);
				name = 			 (string)(values[3] == DBNull.Value ? null : values[3]);
				version = 			 (short?)(values[4] == DBNull.Value ? null : values[4]);
				vlenstartfieldnumber = 			 (short?)(values[5] == DBNull.Value ? null : values[5]);
				sequencefieldnumber = 			 (short?)(values[6] == DBNull.Value ? null : values[6]);
				cfldChecksum = 			 (int?)(values[7] == DBNull.Value ? null : values[7]);
				checksum = 			 (int?)(values[8] == DBNull.Value ? null : values[8]);
			}
			else
			{
				// With a converter, each column is converted to its field's target type before the
				// cast, so the source type need not match.
				id = 			 (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				tablenumber = 			 (short?)typeConverter.ConvertSetValue(values[1], typeof(short?));
				conceptualdatabaseId = 			 (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
				name = 			 (string)typeConverter.ConvertSetValue(values[3], typeof(string));
				version = 			 (short?)typeConverter.ConvertSetValue(values[4], typeof(short?));
				vlenstartfieldnumber = 			 (short?)typeConverter.ConvertSetValue(values[5], typeof(short?));
				sequencefieldnumber = 			 (short?)typeConverter.ConvertSetValue(values[6], typeof(short?));
				cfldChecksum = 			 (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
				checksum = 			 (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));

			}
		}
		#endregion
	}
}
