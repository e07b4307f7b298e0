/*
 * Declares a Url factory contract whose one extra lookup returns a single Url for a contact id,
 * with or without an explicit IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface IUrlFactory : IFactory<Url>, IFactory
    {
        Url SelectContact(int contactId);
        Url SelectContact(int contactId, IConnectionContext connection);
    }
}
