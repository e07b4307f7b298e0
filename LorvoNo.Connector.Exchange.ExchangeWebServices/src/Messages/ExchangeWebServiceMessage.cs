using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;


namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
    /// <summary>
    /// Base wrapper around an EWS Item, holding the target folder for first saves and the optional
    /// item returned by a save.
    /// </summary>
    public abstract class ExchangeWebServiceMessage : LorvoNo.Connector.Exchange.Proxy.Messages.IExchangeMessage, IDisposable
    {
        protected Common.ExchangeWebServiceWrapper _wrapper;

        /// <summary>
        /// The folder ID that this message should be saved in
        /// </summary>
        public FolderId FolderId
        {
            get;
            set;
        }

        /// <summary>
        /// The underlying Exchange Web Services Item that this object is operating on
        /// </summary>
        public Item Item
        {
            get;
            set;
        }

        /// <summary>
        /// The entirely optional item that represents the saved object.
        /// </summary>
        public Item OptionalUpdatedItem
        {
            get;
            set;
        }

        public LorvoNo.Connector.Exchange.Proxy.Common.ExchangeId Id
        {
            get { return IdConverter.ToExchangeId(Item.Id); }
        }

        /// <summary>
        /// The message ID for an Exchange Message object, which is really the EntryID
        /// </summary>
        public IMessageId MessageId
        {
            get
            {
                // Prefers OptionalUpdatedItem when set, so the ID reflects the saved item rather
                // than the original.
                LorvoNo.Connector.Exchange.Proxy.Common.ExchangeId id = IdConverter.ToExchangeId((OptionalUpdatedItem ?? Item).Id);
                // Returns null when the item has no ID yet, which is the case for an unsaved new
                // item.
                return (id != null && id.Identifier != null ? new MessageId(id.Identifier, null, null) : null);
            }
        }

        public LorvoNo.Connector.Exchange.Proxy.Common.ExchangeChangeId ChangeId
        {
            get
            {
                ItemId itemId = (OptionalUpdatedItem ?? Item).Id;

                // A missing or empty ChangeKey gives null instead of an empty change ID.
                if (itemId != null && !String.IsNullOrEmpty(itemId.ChangeKey))
                    return new LorvoNo.Connector.Exchange.Proxy.Common.ExchangeChangeId(IdConverter.ConvertChangeKeyToExchangeId(itemId));

                return null;
            }
        }

        public LorvoNo.Connector.Exchange.Proxy.Common.ExchangeId ChangeKey
        {
            get { return IdConverter.ConvertChangeKeyToExchangeId((OptionalUpdatedItem ?? Item).Id); }
        }

        /// <summary>
        /// The item's MAPI source key (PR_SOURCE_KEY), when the server returned it
        /// </summary>
        public LorvoNo.Connector.Exchange.Proxy.Common.ExchangeId SourceKey
        {
            get
            {
                byte[] sourceKey;
                return Item.TryGetProperty(new ExtendedPropertyDefinition(0x65E0, MapiPropertyType.Binary), out sourceKey) && sourceKey != null
                    ? new LorvoNo.Connector.Exchange.Proxy.Common.ExchangeId(sourceKey) : null;
            }
        }

        public ExchangeWebServiceMessage(Common.ExchangeWebServiceWrapper wrapper, Item item, FolderId folderId)
        {
            _wrapper = wrapper;
            Item = item;
            FolderId = folderId;
        }

        public void SetCustomField(string fieldName, int value)
        {
            // Only names listed in CustomProperties may be written; any other name throws, with
            // the field name as the parameter name.
            if (!CustomPropertiesHelper.CustomProperties.Contains(fieldName))
            {
                throw new ArgumentOutOfRangeException(fieldName);
            }

            // Custom fields are stored as MAPI Integer properties in the CustomSetId set, so the
            // getter must use the same set, name and type to find them.
            Item.SetExtendedProperty(new ExtendedPropertyDefinition(CustomPropertiesHelper.CustomSetId, fieldName, MapiPropertyType.Integer), value);
        }

        public int GetCustomField(string fieldName)
        {
            Object temp;

            // Returns 0 when the property is missing or not an int, so 0 cannot be told apart from
            // "unset". The getter does not check the name against CustomProperties.
            return (Item.TryGetProperty(new ExtendedPropertyDefinition(CustomPropertiesHelper.CustomSetId, 
                fieldName, 
                MapiPropertyType.Integer), 
                out temp) && (temp is int) ? (int)temp : 0);
        }

        protected virtual void LogPropertyGet<TModel>(TModel item, Func<TModel, object> currentValue)
        {
            if (ExchangeWebServiceDebuggingOptions.LogPropertyGets)
            {
                // Frame 1 is the caller, so the log names the property accessor that called this
                // method.
                StackFrame stackFrame = new StackFrame(1);
                Object        oldValue   = null;

                try
                {
                    // Reading the current value may throw for a property that was never loaded;
                    // the error is ignored and null is logged instead.
                    oldValue    = currentValue(item);
                }
                catch
                {
                }

                if (oldValue is DateTime)
                {
                    // Dates are logged in round-trip "o" format so the time and kind are not lost.
                    oldValue    = ((DateTime)oldValue).ToString("o");
                }

                Logger.Log(Logger.Level.Info, this.GetType().Name, "PropertyGet", String.Format("{0} = '{1}'", stackFrame.GetMethod().Name, oldValue));
            }
        }

        protected virtual String Sanitize(String    value)
        {
            return value?.SanitizeXmlString();
        }

        protected virtual void LogPropertySet<TModel>(TModel item, Func<TModel, object> oldValue, Object newValue)
        {
            if (ExchangeWebServiceDebuggingOptions.LogPropertySets)
            {
                StackFrame  stackFrame  = new StackFrame(1);
                Object      fromValue   = null;

                try
                {
                    fromValue   = oldValue(item);
                }
                catch
                {
                }

                if (fromValue is DateTime)
                {
                    fromValue   = ((DateTime)fromValue).ToString("o");
                }

                if (newValue is DateTime)
                {
                    newValue    = ((DateTime)newValue).ToString("o");
                }

                // Collections such as category arrays are joined with ", " so the log shows their
                // items. Strings are excluded because they are also IEnumerable.
                if (newValue is System.Collections.IEnumerable && !(newValue is String))
                {
                    newValue    = String.Join(", ", ((System.Collections.IEnumerable)newValue).Cast<Object>().ToArray()); 
                }

                Logger.Log(Logger.Level.Info, this.GetType().Name, "PropertySet", String.Format("{0} = '{1}' -> '{2}'", stackFrame.GetMethod().Name, fromValue, newValue));
            }
        }

        /// <summary>
        /// Allows objects that inherit from this class to verify a valid Save operation should
        /// take place and/or do any pre-save processing on this message
        /// </summary>
        /// <exception cref="InvalidOperationException">Throws an InvalidOperationException if the save should not take place</exception>
        protected virtual void ValidateBeforeSave()
        {
        }

        /// <summary>
        /// Save the message to Exchange, using the FolderId property as
        /// the save location for new messages.
        /// </summary>
        public virtual void Save()
        {
            // Any exception from validation, Save or Update is logged and rethrown, so callers
            // are told that a save failed.
            try
            {
                ValidateBeforeSave();

                // New items are created in FolderId; existing items are updated in place, and
                // FolderId is ignored for them.
                if (Item.IsNew)
                    SaveToFolder();
                else
                    Update();
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Info, this.GetType().Name, "Save", "Unable to save appointment: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Save the message in the Exchange folder specified by the "FolderId" property.
        /// </summary>
        public virtual void SaveToFolder()
        {
            Item.Save(FolderId);            
        }

        /// <summary>
        /// Update an existing message in Exchange.
        /// </summary>
        public virtual void Update()
        {
            // AlwaysOverwrite makes local values replace any newer changes made on the server.
            Item.Update(ConflictResolutionMode.AlwaysOverwrite);
        }

        public void Dispose()
        {
        }

        protected string FixupBody(string body)
        {
            if (!String.IsNullOrEmpty(body))
            {
                // All line endings are first collapsed to "\r" and then expanded, so "\r\n", "\n"
                // and "\r" all end up as "\r\n". Example: "a\nb\r\nc" becomes "a\r\nb\r\nc".
                body = body.Replace("\r\n", "\r");
                body = body.Replace("\n", "\r");
                body = body.Replace("\r", "\r\n");
                // Removes two spaces of indent after each line break; only the first two spaces
                // are removed, so deeper indents keep the rest.
                body = body.Replace("\r\n  ", "\r\n");

                // Strips the same two-space indent from the first line, but only when exactly two
                // spaces lead. "  x" becomes "x"; "   x" is unchanged.
                if (body.Length > 2 && body[0] == ' ' && body[1] == ' ' && body[2] != ' ')
                {
                    body = body.Remove(0, 2);
                }
            }

            return body;
        }
    }
}
