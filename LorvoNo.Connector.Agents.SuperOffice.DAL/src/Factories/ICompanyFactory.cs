using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Company rows.
    /// </summary>
    public interface ICompanyFactory : IFactory<Company>, IFactory
    {
    }
}
