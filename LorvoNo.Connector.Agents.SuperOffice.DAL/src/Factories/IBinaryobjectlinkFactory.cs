using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Data access contract for Binaryobjectlink rows.
    /// </summary>
    public interface IBinaryobjectlinkFactory : IFactory<Binaryobjectlink>, IFactory
    {
    }
}
