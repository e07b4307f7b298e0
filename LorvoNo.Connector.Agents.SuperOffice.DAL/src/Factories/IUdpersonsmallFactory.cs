using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udpersonsmall rows.
    /// </summary>
    public interface IUdpersonsmallFactory : IFactory<Udpersonsmall>, IFactory
    {
    }
}
