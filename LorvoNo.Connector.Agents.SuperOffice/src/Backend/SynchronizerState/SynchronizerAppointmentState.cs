/*
 * Adds a nullable appointment id to the associate, external ids and message hash inherited from
 * SynchronizerState.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    public class SynchronizerAppointmentState : SynchronizerState
    {
        int? appointmentId;
        public int? AppointmentId
        {
            get { return appointmentId; }
            set { appointmentId = value; }
        }


    }
}
