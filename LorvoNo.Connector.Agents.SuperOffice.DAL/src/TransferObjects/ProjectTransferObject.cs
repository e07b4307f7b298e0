/*
 * Holds one row of the Project table as twenty-six fields and moves it between the data layer's
 * object arrays and those fields. GetObject packs the fields into an array in declaration order,
 * turning null nullable values and null strings into DBNull.Value. SetObject unpacks an array with
 * the same positions, either by direct casts or through a type converter. The primary key is the
 * single int projectId, reached through the PrimaryKey built in the constructor, so key access and
 * the row's first column share one field. A change to the column list has to be made in GetObject
 * and in both SetObject branches, at the same indices.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Project
	/// </summary>
	public class ProjectTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		/// <summary>
		/// The delegates built in the constructor read and write projectId; SetID writes the values
		/// of the key passed to it through them.
		/// </summary>
		protected PrimaryKey _primaryKey;
		/// <summary>
		/// Key column at position 0 in both arrays, and the same field the primary key delegates
		/// read and write, so SetObject and SetID both change it.
		/// </summary>
		protected int projectId;
		protected string name;
		protected string projectNumber;
		protected int typeIdx;
		/// <summary>
		/// Nullable fields stand for columns that may hold NULL: GetObject turns null into
		/// DBNull.Value, and the direct SetObject branch turns DBNull.Value back into null.
		/// </summary>
		protected int? statusIdx;
		protected int associateId;
		protected int? textId;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		protected int? userdefId;
		protected string soundEx;
		protected short? source;
		protected int? userdef2Id;
		protected int? postitTextId;
		protected short updatedCount;
		protected int? groupId;
		protected int? tzLocationId;
		protected int? activeLinks;
		protected short? done;
		protected int? endDate;
		protected int? nextMilestoneDate;
		protected int? nmdAppointmentId;
		protected int? activeErpLinks;
		protected int? timeZoneId;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		/// <summary>
		/// Wraps projectId in a one-value PrimaryKey whose delegates capture this instance, so the
		/// key's getter returns the field's current value, not a copy taken here.
		/// </summary>
		public ProjectTransferObject()
			: base()
		{
			_primaryKey = new PrimaryKey(new PrimaryKeyValue(0, typeof(int),
				delegate { return projectId; },
				delegate(object value) { projectId = (int) value; }));
		}

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Assigns the incoming key's Values to this object's own key instead of replacing the key
		/// object, so the key built in the constructor stays in place.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		#endregion

		#region ITransferObject member
		/// <summary>
		/// Builds a new 26-element array on each call, where position i matches values[i] in
		/// SetObject; for example, index 4 is statusIdx, and a null statusIdx goes out as
		/// DBNull.Value.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				projectId,
				name ?? (object) DBNull.Value,
				projectNumber ?? (object) DBNull.Value,
				typeIdx,
				statusIdx == null ? DBNull.Value : (object) statusIdx.Value,
				associateId,
				textId == null ? DBNull.Value : (object) textId.Value,
				registered,
				registeredAssociateId,
				updated,
				updatedAssociateId,
				userdefId == null ? DBNull.Value : (object) userdefId.Value,
				soundEx ?? (object) DBNull.Value,
				source == null ? DBNull.Value : (object) source.Value,
				userdef2Id == null ? DBNull.Value : (object) userdef2Id.Value,
				postitTextId == null ? DBNull.Value : (object) postitTextId.Value,
				updatedCount,
				groupId == null ? DBNull.Value : (object) groupId.Value,
				tzLocationId == null ? DBNull.Value : (object) tzLocationId.Value,
				activeLinks == null ? DBNull.Value : (object) activeLinks.Value,
				done == null ? DBNull.Value : (object) done.Value,
				endDate == null ? DBNull.Value : (object) endDate.Value,
				nextMilestoneDate == null ? DBNull.Value : (object) nextMilestoneDate.Value,
				nmdAppointmentId == null ? DBNull.Value : (object) nmdAppointmentId.Value,
				activeErpLinks == null ? DBNull.Value : (object) activeErpLinks.Value,
				timeZoneId == null ? DBNull.Value : (object) timeZoneId.Value};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter each value is unboxed directly, so values must hold at least 26
			// elements of exactly the declared types. DBNull.Value in a non-nullable int column
			// such as index 0 throws InvalidCastException, and fields assigned before the throw
			// keep their new values.
			if ( typeConverter == null ) {
				projectId = (int) values[0];
				name = (string) (values[1] == DBNull.Value ? null : values[1]);
				projectNumber = (string) (values[2] == DBNull.Value ? null : values[2]);
				typeIdx = (int) values[3];
				statusIdx = (int?) (values[4] == DBNull.Value ? null : values[4]);
				associateId = (int) values[5];
				textId = (int?) (values[6] == DBNull.Value ? null : values[6]);
				registered = (int) values[7];
				registeredAssociateId = (int) values[8];
				updated = (int) values[9];
				updatedAssociateId = (int) values[10];
				userdefId = (int?) (values[11] == DBNull.Value ? null : values[11]);
				soundEx = (string) (values[12] == DBNull.Value ? null : values[12]);
				source = (short?) (values[13] == DBNull.Value ? null : values[13]);
				userdef2Id = (int?) (values[14] == DBNull.Value ? null : values[14]);
				postitTextId = (int?) (values[15] == DBNull.Value ? null : values[15]);
				// Convert.ToInt16 accepts any numeric boxed value, so a boxed int 3 gives 3, while
				// values outside -32768 to 32767 throw OverflowException; the short? casts at 13
				// and 20 need a boxed short or DBNull.Value.
				updatedCount = Convert.ToInt16(values[16]);
				groupId = (int?) (values[17] == DBNull.Value ? null : values[17]);
				tzLocationId = (int?) (values[18] == DBNull.Value ? null : values[18]);
				activeLinks = (int?) (values[19] == DBNull.Value ? null : values[19]);
				done = (short?) (values[20] == DBNull.Value ? null : values[20]);
				endDate = (int?) (values[21] == DBNull.Value ? null : values[21]);
				nextMilestoneDate = (int?) (values[22] == DBNull.Value ? null : values[22]);
				nmdAppointmentId = (int?) (values[23] == DBNull.Value ? null : values[23]);
				activeErpLinks = (int?) (values[24] == DBNull.Value ? null : values[24]);
				timeZoneId = (int?) (values[25] == DBNull.Value ? null : values[25]);
				return;
			}

			// With a converter, each raw value and its target type go to ConvertSetValue, and the
			// result is cast straight to the field type. For the int and short targets it must
			// therefore return a boxed value of that exact type, not null.
			projectId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			name = (string) typeConverter.ConvertSetValue(values[1], typeof(string));
			projectNumber = (string) typeConverter.ConvertSetValue(values[2], typeof(string));
			typeIdx = (int) typeConverter.ConvertSetValue(values[3], typeof(int));
			statusIdx = (int?) typeConverter.ConvertSetValue(values[4], typeof(int?));
			associateId = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
			textId = (int?) typeConverter.ConvertSetValue(values[6], typeof(int?));
			registered = (int) typeConverter.ConvertSetValue(values[7], typeof(int));
			registeredAssociateId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
			updated = (int) typeConverter.ConvertSetValue(values[9], typeof(int));
			updatedAssociateId = (int) typeConverter.ConvertSetValue(values[10], typeof(int));
			userdefId = (int?) typeConverter.ConvertSetValue(values[11], typeof(int?));
			soundEx = (string) typeConverter.ConvertSetValue(values[12], typeof(string));
			source = (short?) typeConverter.ConvertSetValue(values[13], typeof(short?));
			userdef2Id = (int?) typeConverter.ConvertSetValue(values[14], typeof(int?));
			postitTextId = (int?) typeConverter.ConvertSetValue(values[15], typeof(int?));
			updatedCount = (short) typeConverter.ConvertSetValue(values[16], typeof(short));
			groupId = (int?) typeConverter.ConvertSetValue(values[17], typeof(int?));
			tzLocationId = (int?) typeConverter.ConvertSetValue(values[18], typeof(int?));
			activeLinks = (int?) typeConverter.ConvertSetValue(values[19], typeof(int?));
			done = (short?) typeConverter.ConvertSetValue(values[20], typeof(short?));
			endDate = (int?) typeConverter.ConvertSetValue(values[21], typeof(int?));
			nextMilestoneDate = (int?) typeConverter.ConvertSetValue(values[22], typeof(int?));
			nmdAppointmentId = (int?) typeConverter.ConvertSetValue(values[23], typeof(int?));
			activeErpLinks = (int?) typeConverter.ConvertSetValue(values[24], typeof(int?));
			timeZoneId = (int?) typeConverter.ConvertSetValue(values[25], typeof(int?));
		}
		#endregion
	}
}
