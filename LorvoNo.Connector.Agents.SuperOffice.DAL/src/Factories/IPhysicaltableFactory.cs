using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Physicaltable rows.
    /// </summary>
    public interface IPhysicaltableFactory : IFactory<Physicaltable>, IFactory
    {
    }
}
