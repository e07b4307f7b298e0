using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Selectionmember rows.
    /// </summary>
    public interface ISelectionmemberFactory : IFactory<Selectionmember>, IFactory
    {
    }
}
