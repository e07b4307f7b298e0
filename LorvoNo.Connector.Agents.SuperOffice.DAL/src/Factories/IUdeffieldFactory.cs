/*
 * Declares the Udeffield query contract, whose lookups return version, list, label and value
 * tuples instead of full Udeffield rows, each with an IConnectionContext overload.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface IUdeffieldFactory : IFactory<Udeffield>, IFactory
    {
        UdeffieldVersionTuple SelectMaxVersion(int ownerTableId);
        UdeffieldVersionTuple SelectMaxVersion(int ownerTableId, IConnectionContext connection);

        UdeffieldListTuple SelectColumn(int columnId);
        UdeffieldListTuple SelectColumn(int columnId, IConnectionContext connection);

        /// <summary>
        /// Returns a sequence of label tuples, while the other three lookups here each return a
        /// single tuple.
        /// </summary>
        IEnumerable<UdeffieldLabelTuple> SelectLabels(int ownerTableId, int version);
        IEnumerable<UdeffieldLabelTuple> SelectLabels(int ownerTableId, int version, IConnectionContext connection);

        /// <summary>
        /// Takes a raw queryDefinition string rather than typed ids, so the compiler does not check
        /// its content.
        /// </summary>
        UdeffieldValueTuple SelectFieldValue(string queryDefinition);
        UdeffieldValueTuple SelectFieldValue(string queryDefinition, IConnectionContext connection);
    }
}
