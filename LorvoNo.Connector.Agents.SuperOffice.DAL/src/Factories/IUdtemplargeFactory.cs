using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udtemplarge rows.
    /// </summary>
    public interface IUdtemplargeFactory : IFactory<Udtemplarge>, IFactory
    {
    }
}
