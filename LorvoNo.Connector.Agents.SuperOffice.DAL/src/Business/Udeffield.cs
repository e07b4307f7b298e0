/*
 * Holds thirty-six values as plain read-write properties over fields inherited from
 * UdeffieldTransferObject. These are ids such as OwnerTableId, ColumnId and UDListDefinitionId;
 * display values such as labels, tooltip, format mask and label and field position and size; and
 * registration, update and version values. Each property passes its value straight through, with
 * no range or consistency check between related values. GetDefault supplies an instance with zeros
 * and empty strings in every slot.
 */
using System;

using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class Udeffield : UdeffieldTransferObject {

		public int UDefFieldId {
			get { return uDefFieldId; }
			set { uDefFieldId = value; }
		}

		/// <summary>
		/// Int16 covers -32768 to 32767. Storing a larger int needs an explicit cast, which wraps
		/// in an unchecked context; for example, (short)40000 gives -25536.
		/// </summary>
		public Int16 OwnerTableId {
			get { return ownerTableId; }
			set { ownerTableId = value; }
		}

		public Int16 TabOrder {
			get { return tabOrder; }
			set { tabOrder = value; }
		}

		public Int16 FieldType {
			get { return fieldType; }
			set { fieldType = value; }
		}

		/// <summary>
		/// Nullable here, while Udlistdefinition.ListTableId is a plain Int16. Copying from this
		/// property into that one needs .Value, which throws when this holds null, or
		/// GetValueOrDefault, which turns null into 0.
		/// </summary>
		public Nullable<Int16> ListTableId {
			get { return listTableId; }
			set { listTableId = value; }
		}

		public int UDListDefinitionId {
			get { return uDListDefinitionId; }
			set { uDListDefinitionId = value; }
		}

		public int ColumnId {
			get { return columnId; }
			set { columnId = value; }
		}

		public Nullable<Int16> TextLength {
			get { return textLength; }
			set { textLength = value; }
		}

		public String FieldDefault {
			get { return fieldDefault; }
			set { fieldDefault = value; }
		}

		public Nullable<Int16> Indexed {
			get { return indexed; }
			set { indexed = value; }
		}

		/// <summary>
		/// Mandatory is a non-nullable Int16, while Indexed and ReadOnly beside it are nullable, so
		/// only those two can carry null.
		/// </summary>
		public Int16 Mandatory {
			get { return mandatory; }
			set { mandatory = value; }
		}

		/// <summary>
		/// The backing field is named readOnly_ with a trailing underscore, and code that sets the
		/// field directly, as GetDefault does, must use that name.
		/// </summary>
		public Nullable<Int16> ReadOnly {
			get { return readOnly_; }
			set { readOnly_ = value; }
		}

		public String Tooltip {
			get { return tooltip; }
			set { tooltip = value; }
		}

		public String FieldLabel {
			get { return fieldLabel; }
			set { fieldLabel = value; }
		}

		/// <summary>
		/// The four label values and the four field values below are independent nullable Int16s
		/// stored as given, with no check between them. For example, a width of 0 or a negative top
		/// is kept unchanged.
		/// </summary>
		public Nullable<Int16> LabelLeft {
			get { return labelLeft; }
			set { labelLeft = value; }
		}

		public Nullable<Int16> LabelTop {
			get { return labelTop; }
			set { labelTop = value; }
		}

		public Nullable<Int16> LabelWidth {
			get { return labelWidth; }
			set { labelWidth = value; }
		}

		public Nullable<Int16> LabelHeight {
			get { return labelHeight; }
			set { labelHeight = value; }
		}

		public Nullable<Int16> FieldLeft {
			get { return fieldLeft; }
			set { fieldLeft = value; }
		}

		public Nullable<Int16> FieldTop {
			get { return fieldTop; }
			set { fieldTop = value; }
		}

		public Nullable<Int16> FieldWidth {
			get { return fieldWidth; }
			set { fieldWidth = value; }
		}

		public Nullable<Int16> FieldHeight {
			get { return fieldHeight; }
			set { fieldHeight = value; }
		}

		/// <summary>
		/// Has the same Nullable&lt;Int16&gt; type as UdeffieldVersionTuple.Version, so a value
		/// moves between the two without a cast.
		/// </summary>
		public Nullable<Int16> Version {
			get { return version; }
			set { version = value; }
		}

		public Nullable<int> LastVersionId {
			get { return lastVersionId; }
			set { lastVersionId = value; }
		}

		public Nullable<Int16> Page1LineNo {
			get { return page1LineNo; }
			set { page1LineNo = value; }
		}

		public int Registered {
			get { return registered; }
			set { registered = value; }
		}

		public int RegisteredAssociateId {
			get { return registeredAssociateId; }
			set { registeredAssociateId = value; }
		}

		public int Updated {
			get { return updated; }
			set { updated = value; }
		}

		public int UpdatedAssociateId {
			get { return updatedAssociateId; }
			set { updatedAssociateId = value; }
		}

		public Int16 UpdatedCount {
			get { return updatedCount; }
			set { updatedCount = value; }
		}

		public Nullable<int> UdefIdentity {
			get { return udefIdentity; }
			set { udefIdentity = value; }
		}

		public Nullable<Int16> HideLabel {
			get { return hideLabel; }
			set { hideLabel = value; }
		}

		public Nullable<Int16> Justification {
			get { return justification; }
			set { justification = value; }
		}

		public String ProgId {
			get { return progId; }
			set { progId = value; }
		}

		public String FormatMask {
			get { return formatMask; }
			set { formatMask = value; }
		}

		public String ShortLabel {
			get { return shortLabel; }
			set { shortLabel = value; }
		}


		/// <summary>
		/// Every nullable value comes out as 0 rather than null, including ListTableId, TextLength,
		/// Indexed, ReadOnly, the label and field values and LastVersionId. The six strings come
		/// out as String.Empty. The literal 0 converts implicitly to Int16 and
		/// Nullable&lt;Int16&gt; because it is a constant within range.
		/// </summary>
		public static Udeffield GetDefault() {
			return new Udeffield {
				uDefFieldId = 0,
				ownerTableId = 0,
				tabOrder = 0,
				fieldType = 0,
				listTableId = 0,
				uDListDefinitionId = 0,
				columnId = 0,
				textLength = 0,
				fieldDefault = String.Empty,
				indexed = 0,
				mandatory = 0,
				readOnly_ = 0,
				tooltip = String.Empty,
				fieldLabel = String.Empty,
				labelLeft = 0,
				labelTop = 0,
				labelWidth = 0,
				labelHeight = 0,
				fieldLeft = 0,
				fieldTop = 0,
				fieldWidth = 0,
				fieldHeight = 0,
				version = 0,
				lastVersionId = 0,
				page1LineNo = 0,
				registered = 0,
				registeredAssociateId = 0,
				updated = 0,
				updatedAssociateId = 0,
				updatedCount = 0,
				udefIdentity = 0,
				hideLabel = 0,
				justification = 0,
				progId = String.Empty,
				formatMask = String.Empty,
				shortLabel = String.Empty
			};
		}

	}

}
