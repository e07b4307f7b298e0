/*
 * Extends the generic IFactory for Appointment with queries that return either full Appointment
 * objects or narrower tuple types. Every operation comes as a pair of overloads, the second taking
 * an extra IConnectionContext, and an implementation must supply both. The queries form two
 * families. One family filters by a begin/end date range given as ints, an associate id, a
 * skip-completed flag and a query-definition string. The other is keyed by a single motherId and
 * returns an appointment group or its ids, persons and resources.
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
    /// <summary>This class represents the factory for loading and saving <see cref="Appointment" /> objects.</summary>
    public interface IAppointmentFactory : CalbeNia.DAL.Interface.IFactory<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Appointment>
    {
       /// <summary>
       /// SelectNew and SelectNewTasks take the same five filters as SelectDateRange. They return
       /// AppointmentNewTuple and AppointmentNewTasksTuple rows rather than full Appointment
       /// objects.
       /// </summary>
       System.Collections.Generic.IEnumerable<Business.AppointmentNewTuple> SelectNew(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition);
       System.Collections.Generic.IEnumerable<Business.AppointmentNewTuple> SelectNew(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);
       System.Collections.Generic.IEnumerable<Business.Appointment> SelectGroup(int motherId);
       System.Collections.Generic.IEnumerable<Business.Appointment> SelectGroup(int motherId, IConnectionContext connection);
       /// <summary>
       /// Returns only id tuples for the group, a lighter result than the full Appointment objects
       /// SelectGroup gives for the same motherId.
       /// </summary>
       System.Collections.Generic.IEnumerable<Business.AppointmentIdsTuple> SelectGroupIds(int motherId);
       System.Collections.Generic.IEnumerable<Business.AppointmentIdsTuple> SelectGroupIds(int motherId, IConnectionContext connection);
       /// <summary>
       /// External persons and persons are separate queries that share the AppointmentPersonTuple
       /// row type.
       /// </summary>
       System.Collections.Generic.IEnumerable<Business.AppointmentPersonTuple> SelectGroupExternalPersons(int motherId);
       System.Collections.Generic.IEnumerable<Business.AppointmentPersonTuple> SelectGroupExternalPersons(int motherId, IConnectionContext connection);
       System.Collections.Generic.IEnumerable<Business.AppointmentPersonTuple> SelectGroupPersons(int motherId);
       System.Collections.Generic.IEnumerable<Business.AppointmentPersonTuple> SelectGroupPersons(int motherId, IConnectionContext connection);
       /// <summary>
       /// Resources of the group come back as AppointmentResourceTuple rows, again selected by the
       /// same motherId.
       /// </summary>
       System.Collections.Generic.IEnumerable<Business.AppointmentResourceTuple> SelectGroupResources(int motherId);
       System.Collections.Generic.IEnumerable<Business.AppointmentResourceTuple> SelectGroupResources(int motherId, IConnectionContext connection);
       System.Collections.Generic.IEnumerable<Business.AppointmentNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition);
       System.Collections.Generic.IEnumerable<Business.AppointmentNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);
       System.Collections.Generic.IEnumerable<Business.Appointment> SelectDateRange(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition);
       System.Collections.Generic.IEnumerable<Business.Appointment> SelectDateRange(int beginDateRange, int endDateRange, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection);
    }
}
