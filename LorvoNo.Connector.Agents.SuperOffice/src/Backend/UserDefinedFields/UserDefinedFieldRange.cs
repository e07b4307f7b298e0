/*
 * Holds one fixed block of user-defined columns: a table, a column type prefix, and paired index
 * and code bounds that UserDefinedFieldDefinition uses to map a code to a column name.
 */
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.UserDefinedFields
{
	public class UserDefinedFieldRange
	{
		#region Declarations
		string table;
		string type;
		int beginIndex = 0;
		int endIndex = 0;
		int beginCode = 0;
		int endCode = 0;
		#endregion

		#region Properties
		public string Table { get { return table; } }
		public string Type { get { return type; } }
		public int BeginIndex { get { return beginIndex; } }
		public int EndIndex { get { return endIndex; } }
		public int BeginCode { get { return beginCode; } }
		public int EndCode { get { return endCode; } }
		#endregion

		#region Construction
		/// <summary>
		/// Leaves table and type null and every bound zero.
		/// </summary>
		public UserDefinedFieldRange()
		{
		}

		public UserDefinedFieldRange(string table, string type, int beginIndex, int endIndex, int beginCode, int endCode)
		{
			this.table = table;
			this.type = type;
			this.beginIndex = beginIndex;
			this.endIndex = endIndex;
			this.beginCode = beginCode;
			this.endCode = endCode;
		}
		#endregion
	}
}
