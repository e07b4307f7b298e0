using System;
using System.Linq;
using CalbeNia.DAL.Interface;
using LorvoNo.Exchange.Synchronizer.Conv;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Exporter
{
	public partial class SuperOfficeStateExporter
	{
		/// <summary>
		/// Deletes the rows of a table that pass <paramref name="filter"/>, by their primary keys; a
		/// null filter deletes every row.
		/// </summary>
		protected void Delete<T>(IFactory<T> factory, Func<T, bool> filter) where T : IPrimaryKeyAccessor
		{
			var rows = factory.SelectAll().Where(row => filter == null || filter(row)).ToList();
			ConversionLogger.Log("Delete: " + rows.Count + " rows of " + factory.Table);
			foreach (T row in rows)
			{
				factory.Delete((int)row.GetID());
			}
		}
	}
}
