/*
 * Keeps a source user's contact and selection sync tables in step with incoming contact messages.
 * Both actions first need a known source user. An Added message stores one new Syncsocontact row,
 * but only when neither the contact table nor the selection table already has an entry for that
 * user, contact and person. A Removed message looks up rows in both tables by external key,
 * falling back to the instance key, and deletes whatever it finds. Any other action ends in Error.
 */
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    public class ContactHandler : MessageHandler<IContactMessage>
    {
        public ContactHandler(MessageProcessor processor, DataAgent agent) : base(processor, agent) { }

        public override MessageProcessingResult ProcessMessage(IContactMessage message, MessageAction action)
        {
            // The sender has to be known, because every lookup and insert below is scoped to that
            // user's id.
            if (!Field.IsAvailable(message.SourceUser))
            {
                Logger.Log(Logger.Level.Warning, "SuperOfficeAgent", "ContactMessage", " - Unable to retrieve source user");
                return MessageProcessingResult.Error;
            }

            // The message value is cast to int before the lookup; a null result is handled below.
            var source_user = Agent.FindUser((int)message.SourceUser.Value.Integer);

            // should not happen, but being thorough
            if (source_user == null)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "ContactMessage", " - Unable to locate destination user.");
                return MessageProcessingResult.Error;
            }

            // Only Added and Removed can return Success, since the default branch breaks out to
            // the Error return at the end.
            switch (action)
            {
                default:
                    break;

                case MessageAction.Added:
                    // Zero stands for "not supplied". A contact id is required, but a person id of
                    // 0 is accepted and stored as is.
                    int syncContactId = 0, syncPersonId = 0;

                    if (Field.IsAvailable(message.ContactId))
                    {
                        syncContactId = (int)message.ContactId.Value.Integer;
                    }

                    // A missing ContactId stays 0 and is rejected here, as are negative values, so
                    // no row is written without a real contact.
                    if (syncContactId < 1)
                        return MessageProcessingResult.Error;

                    if (Field.IsAvailable(message.PersonId))
                    {
                        syncPersonId = (int)message.PersonId.Value.Integer;
                    }

                    // ExtendedKey becomes the stored ExternalId that Removed later searches on, so
                    // a message without it cannot be tracked.
                    var contactId = message.Id.Value.GetDirect<IMessageId>();
                    if (contactId == null || contactId.ExtendedKey == null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                        return MessageProcessingResult.Error;
                    }

                    // Both tables are checked with the same user, contact and person triple, so an
                    // existing selection also stops the insert.
                    var checkContact = Provider.Catalog.Syncsocontact.SelectContact(source_user.UserId, syncContactId, syncPersonId);
                    var checkSelection = Provider.Catalog.Syncselection.SelectContact(source_user.UserId, syncContactId, syncPersonId);

                    // The record is filled before the check but is only used when neither lookup
                    // found anything.
                    var record = Syncsocontact.GetDefault();

                    record.AssociateId = source_user.UserId;
                    record.ContactId = syncContactId;
                    record.PersonId = syncPersonId;
                    record.ExternalId = contactId.ExtendedKey.ToString();
                    // The instance key is optional; when it is absent, ExternalInstanceId stays
                    // null.
                    record.ExternalInstanceId = contactId.InstanceKey?.ToString();
                    // For a duplicate, the else branch only logs, and the method still returns
                    // Success.
                    if (checkContact == null && checkSelection == null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "ContactHandler",
                            $"Newly added contact not found in synchronisation table, adding: contactId = {syncContactId}, personId = {syncPersonId}");

                        Provider.Catalog.Syncsocontact.Insert(record);
                        // The inserted record is also written to the provider's log together with
                        // the user id.
                        Provider.Log.Insert(record, source_user.UserId);
                    }
                    else
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "ContactHandler", $"Duplicate contact/selection added: contactId = {syncContactId}, personId = {syncPersonId}, generating delete mutation");
                    }

                    return MessageProcessingResult.Success;

                case MessageAction.Removed:

                    var externalId = message.Id.Value.GetDirect<IMessageId>();
                    if (externalId == null || externalId.ExtendedKey == null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                        return MessageProcessingResult.Error;
                    }

                    Syncsocontact contact = null;
                    contact = Provider.Catalog.Syncsocontact.SelectExternalOne(source_user.UserId, externalId.ExtendedKey.ToString());

                    // An instance key counts only when both it and its value are non-null and the
                    // value is non-empty; an empty key would otherwise match unrelated rows.
                    var instanceKeySpecified = (externalId.InstanceKey != null
                                                && externalId.InstanceKey.Value != null
                                                && externalId.InstanceKey.Value.Length > 0);

                    //for contact cascade only
                    if (contact == null && instanceKeySpecified)
                    {
                        // This fallback runs only when the external key found nothing, e.g. a key
                        // "A" with instance "I" first searches by "A", then by "I".
                        contact = Provider.Catalog.Syncsocontact.SelectExternalInstanceKey(source_user.UserId,externalId.InstanceKey.ToString());
                    }

                    // contact can be null when signup_status was set to ignore/declined
                    // this would trigger an insert, which would actually be a duplicate.
                    if (contact != null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "ContactHandler", $"Delete contact state: {contact.SyncsocontactId} (contact_id: {contact.ContactId}, person_id: {contact.PersonId})");

                        source_user.DeleteContact(agent.Provider, contact);
                    }

                    // The selection lookup runs whether or not a contact was found, so one message
                    // can clear rows in both tables.
                    var select = Provider.Catalog.Syncselection.SelectExternalOne(source_user.UserId,externalId.ExtendedKey.ToString());

                    if (select == null && instanceKeySpecified)
                    {
                        select = Provider.Catalog.Syncselection.SelectExternalInstanceKey(source_user.UserId, externalId.InstanceKey.ToString());
                    }

                    if (select != null)
                    {
                        Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "ContactHandler", $"Delete selection state: {select.SyncselectionId} (contact_id: {select.ContactId}, person_id: {select.PersonId})");

                        source_user.DeleteSelection(agent.Provider, select);
                    }

                    // Success is returned even when neither table held a matching row.
                    return MessageProcessingResult.Success;

            }

            return MessageProcessingResult.Error;

        }
    }
}
