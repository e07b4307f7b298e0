/*
 * Extends the generic IFactory for Address with two operations, SelectOwner and GoDeadLock. Each
 * comes as a pair of overloads: one without a connection argument and one that also takes an
 * IConnectionContext. SelectOwner yields Address objects for an owner id, and GoDeadLock returns a
 * bool.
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
    /// <summary>This class represents the factory for loading and saving <see cref="Address" /> objects.</summary>
    public interface IAddressFactory : CalbeNia.DAL.Interface.IFactory<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address>
    {
       System.Collections.Generic.IEnumerable<Business.Address> SelectOwner(int ownerId);
       System.Collections.Generic.IEnumerable<Business.Address> SelectOwner(int ownerId, IConnectionContext connection);
		bool GoDeadLock();
		bool GoDeadLock(IConnectionContext connection);
    }
}
