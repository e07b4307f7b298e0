/*
 * Extends the Freetextwords factory with a single-entry lookup by word text, optionally on a given
 * connection.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IFreetextwordsFactory : IFactory<Freetextwords>
	{
		Freetextwords SelectWord( string word );
		Freetextwords SelectWord( string word, IConnectionContext connection );
	}
}
