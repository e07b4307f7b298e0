/*
 * Adds nullable contact and person ids to the inherited synchronizer state fields; both stay null
 * until a caller sets them.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    public class SynchronizerContactState : SynchronizerState
    {
        int? contactId;
        public int? ContactId
        {
            get { return contactId; }
            set { contactId = value; }
        }

        int? personId;
        public int? PersonId
        {
            get { return personId; }
            set { personId = value; }
        }


    }
}
