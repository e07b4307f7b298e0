using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Usergroup rows.
    /// </summary>
    public interface IUsergroupFactory : IFactory<Usergroup>, IFactory
    {
    }
}
