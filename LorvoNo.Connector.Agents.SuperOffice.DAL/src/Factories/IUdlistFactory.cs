using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udlist rows.
    /// </summary>
    public interface IUdlistFactory : IFactory<Udlist>, IFactory
    {
    }
}
