/*
 * Exposes an Exchange contact to the connector as named fields, each backed by a getter that
 * Initialize registers with the base context. With a contact object, name, address, phone, email,
 * category, birthday and the ContactId and PersonId custom fields are registered. The delete
 * constructor passes null, so only Id, SourceFolder and SourceUser exist and GetId resolves the
 * deleted item's id through the session. GetInterface wraps the context in the IContactMessage
 * proxy and stores it as the connector message. Unlike the appointment context, no message hash is
 * registered and SourceFolder always reports the folder type.
 */
using System;

using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.Exchange.Messages
{
    /// <summary>
    /// A source message extractor for the exchange connector.
    /// Converts an IEntryIdSource to an IMessage
    /// </summary>
    public class ContactMessageContext : ExchangeMessageContext
    {
        /// <summary>
        /// Contact being read, or null in the delete case; the base class receives the same object
        /// as its exchangeMessage.
        /// </summary>
        IExchangeContact message;
        /// <summary>
        /// Work item the context was built from; its folder and user store feed SourceFolder,
        /// SourceUser and the id lookup for deletes.
        /// </summary>
        ExchangeMessageWorkItem workItem;

        /// <summary>
        /// Descriptor for IContactMessage, looked up once per instance; GetInterface uses its proxy
        /// factory to create the connector message.
        /// </summary>
        MessageDescriptor descriptor = MessageDescriptors.GetDescriptor(typeof(IContactMessage));

        /// <summary>
        /// BasicMessageContext is abstract 
        /// This implementation is more specific
        /// </summary>
        /// <param name="workItem">the object from which we can retrieve message</param>
        public ContactMessageContext(ExchangeMessageWorkItem workItem, IExchangeContact msg) : base(msg)
        {
            Initialize(workItem, msg);
        }

        /// <summary>
        /// Constructor used in case of delete.
        /// </summary>
        /// <param name="workItem"></param>
        public ContactMessageContext(ExchangeMessageWorkItem workItem) : base(null)
        {
            // Passing null makes Initialize register only Id, SourceFolder and SourceUser, since
            // every other getter needs a contact to read.
            Initialize(workItem, null);
        }

        /// <summary>
        /// Fields are registered. 
        /// The second parameter of RegisterFieldSource is a delegate.
        /// </summary>
        public void Initialize(ExchangeMessageWorkItem workItem, IExchangeContact msg)
        {
            // The fields are set first because GetId and GetCategory read these fields rather than
            // the parameters.
            this.workItem = workItem;
            message = msg;

            // Id uses the out-parameter DelegateElementSource form so GetId can build a DataValue
            // typed as IMessageId and raise its own exception types.
            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));

            RegisterFieldSource<string>(
                "SourceFolder",
                delegate
                {
                    // The folder type's text is returned as is; unlike the appointment context
                    // there is no special case for any folder type.
                    return workItem.Folder.Type.ToString();
                }
            );

            RegisterFieldSource<UserConfig>(
                "SourceUser",
                delegate
                {
                    // SourceUser hands over the whole user configuration of the work item's store,
                    // not a single setting.
                    return workItem.UserStore.Config;
                }
            );

            // Every getter below reads msg, so these fields exist only when a contact was supplied
            // and a delete context lacks them.
            if (msg != null)
            {
                RegisterFieldSource<string>(
                    "CompanyName",
                    delegate
                    {
                        return msg.CompanyName;
                    }
                );

                RegisterFieldSource<string>(
                    "Department",
                    delegate
                    {
                        return msg.Department;
                    }
                );

                // Business address parts are separate string fields rather than one combined
                // address, each read from the contact when its getter runs.
                RegisterFieldSource<string>(
                    "BusinessAddressCountry",
                    delegate
                    {
                        return msg.BusinessAddressCountry;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessAddressStreet",
                    delegate
                    {
                        return msg.BusinessAddressStreet;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessAddressCity",
                    delegate
                    {
                        return msg.BusinessAddressCity;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessAddressState",
                    delegate
                    {
                        return msg.BusinessAddressState;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessAddressPostalCode",
                    delegate
                    {
                        return msg.BusinessAddressPostalCode;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessHomePage",
                    delegate
                    {
                        return msg.BusinessHomePage;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessTelephoneNumber",
                    delegate
                    {
                        return msg.BusinessTelephoneNumber;
                    }
                );

                RegisterFieldSource<string>(
                    "BusinessFaxNumber",
                    delegate
                    {
                        return msg.BusinessFaxNumber;
                    }
                );

                // The home address block mirrors the business one part for part: country, street,
                // city, state and postal code.
                RegisterFieldSource<string>(
                    "HomeAddressCountry",
                    delegate
                    {
                        return msg.HomeAddressCountry;
                    }
                );

                RegisterFieldSource<string>(
                    "HomeAddressStreet",
                    delegate
                    {
                        return msg.HomeAddressStreet;
                    }
                );

                RegisterFieldSource<string>(
                    "HomeAddressCity",
                    delegate
                    {
                        return msg.HomeAddressCity;
                    }
                );

                RegisterFieldSource<string>(
                    "HomeAddressState",
                    delegate
                    {
                        return msg.HomeAddressState;
                    }
                );

                RegisterFieldSource<string>(
                    "HomeAddressPostalCode",
                    delegate
                    {
                        return msg.HomeAddressPostalCode;
                    }
                );

                // Name parts are exposed separately as Title, FirstName, MiddleName and LastName,
                // with JobTitle registered among them.
                RegisterFieldSource<string>(
                    "Title",
                    delegate
                    {
                        return msg.Title;
                    }
                );

                RegisterFieldSource<string>(
                    "FirstName",
                    delegate
                    {
                        return msg.FirstName;
                    }
                );

                RegisterFieldSource<string>(
                    "JobTitle",
                    delegate
                    {
                        return msg.JobTitle;
                    }
                );

                RegisterFieldSource<string>(
                    "MiddleName",
                    delegate
                    {
                        return msg.MiddleName;
                    }
                );

                RegisterFieldSource<string>(
                    "LastName",
                    delegate
                    {
                        return msg.LastName;
                    }
                );

                // Phone, mobile, pager and fax numbers are passed on as the contact's own strings,
                // with no formatting applied.
                RegisterFieldSource<string>(
                    "HomeTelephoneNumber",
                    delegate
                    {
                        return msg.HomeTelephoneNumber;
                    }
                );

                RegisterFieldSource<string>(
                    "MobileTelephoneNumber",
                    delegate
                    {
                        return msg.MobileTelephoneNumber;
                    }
                );

                RegisterFieldSource<string>(
                    "PagerNumber",
                    delegate
                    {
                        return msg.PagerNumber;
                    }
                );

                RegisterFieldSource<string>(
                    "HomeFaxNumber",
                    delegate
                    {
                        return msg.HomeFaxNumber;
                    }
                );

                RegisterFieldSource<string>(
                    "Business2TelephoneNumber",
                    delegate
                    {
                        return msg.Business2TelephoneNumber;
                    }
                );

                // Only the first email address slot is exposed as a field.
                RegisterFieldSource<string>(
                    "Email1Address",
                    delegate
                    {
                        return msg.Email1Address;
                    }
                );

                // Categories uses the out-parameter form so GetCategory can return a null value
                // when the contact has none and translate failures into its own exception types,
                // unlike the appointment context's plain string getter.
                RegisterFieldSource(
                    "Categories",
                    new DelegateElementSource(
                        "value",
                        GetCategory
                    )
                );

                // The field is named Birthday while the contact property it reads is BirthDay.
                RegisterFieldSource<DateTime>(
                    "Birthday",
                    delegate
                    {
                        return msg.BirthDay;
                    }
                );

                // PersonImage is registered through RegisterFieldNull, with no getter reading the
                // contact.
                RegisterFieldNull("PersonImage");
                // ContactId and PersonId are read from custom fields stored on the contact as
                // ints.
                RegisterFieldSource<int>(
                    "ContactId",
                    delegate
                    {
                        return msg.GetCustomField("ContactId");
                    }
                );

                RegisterFieldSource<int>(
                    "PersonId",
                    delegate
                    {
                        return msg.GetCustomField("PersonId");
                    }
                );
            }
        }

        /// <summary>
        /// Function that returns the interface that was implemented.
        /// </summary>
        /// <returns></returns>
        public IMessageHandle GetInterface()
        {
            // The as-cast leaves connectorMessage null if the proxy is not an IContactMessage, and
            // Message stays null until this is called.
            connectorMessage = descriptor.MessageProxy.CreateInstance(this) as IContactMessage;

            return this;
        }

        public void GetCategory(out IDataValue value)
        {
            try
            {
                // Example: categories ["A", "B"] give a value of "A", while a null or empty array
                // gives a null value rather than an exception.
                var cats = message.Categories;
                if (cats != null && cats.Length > 0)
                    value = new DataValue(cats[0]);
                else
                    value = null;
            }
            catch (BackendException ex)
            {
                // Backend failures become DataValueAccessorException and null references become
                // DataValueNotAvailableException, so callers see only those two types from this
                // getter.
                throw new DataValueAccessorException(ex);
            }
            catch (NullReferenceException ex)
            {
                throw new DataValueNotAvailableException(ex);
            }
        }

        /// <summary>
        /// Gets SourceId (EntryID) of the IMessage.
        /// </summary>
        /// <param name="value"></param>
        public void GetId(out IDataValue value)
        {
            try
            {
                IMessageId messageId = null;

                // An open contact supplies its own id; for a delete there is no item object, so
                // the session resolves the deleted item's id from the folder type and the work
                // item Id.
                if (message != null)
                {
                    messageId = message.MessageId;
                }
                else
                {
                    messageId = workItem.UserStore.Session.ResolveDeleted(workItem.Folder.Type, workItem.Id);
                }

                // The value is typed as IMessageId explicitly, so even a null id carries that
                // type.
                value = new DataValue(typeof(IMessageId), messageId);
            }
            catch (BackendException ex)
            {
                throw new DataValueAccessorException(ex);
            }
            catch (NullReferenceException ex)
            {
                // A null reference here, such as a missing session or store, is reported as the
                // value being unavailable rather than as an access failure.
                throw new DataValueNotAvailableException(ex);
            }
        }
    }
}
