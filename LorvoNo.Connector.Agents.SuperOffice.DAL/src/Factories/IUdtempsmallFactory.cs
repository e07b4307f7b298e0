using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udtempsmall rows.
    /// </summary>
    public interface IUdtempsmallFactory : IFactory<Udtempsmall>, IFactory
    {
    }
}
