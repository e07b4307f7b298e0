using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Udcontactsmall rows.
    /// </summary>
    public interface IUdcontactsmallFactory : IFactory<Udcontactsmall>, IFactory
    {
    }
}
