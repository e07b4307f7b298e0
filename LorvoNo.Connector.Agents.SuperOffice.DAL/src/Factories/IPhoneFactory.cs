/*
 * Extends the Phone factory with SelectOwner, which yields every Phone for an owner id and can run
 * on a caller-supplied connection.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IPhoneFactory : IFactory<Phone>
	{
		IEnumerable<Phone> SelectOwner( int ownerId );
		IEnumerable<Phone> SelectOwner( int ownerId, IConnectionContext connection );
	}
}
