/*
 * Builds the synchronizer-state providers for a data provider. The constructor hands the provider
 * to InitializeProviders, which creates the appointment state provider and keeps it in a private
 * field, so that field is set as soon as construction finishes.
 */
using NGS.Utils;
using NGS.UDE.AggregateProvider;
using NGS.DataAccessLayer;
using CalbeNiaConnector = CalbeNia.DAL.Provider.Framework.Connector;
using ns=LorvoNo.Connector.Agents.SuperOffice.DAL;


using Newtonsoft.Json;
using NGS.Aspect.Journalling;
using CalbeNia.GG.Shared.SuperOfficeInterface.AdditionalClasses;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    public class SynchronizerStateManager
    {
        private ISynchronizerStateProvider<SynchronizerAppointmentState> appointmentManager;

        public SynchronizerStateManager(LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider)
        {
            InitializeProviders(provider);

        }

        private void InitializeProviders(LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider)
        {
            appointmentManager = new SynchronizerStateAppointmentProvider(provider);

        }



    }
}
