/*
 * Maps every localized form of each task name, ignoring case, to its task id; when two tasks share
 * a form, the later one wins.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class TaskCatalog
	{
		public Dictionary< string, int > map = new Dictionary<string, int>( StringComparer.OrdinalIgnoreCase );


		public TaskCatalog()
		{
		}


		public void Initialize( DataProvider provider )
		{
			foreach (TaskNameTuple tuple in provider.Catalog.Task.SelectTasks())
			{
				foreach (string name in ListInternationalizationSupport.GetAllItems( tuple.Name ))
				{
					map[ name ] = tuple.TaskId;
				}
			}
		}


		/// <summary>
		/// Returns -1 for an unknown name; a null name makes TryGetValue throw.
		/// </summary>
		public int MatchTask( string name )
		{
			int taskId;

			if (map.TryGetValue( name, out taskId))
			{
				return taskId;
			}

			return -1;
		}
	}
}
