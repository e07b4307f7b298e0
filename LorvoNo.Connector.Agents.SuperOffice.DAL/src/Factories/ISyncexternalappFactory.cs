/*
 * Extends the Syncexternalapp factory with sequence lookups, either by an external id string or by
 * an associate id. It also adds DeleteAll, which returns a bool.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISyncexternalappFactory : IFactory<Syncexternalapp>
	{
		IEnumerable<Syncexternalapp>SelectExternal( string externalId );
		IEnumerable<Syncexternalapp>SelectExternal( string externalId, IConnectionContext connection );

		IEnumerable<Syncexternalapp>SelectAssociate( int associateId );
		IEnumerable<Syncexternalapp>SelectAssociate( int associateId, IConnectionContext connection );

		/// <summary>
		/// DeleteAll takes no key or filter parameter, so callers cannot narrow what it removes.
		/// </summary>
		bool DeleteAll();
		bool DeleteAll( IConnectionContext connection );
	}
}
