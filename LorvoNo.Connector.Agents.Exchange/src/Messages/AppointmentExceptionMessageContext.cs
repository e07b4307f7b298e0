/*
 * Exposes one changed occurrence of a recurring Exchange appointment to the connector engine as
 * named fields, each read from the exception item first and from the base appointment second.
 * Initialize stores both items and registers one getter per field name. DivertedGet and
 * DivertedCustomPropertyGet build those fallback getters; they swallow errors from either source
 * and end at the type default or 0. Sensitivity goes through GetDivertedSensitivity, which can
 * force Private from the user's settings. CalculateMessageHash feeds the same fallback values into
 * a MessageHasher in a fixed order, skipping any field whose read throws.
 */
using System;
using System.Linq;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.Exchange.Messages
{
  /// <summary>
  /// Data accessors for an Exchange AppointmentExceptionMessage passed to the Connector core engine
  /// </summary>
  public class AppointmentExceptionMessageContext : ExchangeMessageContext
  {
    #region Private members
    /// <summary>
    /// Base appointment, the fallback source; the sensitivity rules also read its tentative flag
    /// and custom field from here.
    /// </summary>
    private IExchangeAppointment message;
    /// <summary>
    /// Preferred source for most fields; reading the RecurrenceClose field disposes it.
    /// </summary>
    private IExchangeAppointment exception;
    /// <summary>
    /// Read lazily by the SourceUser getter and by GetDivertedSensitivity, so it must be non-null
    /// by the time those run.
    /// </summary>
    private UserStoreTracker user;

    /// <summary>
    /// Looked up per instance for IAppointmentMessage; GetInterface builds its typed proxy from
    /// this descriptor.
    /// </summary>
    private MessageDescriptor descriptor =
      MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
    #endregion

    #region Delegates
    /// <summary>
    /// This delegate is used when creating a proxy for example based on the exception but falling back to the
    /// base messages for properties it does not have access to.
    /// </summary>
    /// <typeparam name="TField">The field type</typeparam>
    /// <param name="throwOnError">A boolean value that tells the implementation to throw rather than return the default value
    /// specified by TField.Invoke() on failure.</param>
    /// <returns>The value of TField</returns>
    protected delegate TField DivertedFieldGetter<TField>(bool throwOnError);
    #endregion

    #region Constructors
    /// <summary>
    /// The user is assigned here rather than in Initialize, so a later call to Initialize keeps the
    /// same user.
    /// </summary>
    public AppointmentExceptionMessageContext(IExchangeAppointment msg, IExchangeAppointment exception, UserStoreTracker user)
      : base(null)
    {
      this.user = user;
      this.Initialize(msg, exception);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Builds a getter that tries the diversion (the exception) and falls back to the original (the
    /// base) when the diversion throws or returns null. For example, if exception.Subject is null,
    /// the base Subject is returned. For value types such as bool or DateTime the null check always
    /// passes, so the exception's value wins unless reading it throws.
    /// </summary>
    private MessageContext.FieldGetter<TField> DivertedGet<TField>(MessageContext.FieldGetter<TField> original,
      DivertedFieldGetter<TField> diversion)
    {
      return delegate()
      {
        try
        {
          // The diversions are always called with true; the lambdas in this class ignore the flag.
          TField value = diversion(true);
          if (value != null)
            return value;
        }
        catch { }

        try
        {
          return original();
        }
        catch { }

        // Reached only when both sources failed: null for reference fields, false or 0 for value
        // fields.
        return default(TField);
      };
    }

    /// <summary>
    /// Same order as DivertedGet, but an int has no null case, so the exception's custom field wins
    /// unless reading it throws; 0 comes back when both reads throw.
    /// </summary>
    private MessageContext.FieldGetter<int> DivertedCustomPropertyGet(IExchangeAppointment original,
      IExchangeAppointment diversion, string name)
    {
      return delegate()
      {
        try
        {
          return diversion.GetCustomField(name);
        }
        catch { }

        try
        {
          return original.GetCustomField(name);
        }
        catch { }

        return 0;
      };
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Initializes the message context with field accessors that read from the exception
    /// and fall back to the base appointment.
    /// </summary>
    /// <param name="msg">The base appointment</param>
    /// <param name="exception">The exception of the base appointment</param>
    public void Initialize(IExchangeAppointment msg, IExchangeAppointment exception)
    {
      // Kept in fields for GetDivertedSensitivity and CalculateMessageHash; the getters registered
      // below capture the parameters instead.
      this.message = msg;
      this.exception = exception;

      this.RegisterFieldSource("Id",
        new DelegateElementSource("value", GetId));

      // Config is read at field-access time, not at registration.
      this.RegisterFieldSource<UserConfig>("SourceUser",
        delegate()
        {
          return this.user.Config;
        });

      // The hash is recomputed on each read of this field.
      this.RegisterFieldSource<MessageHasher>(
        "MessageHash",
        CalculateMessageHash);

      // Comes only from the base appointment, with no fallback and no error handling.
      this.RegisterFieldSource<bool>(
        "IsRecurring",
        delegate() { return msg.IsRecurring; });

      this.RegisterFieldNull("RecurrenceOriginalDate");

      // From here through ReminderMinutesBeforeStart, each field prefers the exception item and
      // falls back to the base appointment.
      this.RegisterFieldSource("Subject", DivertedGet(
        delegate() { return msg.Subject; },
        delegate(bool throwOnError) { return exception.Subject; }));

      this.RegisterFieldSource("Location", DivertedGet(
        delegate() { return msg.Location; },
        delegate(bool throwOnError) { return exception.Location; }));

      this.RegisterFieldSource("Body", DivertedGet(
        delegate() { return msg.Body; },
        delegate(bool throwOnError) { return exception.Body; }));

      this.RegisterFieldSource("BusyStatus", DivertedGet(
        delegate() { return msg.BusyStatus; },
        delegate(bool throwOnError) { return exception.BusyStatus; }));

      this.RegisterFieldSource("Start", DivertedGet(
        delegate() { return msg.Start; },
        delegate(bool throwOnError) { return exception.Start; }));

      this.RegisterFieldSource("End", DivertedGet(
        delegate() { return msg.End; },
        delegate(bool throwOnError) { return exception.End; }));

      // Sensitivity does not use the plain fallback, because the user's settings may override it.
      this.RegisterFieldSource<int>("Sensitivity", GetDivertedSensitivity);

      this.RegisterFieldSource<bool>(
        "AllDayEvent", DivertedGet(
        delegate() { return msg.AllDayEvent; },
        delegate(bool throwOnError) { return exception.AllDayEvent; }));

      this.RegisterFieldSource<bool>(
        "ReminderSet", DivertedGet(
        delegate() { return msg.ReminderSet; },
        delegate(bool throwOnError) { return exception.ReminderSet; }));

      this.RegisterFieldSource<int>(
        "ReminderMinutesBeforeStart", DivertedGet(
        delegate() { return msg.ReminderMinutesBeforeStart; },
        delegate(bool throwOnError) { return exception.ReminderMinutesBeforeStart; }));

      // Custom properties use the int fallback, which yields 0 when neither item can supply the
      // value.
      this.RegisterFieldSource<int>(
        "ContactId",
        DivertedCustomPropertyGet(msg, exception, "ContactId"));

      this.RegisterFieldSource<int>(
        "PersonId",
        DivertedCustomPropertyGet(msg, exception, "PersonId"));

      // Reading this field closes the exception item rather than returning data from it.
      this.RegisterFieldSource<bool>(
        "RecurrenceClose",
        delegate()
        {
          // A null exception is skipped. Each read calls Dispose again, and the result is true
          // either way.
          if (exception != null)
            exception.Dispose();

          return true;
        });
    }

    /// <summary>
    /// Returns appointment sensitivity from main appointment, however if setting
    /// pending invites as private is on and this is a tentative appointment fallback
    /// to private sensitivity.
    /// </summary>
    /// <returns>Appointment sensitivity value</returns>
    protected int GetDivertedSensitivity()
    {
      // Pending-invite privacy is checked first. For example, with PendingInvitesPrivate on and a
      // tentative request, the result is Private whatever the items hold.
      if (this.user.Config.ExternalSettings.PendingInvitesPrivate &&
        this.message.IsTenativeMeetingRequest)
      {
        return LorvoNo.Connector.Exchange.Interface.Sensitivity.Private;
      }
      else if (this.user.Config.ExternalSettings.SyncAppointmentsAsPrivate &&
        this.message.GetCustomField("OriginalFromSuperOffice") != 1)
      {
        // With SyncAppointmentsAsPrivate on, any value other than 1 in OriginalFromSuperOffice
        // forces Private. Unlike the fallback getters, an error thrown by these reads is not
        // caught here.
        return LorvoNo.Connector.Exchange.Interface.Sensitivity.Private;
      }

      // With neither rule applying, the result is the exception's sensitivity, then the base's,
      // then 0.
      return DivertedGet(
        delegate() { return message.Sensitivity; },
        delegate(bool throwOnError) { return exception.Sensitivity; })();
    }


    #endregion

    #region Public methods
    /// <summary>
    /// This method returns a typesafe interface to this instance
    /// </summary>
    /// <returns>The IAppointmentMessage instance</returns>
    public IAppointmentMessage GetInterface()
    {
      // The proxy is constructed with this context as its argument; the `as` cast yields null if
      // the proxy does not implement IAppointmentMessage.
      return this.descriptor.MessageProxy.CreateInstance(new object[] { this })
        as IAppointmentMessage;
    }

    /// <summary>
    /// This method disposes of any base class unmanaged resources.
    /// For this message type we have no such thing
    /// </summary>
    public override void CloseMessage()
    {
    }
    #endregion

    #region Data field accessibility
    /// <summary>
    /// Wraps a null IMessageId, typed as IMessageId, in the output value. Backend errors are
    /// rethrown as accessor errors and null references as not-available errors.
    /// </summary>
    public void GetId(out IDataValue value)
    {
      try
      {
        IMessageId messageId = null;

        value = new DataValue(typeof(IMessageId), messageId);
      }
      catch (LorvoNo.Connector.Exchange.Interface.BackendException e)
      {
        throw new DataValueAccessorException(e);
      }
      catch (System.NullReferenceException e)
      {
        throw new DataValueNotAvailableException(e);
      }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Hash input order matters: IsRecurring, then Subject through ReminderMinutesBeforeStart, then
    /// ContactId and PersonId. Sensitivity here is the raw fallback value, so the private-forcing
    /// settings do not change the hash.
    /// </summary>
    private MessageHasher CalculateMessageHash()
    {
      MessageHasher hasher = new MessageHasher();
      // With no base appointment, an empty hasher is returned.
      if (this.message != null)
      {
        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(this.message.IsRecurring);
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.Subject; },
            delegate(bool throwOnError) { return exception.Subject; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.Location; },
            delegate(bool throwOnError) { return exception.Location; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.Body; },
            delegate(bool throwOnError) { return exception.Body; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.BusyStatus; },
            delegate(bool throwOnError) { return exception.BusyStatus; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.Start; },
            delegate(bool throwOnError) { return exception.Start; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.End; },
            delegate(bool throwOnError) { return exception.End; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.Sensitivity; },
            delegate(bool throwOnError) { return exception.Sensitivity; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.AllDayEvent; },
            delegate(bool throwOnError) { return exception.AllDayEvent; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.ReminderSet; },
            delegate(bool throwOnError) { return exception.ReminderSet; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedGet(
            delegate() { return message.ReminderMinutesBeforeStart; },
            delegate(bool throwOnError) { return exception.ReminderMinutesBeforeStart; }).Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedCustomPropertyGet(message, exception, "ContactId").Invoke());
        });

        this.SafeHash(hasher, delegate(MessageHasher hash)
        {
          hash.Add(DivertedCustomPropertyGet(message, exception, "PersonId").Invoke());
        });
      }
      return hasher;
    }

    /// <summary>
    /// Each field is hashed in its own guard, so one failing read drops only that field and the
    /// rest are still added.
    /// </summary>
    private void SafeHash(MessageHasher hasher, Action<MessageHasher> action)
    {
      try
      {
        action(hasher);
      }
      catch
      { // Eat any attributes we don't understand
      }
    }
    #endregion
  }
}
