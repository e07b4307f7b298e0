/*
 * Pairs a column id with a label string over inherited fields. GetDefault gives column 0 and an
 * empty label, and the types match Udeffield.ColumnId and Udeffield.FieldLabel, so values copy
 * across without conversion.
 */
using System;


using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	public class UdeffieldLabelTuple : UdeffieldLabelTupleTransferObject {

		public int ColumnId {
			get { return columnId; }
			set { columnId = value; }
		}

		public string FieldLabel {
			get { return fieldLabel; }
			set { fieldLabel = value; }
		}


		public static UdeffieldLabelTuple GetDefault() {
			return new UdeffieldLabelTuple {
				columnId = 0,
				fieldLabel = String.Empty
			};
		}

	}

}
