/*
 * Declares the Syncusers query contract, adding count, rank and associate lookups plus person
 * projections to the IFactory base contracts, each paired with an overload taking an explicit
 * IConnectionContext.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface ISyncusersFactory : IFactory<Syncusers>, IFactory
    {
        SyncusersUserCountTuple SelectUserCount();
        SyncusersUserCountTuple SelectUserCount(IConnectionContext connection);

        IEnumerable<Syncusers> SelectRank(int rank);
        IEnumerable<Syncusers> SelectRank(int rank, IConnectionContext connection);

        /// <summary>
        /// Returns a single Syncusers, whereas SelectRank returns a sequence.
        /// </summary>
        Syncusers SelectAssociate(int associateId);
        Syncusers SelectAssociate(int associateId, IConnectionContext connection);

        IEnumerable<SyncusersPersonTuple> SelectPersons(bool selectAssociate, int associateId);
        IEnumerable<SyncusersPersonTuple> SelectPersons(bool selectAssociate, int associateId, IConnectionContext connection);

        /// <summary>
        /// Takes the same arguments as SelectPersons but returns SyncusersAssociateTuple instead of
        /// SyncusersPersonTuple.
        /// </summary>
        IEnumerable<SyncusersAssociateTuple> SelectOldPersons(bool selectAssociate, int associateId);
        IEnumerable<SyncusersAssociateTuple> SelectOldPersons(bool selectAssociate, int associateId, IConnectionContext connection);

        /// <summary>
        /// Parameterless; the bool result reports the outcome as defined by the implementation.
        /// </summary>
        bool DeleteAll();
        bool DeleteAll(IConnectionContext connection);
    }
}
