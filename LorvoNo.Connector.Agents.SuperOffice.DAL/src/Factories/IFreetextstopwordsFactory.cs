/*
 * Extends the Freetextstopwords factory with a single-entry lookup by word text, with or without a
 * caller-supplied connection.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IFreetextstopwordsFactory : IFactory<Freetextstopwords>
	{
		Freetextstopwords SelectWord( string word );
		Freetextstopwords SelectWord( string word, IConnectionContext connection );
	}
}
