using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Conceptualdatabase rows.
    /// </summary>
    public interface IConceptualdatabaseFactory : IFactory<Conceptualdatabase>, IFactory
    {
    }
}
