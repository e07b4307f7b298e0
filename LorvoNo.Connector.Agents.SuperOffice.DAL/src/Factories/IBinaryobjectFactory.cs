/*
 * Extends the generic IFactory for Binaryobject with SelectPersonImage. Unlike the
 * collection-returning queries of the other factories, it returns a single Binaryobject for an
 * owner record id, and a second overload also takes an IConnectionContext.
 */
using CalbeNia.DAL.Expressions;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>This class represents the factory for loading and saving <see cref="Binaryobject" /> objects.</summary>
    public interface IBinaryobjectFactory : CalbeNia.DAL.Interface.IFactory<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Binaryobject>
    {
       LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Binaryobject SelectPersonImage(int ownerRecord);
       LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Binaryobject SelectPersonImage(int ownerRecord, IConnectionContext connection);
    }
}
