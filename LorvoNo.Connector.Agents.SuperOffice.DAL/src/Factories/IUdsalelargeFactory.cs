using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udsalelarge rows.
    /// </summary>
    public interface IUdsalelargeFactory : IFactory<Udsalelarge>, IFactory
    {
    }
}
