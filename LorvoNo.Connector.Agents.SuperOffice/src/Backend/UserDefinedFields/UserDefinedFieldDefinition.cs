/*
 * Turns a numeric column code inside a UserDefinedFieldRange into the column name and key column
 * names, recomputing each value from the range on every property read.
 */
using System;
using System.Linq;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.UserDefinedFields
{
	public class UserDefinedFieldDefinition
	{
		#region Declarations
		UserDefinedFieldRange range;
		int columnId = 0;
		#endregion

		#region Properties
		public string Table { get { return range.Table; } }
		public string Type { get { return range.Type; } }
		public string Column { get { return GetColumnName(); } }
		public string TableKey { get { return GetTableKey(); } }
		public string BaseKey { get { return GetBaseKey(); } }
		#endregion

		#region Construction
		internal UserDefinedFieldDefinition(UserDefinedFieldRange range, int columnId)
		{
			this.range = range;
			this.columnId = columnId;
		}
		#endregion

		#region Private Methods
		private string GetColumnName()
		{
			// Shifts the code from BeginCode onto BeginIndex and pads to two digits: Type "long",
			// BeginIndex 1, BeginCode 10, columnId 12 gives "long03".
			return range.Type + (range.BeginIndex + (columnId - range.BeginCode)).ToString("00");
		}

		private string GetTableKey()
		{
			return range.Table + "_id";
		}

		private string GetBaseKey()
		{
			// Tables named with "large" use the second base key; IsSecondBaseKey repeats this
			// test, so both must change together.
			if (range.Table.Contains("large"))
				return "userdef2_id";
			else
				return "userdef_id";
		}
		#endregion

		#region Public Methods
		public bool IsSecondBaseKey()
		{
			return range.Table.Contains("large");
		}
		#endregion
	}
}
