/*
 * Holds one physicaltable row as thirteen fields and maps it to and from object arrays in a fixed
 * column order: id, conceptualtableId, physicaldatabaseId, tablenumber, name, prefix, master,
 * datafilextent, indexfilextent, datafilemode, indexfilemode, pfldChecksum, checksum. GetObject
 * produces the array for writing, with DBNull standing for each absent value. SetObject fills the
 * fields back from a row, either by direct unboxing or through a type converter. Both methods must
 * keep the same positions, or values land in the wrong fields. The primary key is kept separately
 * in _primaryKey and is exposed only through IPrimaryKeyAccessor.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	public class PhysicaltableTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Private Variables
		/// <summary>
		/// Kept apart from id and created in the constructor, so GetID has an object to return
		/// until SetID replaces it.
		/// </summary>
		protected PrimaryKey _primaryKey;

		protected int id;

		protected int? conceptualtableId;

		protected int? physicaldatabaseId;

		protected short? tablenumber;

		protected string name;

		protected string prefix;

		protected short? master;

		protected short? datafilextent;

		protected short? indexfilextent;

		protected short? datafilemode;

		protected short? indexfilemode;

		protected int? pfldChecksum;

		protected int? checksum;
		#endregion

		public PhysicaltableTransferObject()
		{
			
			_primaryKey = new PrimaryKey();
		}

		#region IPrimaryKeyAccessor Members

		/// <summary>
		/// These are explicit interface members, reachable only through an IPrimaryKeyAccessor
		/// reference.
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
			// The length of 13 matches the highest index, 12, that SetObject reads, so both counts
			// must change together.
			object[] ret = new object[13];
			
			// The id is a non-nullable int and goes in unchanged. Every nullable field without a
			// value becomes DBNull.Value; for example a null master gives ret[6] = DBNull.Value.
			ret[0] = id;
			ret[1] = conceptualtableId == null ? DBNull.Value : (object)conceptualtableId.Value;
			ret[2] = physicaldatabaseId == null ? DBNull.Value : (object)physicaldatabaseId.Value;
			ret[3] = tablenumber == null ? DBNull.Value : (object)tablenumber.Value;
			// Both string columns, name and prefix, map null to DBNull.Value through ??.
			ret[4] = name ?? ((object)DBNull.Value);
			ret[5] = prefix ?? ((object)DBNull.Value);
			ret[6] = master == null ? DBNull.Value : (object)master.Value;
			ret[7] = datafilextent == null ? DBNull.Value : (object)datafilextent.Value;
			ret[8] = indexfilextent == null ? DBNull.Value : (object)indexfilextent.Value;
			ret[9] = datafilemode == null ? DBNull.Value : (object)datafilemode.Value;
			ret[10] = indexfilemode == null ? DBNull.Value : (object)indexfilemode.Value;
			ret[11] = pfldChecksum == null ? DBNull.Value : (object)pfldChecksum.Value;
			ret[12] = checksum == null ? DBNull.Value : (object)checksum.Value;

			return ret;
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if( typeConverter == null )
			{
				// With no converter, values are unboxed directly and must already be their exact
				// boxed types. A boxed long in values[1] makes the int? cast throw
				// InvalidCastException, and a null in values[0] makes the int unboxing throw.
				id = 			 (int)values[0];
				conceptualtableId = 			 (int?)(values[1] == DBNull.Value ? null : values[1]);
				physicaldatabaseId = 			 (int?)(values[2] == DBNull.Value ? null : values[2]);
				tablenumber = 			 (short?)(values[3] == DBNull.Value ? null : values[3]);
				// DBNull in a string column becomes null. Any other value must already be a
				// string, or the cast throws.
				name = 			 (string)(values[4] == DBNull.Value ? null : values[4]);
				prefix = 			 (string)(values[5] == DBNull.Value ? null : values[5]);
				master = 			 (short?)(values[6] == DBNull.Value ? null : values[6]);
				datafilextent = 			 (short?)(values[7] == DBNull.Value ? null : values[7]);
				indexfilextent = 			 (short?)(values[8] == DBNull.Value ? null : values[8]);
				datafilemode = 			 (short?)(values[9] == DBNull.Value ? null : values[9]);
				indexfilemode = 			 (short?)(values[10] == DBNull.Value ? null : values[10]);
				pfldChecksum = 			 (int?)(values[11] == DBNull.Value ? null : values[11]);
				checksum = 			 (int?)(values[12] == DBNull.Value ? null : values[12]);
			}
			else
			{
				// With a converter, each column goes through ConvertSetValue with its target type,
				// and the result is cast to that type.
				id = 			 (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				conceptualtableId = 			 (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
				physicaldatabaseId = 			 (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
				tablenumber = 			 (short?)typeConverter.ConvertSetValue(values[3], typeof(short?));
				name = 			 (string)typeConverter.ConvertSetValue(values[4], typeof(string));
				prefix = 			 (string)typeConverter.ConvertSetValue(values[5], typeof(string));
				master = 			 (short?)typeConverter.ConvertSetValue(values[6], typeof(short?));
				datafilextent = 			 (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
				indexfilextent = 			 (short?)typeConverter.ConvertSetValue(values[8], typeof(short?));
				datafilemode = 			 (short?)typeConverter.ConvertSetValue(values[9], typeof(short?));
				indexfilemode = 			 (short?)typeConverter.ConvertSetValue(values[10], typeof(short?));
				pfldChecksum = 			 (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
				checksum = 			 (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));

			}
		}
		#endregion
	}
}
