/*
 * Declares a Text factory contract whose one extra lookup returns a single Text for a type and
 * owner id pair.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface ITextFactory : IFactory<Text>, IFactory
    {
        Text SelectOwner(int type, int ownerId);
        Text SelectOwner(int type, int ownerId, IConnectionContext connection);
    }
}
