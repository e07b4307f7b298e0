/*
 * Wraps one contact item so the connector can read and write its fields, mostly by forwarding each
 * property to the underlying ContactMessage. A few setters write several related properties
 * together: the file-as name also sets the subject, and the first e-mail address also fills in its
 * type, display names and provider list. The picture setter replaces any existing picture
 * attachments with the new image re-encoded as a JPEG. Create sets fixed defaults on a new item,
 * and Save passes through to the message.
 */
#region

using System;
using System.Drawing;
using System.IO;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;

#endregion

namespace LorvoNo.Connector.Exchange.MessagingApi.Messages {
  public class MessagingApiContact : MessagingApiMessage, IExchangeContact {
    protected ContactMessage Contact {
      get { return (ContactMessage)_message; }
    }


    /// <summary>
    /// Resolved through the session resolver against the contact folder on every read.
    /// </summary>
    public override IMessageId MessageId {
      get { return _user.Session.Resolver.Resolve(_user, FolderType.Contact, this); }
    }

    public string FileUnderName {
      get { return Contact.GetFileAsName(); }
      // The file-under id and the one-element file-under list are given the same value. The
      // subject is always overwritten with the file-as name.
      set {
        Contact.SetFileUnderId(32817);
        Contact.SetFileUnderList(new[] { 32817 });

        Contact.SetFileAsName(value);
        Contact.SetSubject(value);
      }
    }

    public string CompanyName {
      get { return Contact.GetCompanyName(); }
      set { Contact.SetCompanyName(value); }
    }

    public string Department {
      get { return Contact.GetDepartment(); }
      set { Contact.SetDepartment(value); }
    }

    public string BusinessAddressStreet {
      get { return Contact.GetBusinessAddressStreet(); }
      set { Contact.SetBusinessAddressStreet(value); }
    }

    public string BusinessAddressCity {
      get { return Contact.GetBusinessAddressCity(); }
      set { Contact.SetBusinessAddressCity(value); }
    }

    public string BusinessAddressCountry {
      get { return Contact.GetBusinessAddressCountry(); }
      set { Contact.SetBusinessAddressCountry(value); }
    }

    public string BusinessAddressState {
      get { return Contact.GetBusinessAddressState(); }
      set { Contact.SetBusinessAddressState(value); }
    }

    public string BusinessAddressPostalCode {
      get { return Contact.GetBusinessAddressPostalCode(); }
      set { Contact.SetBusinessAddressPostalCode(value); }
    }

    public string BusinessHomePage {
      get { return Contact.GetBusinessHomepage(); }
      set { Contact.SetBusinessHomepage(value); }
    }

    public string BusinessTelephoneNumber {
      get { return Contact.GetBusinessTelephoneNumber(); }
      set { Contact.SetBusinessTelephoneNumber(value); }
    }

    public string BusinessFaxNumber {
      get { return Contact.GetBusinessFaxNumber(); }
      set { Contact.SetBusinessFaxNumber(value); }
    }

    public string HomeAddressCountry {
      get { return Contact.GetHomeAddressCountry(); }
      set { Contact.SetHomeAddressCountry(value); }
    }

    public string HomeAddressStreet {
      get { return Contact.GetHomeAddressStreet(); }
      set { Contact.SetHomeAddressStreet(value); }
    }

    public string HomeAddressCity {
      get { return Contact.GetHomeAddressCity(); }
      set { Contact.SetHomeAddressCity(value); }
    }

    public string HomeAddressState {
      get { return Contact.GetHomeAddressState(); }
      set { Contact.SetHomeAddressState(value); }
    }

    public string HomeAddressPostalCode {
      get { return Contact.GetHomeAddressPostalCode(); }
      set { Contact.SetHomeAddressPostalCode(value); }
    }

    public string Title {
      get { return Contact.GetTitle(); }
      set { Contact.SetTitle(value); }
    }

    public string FirstName {
      get { return Contact.GetFirstName(); }
      set { Contact.SetFirstName(value); }
    }

    public string JobTitle {
      get { return Contact.GetJobTitle(); }
      set { Contact.SetJobTitle(value); }
    }

