/*
 * Implements the synchronizer-state provider for appointments. It keeps the data provider passed
 * to its constructor, and RetrieveState returns false on every call without reading or changing
 * the state it is given.
 */
using NGS.Utils;
using NGS.UDE.AggregateProvider;
using NGS.DataAccessLayer;
using NGS.SqlObjectGenerator;
using ns=LorvoNo.Connector.Agents.SuperOffice.DAL;
using NGS.Templates.Dispatcher.Models;
using CalbeNiaTTraveltransactionlogTable = CalbeNia.DAL.Configuration.Query.TraveltransactionlogTable;
using CalbeNia.Journalling;
using CalbeNia.DAL.Provider.Framework;
using Newtonsoft.Json;
using NGS.Aspect.Journalling;
using CalbeNia.GG.Shared.SuperOfficeInterface.AdditionalClasses;
using PerformProvider = CalbeNia.DAL.Provider.Framework.DataProvider;
using PerformAppointment = CalbeNia.DAL.Business.Catalog.Appointment;


namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    public partial class SynchronizerStateAppointmentProvider: ISynchronizerStateProvider<SynchronizerAppointmentState>
    {

        private ns.DataProvider provider;
        public SynchronizerStateAppointmentProvider(ns.DataProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Returns false for any argument, including null, because the body never reads the state.
        /// </summary>
        public bool RetrieveState(SynchronizerAppointmentState state)
        {
            bool returnValue = false;
            return returnValue;
        }
        

    }
}
