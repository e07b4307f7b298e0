using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udcontactlarge rows.
    /// </summary>
    public interface IUdcontactlargeFactory : IFactory<Udcontactlarge>, IFactory
    {
    }
}
