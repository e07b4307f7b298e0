/*
 * Adds project lookups that return ProjectNameTuple projections rather than full Project entities.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IProjectFactory : IFactory<Project>
	{
		/// <summary>
		/// SelectProjects takes no filter and yields a sequence, while SelectProject narrows the
		/// query to a single tuple by project id.
		/// </summary>
		IEnumerable<ProjectNameTuple> SelectProjects();
		IEnumerable<ProjectNameTuple> SelectProjects( IConnectionContext connection );

		ProjectNameTuple SelectProject( int projectId );
		ProjectNameTuple SelectProject( int projectId, IConnectionContext connection );
	}
}
