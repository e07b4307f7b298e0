using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Contact rows.
    /// </summary>
    public interface IContactFactory : IFactory<Contact>, IFactory
    {
    }
}
