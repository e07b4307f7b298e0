using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Country rows.
    /// </summary>
    public interface ICountryFactory : IFactory<Country>, IFactory
    {
    }
}
