using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udlistdefinition rows.
    /// </summary>
    public interface IUdlistdefinitionFactory : IFactory<Udlistdefinition>, IFactory
    {
    }
}