    public string MiddleName {
      get { return Contact.GetMiddleName(); }
      set { Contact.SetMiddleName(value); }
    }

    public string LastName {
      get { return Contact.GetLastName(); }
      set { Contact.SetLastName(value); }
    }

    public string HomeTelephoneNumber {
      get { return Contact.GetHomeTelephoneNumber(); }
      set { Contact.SetHomeTelephoneNumber(value); }
    }

    public string MobileTelephoneNumber {
      get { return Contact.GetMobileTelephoneNumber(); }
      set { Contact.SetMobileTelephoneNumber(value); }
    }

    public string PagerNumber {
      get { return Contact.GetPagerNumber(); }
      set { Contact.SetPagerNumber(value); }
    }

    public string HomeFaxNumber {
      get { return Contact.GetHomeFaxNumber(); }
      set { Contact.SetHomeFaxNumber(value); }
    }

    public string Business2TelephoneNumber {
      get { return Contact.GetBusiness2TelephoneNumber(); }
      set { Contact.SetBusiness2TelephoneNumber(value); }
    }

    public string Email1Address {
      get { return Contact.GetEmail1Address(); }
      // The display name and the original display name are both set to the address itself, and the
      // provider list becomes a single element holding 0. Set Email1DisplayName after this
      // property, or this setter overwrites it.
      set {
        Contact.SetEmail1Address(value);
        Contact.SetEmail1AddressType("SMTP");
        Contact.SetEmail1DisplayName(value);
        Contact.SetEmail1OriginalDisplayName(value);
        Contact.SetAddressBookProviderArrayType(1);
        Contact.SetAddressBookProviderEmailList(new int[1]);
      }
    }

    public string Email1DisplayName {
      get { return Contact.GetEmail1DisplayName(); }
      set { Contact.SetEmail1DisplayName(value); }
    }

    public string Email2Address {
      get { return null; }
      set { }
    }

    public string Email2DisplayName {
      get { return null; }
      set { }
    }

    public string Email3Address {
      get { return null; }
      set { }
    }

    public string Email3DisplayName {
      get { return null; }
      set { }
    }

    public byte[] PersonImage {
      get { return null; }
      set { SetPersonImage(value); }
    }

    public string[] Categories {
      get { return Contact.GetCategories(); }
      set { Contact.SetCategories(value); }
    }

    public DateTime BirthDay {
      get { return Contact.GetBirthday(); }
      set { Contact.SetBirthday(value); }
    }

    public MessagingApiContact(MessagingApiUserSession user, ContactMessage message)
        : base(user, message) { }

    /// <summary>
    /// Fixed defaults for a new contact, written before any field setters run.
    /// </summary>
    public override void Create() {
      Contact.SetAutoLog(false);
      Contact.SetContactCharacterSet(256);
      Contact.SetMessageFlags(1);
    }

    public override void Save() {
      Contact.Save();
    }

    /// <summary>
    /// Every existing picture attachment is deleted first, whatever the new value. A null or empty
    /// image therefore clears the picture and sets HasPicture to false.
    /// </summary>
    private void SetPersonImage(byte[] image) {
      MessageAttachmentElement[] attachments = Contact.GetAttachments();
      if (attachments != null) {
        foreach (MessageAttachmentElement element in attachments) {
          if (element.Method == MessageAttachmentMethod.Picture) {
            Contact.DeleteAttachment(element.Index);
          }
        }
      }

      // Any format that System.Drawing can decode is accepted and re-encoded as a JPEG before it
      // is attached. If decoding or encoding throws, the old pictures are already gone, HasPicture
      // is left unchanged, and the error is only logged at debug level.
      if (image != null && image.Length > 0) {
        try {
          using (Image bitmap = Image.FromStream(new MemoryStream(image))) {
            MemoryStream output = new MemoryStream();
            bitmap.Save(output, System.Drawing.Imaging.ImageFormat.Jpeg);

            Contact.CreatePhotoAttachment(output.ToArray());
          }
          Contact.SetHasPicture(true);
        }
        catch (Exception e) {
          Logger.Log(Logger.Level.Debug, "Cannot set contact image: " + e.Message);
        }
      }
      else {
        Contact.SetHasPicture(false);
      }

    }
  }}
