/*
 * Extends the Searchcat factory with SelectCategories, which yields SearchcatNameTuple projections
 * and takes no filter. It can run with or without a caller-supplied IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISearchcatFactory : IFactory<Searchcat>
	{
		IEnumerable<SearchcatNameTuple>SelectCategories();
		IEnumerable<SearchcatNameTuple>SelectCategories( IConnectionContext connection );
	}
}
