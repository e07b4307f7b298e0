using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Category rows.
    /// </summary>
    public interface ICategoryFactory : IFactory<Category>, IFactory
    {
    }
}
