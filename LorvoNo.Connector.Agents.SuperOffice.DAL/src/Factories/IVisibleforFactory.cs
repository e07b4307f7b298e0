/*
 * Declares a Visiblefor factory contract whose one extra lookup returns a sequence of Visiblefor
 * for a table id and record id pair, with or without an explicit IConnectionContext.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface IVisibleforFactory : IFactory<Visiblefor>, IFactory
    {
        IEnumerable<Visiblefor> SelectRecord(int tableId, int recordId);
        IEnumerable<Visiblefor> SelectRecord(int tableId, int recordId, IConnectionContext connection);
    }
}
