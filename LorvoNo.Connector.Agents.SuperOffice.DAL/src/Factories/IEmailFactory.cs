/*
 * Declares email lookups on top of the generic IFactory<Email> contract: by person, across all
 * associates, or by address string. Each method has an overload that also takes an
 * IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IEmailFactory : IFactory<Email>
	{
		/// <summary>
		/// SelectPerson yields a single Email for a person id, while SelectPersonList yields every
		/// match for the same id as a sequence.
		/// </summary>
		Email SelectPerson( int personId );
		Email SelectPerson( int personId, IConnectionContext connection );

		IEnumerable<Email> SelectPersonList( int personId );
		IEnumerable<Email> SelectPersonList( int personId, IConnectionContext connection );

		IEnumerable<Email> SelectAllAssociates();
		IEnumerable<Email> SelectAllAssociates( IConnectionContext connection );

		Email SelectAddress( string emailAddress );
		Email SelectAddress( string emailAddress, IConnectionContext connection );
	}
}
