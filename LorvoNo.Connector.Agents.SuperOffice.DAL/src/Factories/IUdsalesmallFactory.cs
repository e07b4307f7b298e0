using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udsalesmall rows.
    /// </summary>
    public interface IUdsalesmallFactory : IFactory<Udsalesmall>, IFactory
    {
    }
}
