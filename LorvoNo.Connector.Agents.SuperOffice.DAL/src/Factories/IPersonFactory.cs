using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Person rows.
    /// </summary>
    public interface IPersonFactory : IFactory<Person>, IFactory
    {
    }
}
