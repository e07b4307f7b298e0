using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udpersonlarge rows.
    /// </summary>
    public interface IUdpersonlargeFactory : IFactory<Udpersonlarge>, IFactory
    {
    }
}
