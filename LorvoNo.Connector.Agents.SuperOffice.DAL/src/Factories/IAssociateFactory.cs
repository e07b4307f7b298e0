/*
 * Extends the generic IFactory for Associate with two queries, each offered with and without an
 * IConnectionContext argument. Both take the same selectAssociate flag and associate id.
 * SelectAssociates returns AssociatePersonTuple rows, while SelectResources returns full Associate
 * objects.
 */
using System.Collections;
using System.Collections.Generic;

using CalbeNia.DAL.Expressions;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>This class represents the factory for loading and saving <see cref="Associate" /> objects.</summary>
    public interface IAssociateFactory : CalbeNia.DAL.Interface.IFactory<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Associate>
    {
       System.Collections.Generic.IEnumerable<Business.AssociatePersonTuple> SelectAssociates(bool selectAssociate, int associateId);
       System.Collections.Generic.IEnumerable<Business.AssociatePersonTuple> SelectAssociates(bool selectAssociate, int associateId, IConnectionContext connection);
       System.Collections.Generic.IEnumerable<Business.Associate> SelectResources(bool selectAssociate, int associateId);
       System.Collections.Generic.IEnumerable<Business.Associate> SelectResources(bool selectAssociate, int associateId, IConnectionContext connection);
    }
}
