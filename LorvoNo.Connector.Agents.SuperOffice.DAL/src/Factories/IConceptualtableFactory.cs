/*
 * Declares a Conceptualtable factory that, beyond the generic operations, looks a record up by
 * name, optionally on a given connection.
 */
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface IConceptualtableFactory : IFactory<Conceptualtable>
    {
        Conceptualtable SelectName(string name);
        Conceptualtable SelectName(string name, IConnectionContext connection);
    }
}
