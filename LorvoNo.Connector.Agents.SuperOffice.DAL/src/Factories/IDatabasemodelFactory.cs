using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Databasemodel rows.
    /// </summary>
    public interface IDatabasemodelFactory : IFactory<Databasemodel>, IFactory
    {
    }
}
