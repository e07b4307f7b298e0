/*
 * Holds one conceptualdatabase row as eight fields and moves it to and from object arrays in a
 * fixed column order: id, name, metaversion, metarevision, version, revision, ctabChecksum,
 * checksum. GetObject packs the fields for writing, and SetObject unpacks a row that has been
 * read, so both methods must keep the same index order. The primary key is kept apart from id, in
 * _primaryKey, and is reached only through IPrimaryKeyAccessor.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	public class ConceptualdatabaseTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Private Variables
		/// <summary>
		/// Created in the constructor, so GetID returns a key object until SetID replaces it.
		/// </summary>
		protected PrimaryKey _primaryKey;

		protected int id;

		protected string name;

		protected int? metaversion;

		protected short? metarevision;

		protected int? version;

		protected short? revision;

		protected int? ctabChecksum;

		protected int? checksum;
		#endregion

		public ConceptualdatabaseTransferObject()
		{
			
			_primaryKey = new PrimaryKey();
		}

		#region IPrimaryKeyAccessor Members

		/// <summary>
		/// These are explicit interface members, so they can be reached only through an
		/// IPrimaryKeyAccessor reference and not through a Conceptualdatabase one.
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
			object[] ret = new object[8];
			
			ret[0] = id;
			// A null field becomes DBNull.Value; for example a null metaversion gives ret[2] =
			// DBNull.Value. The id is a plain int and is stored as it is.
			ret[1] = name ?? ((object)DBNull.Value);
			ret[2] = metaversion == null ? DBNull.Value : (object)metaversion.Value;
			ret[3] = metarevision == null ? DBNull.Value : (object)metarevision.Value;
			ret[4] = version == null ? DBNull.Value : (object)version.Value;
			ret[5] = revision == null ? DBNull.Value : (object)revision.Value;
			ret[6] = ctabChecksum == null ? DBNull.Value : (object)ctabChecksum.Value;
			ret[7] = checksum == null ? DBNull.Value : (object)checksum.Value;

			return ret;
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if( typeConverter == null )
			{
				// Without a converter, each value is unboxed directly, so it must already be the
				// exact boxed type. A boxed int in values[3] makes the short? cast throw
				// InvalidCastException.
				id = 			 (int)values[0];
				name = 			 (string)(values[1] == DBNull.Value ? null : values[1]);
				metaversion = 			 (int?)(values[2] == DBNull.Value ? null : values[2]);
				metarevision = 			 (short?)(values[3] == DBNull.Value ? null : values[3]);
				version = 			 (int?)(values[4] == DBNull.Value ? null : values[4]);
				revision = 			 (short?)(values[5] == DBNull.Value ? null : values[5]);
				ctabChecksum = 			 (int?)(values[6] == DBNull.Value ? null : values[6]);
				checksum = 			 (int?)(values[7] == DBNull.Value ? null : values[7]);
			}
			else
			{
				// With a converter, each value is passed to ConvertSetValue with its field's
				// target type, and the result is cast to that type.
				id = 			 (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				name = 			 (string)typeConverter.ConvertSetValue(values[1], typeof(string));
				metaversion = 			 (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
				metarevision = 			 (short?)typeConverter.ConvertSetValue(values[3], typeof(short?));
				version = 			 (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
				revision = 			 (short?)typeConverter.ConvertSetValue(values[5], typeof(short?));
				ctabChecksum = 			 (int?)typeConverter.ConvertSetValue(values[6], typeof(int?));
				checksum = 			 (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));

			}
		}
		#endregion
	}
}
