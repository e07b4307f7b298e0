/*
 * Declares a Tzlocation factory contract whose one extra lookup returns a single Tzlocation for a
 * string location code, with or without an explicit IConnectionContext.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface ITzlocationFactory : IFactory<Tzlocation>, IFactory
    {
        Tzlocation SelectLocationCode(string locationCode);
        Tzlocation SelectLocationCode(string locationCode, IConnectionContext connection);
    }
}
