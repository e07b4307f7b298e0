/*
 * Helpers for the server settings dialogs. Two autodiscover routines ask for an email address,
 * query Exchange through ExchangeProxyFactory, and fill the EWS and Offline Address Book url text
 * boxes. A third tests both connections and reports the result. The static email address and
 * autodiscover url persist between calls, so each prompt opens with the value last entered.
 */
using System;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using System.Diagnostics;
using LorvoNo.SuperOffice.Controls;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls
{
  public static class EwsConfigurationHelper
  {
    #region Private members
    /// <summary>
    /// Derived only while empty. After that, later changes to the user name or domain no longer
    /// change the suggested address.
    /// </summary>
    private static string emailAddress;
    /// <summary>
    /// Sample value shown as the default in the first autodiscover url prompt.
    /// </summary>
    private static string autodiscoverUrl = "https://domain/autodiscover";

    #endregion

    #region Public members
    public static void AutoDiscover(TextBox txtUserName, TextBox txtPassword, TextBox txtDomain, TextBox txtUrl, TextBox txtOABUrl) 
    {
      // Only the user name is checked here; an empty password or domain is passed through
      // unchanged.
      if (string.IsNullOrEmpty(txtUserName.Text))
      {
        MessageControl.ShowError("No username or password given!");
        return;
      }

      if (string.IsNullOrEmpty(emailAddress))
      {
        if (!txtUserName.Text.Contains("@"))
        {
          // For example, user "sync" with domain "corp" gives "sync@corp".
          emailAddress = txtUserName.Text + "@" + txtDomain.Text;
        }
        else
        {
          emailAddress = txtUserName.Text;
        }
      }

      // An empty answer cancels without changing the remembered address.
      string newEmailAddress = InputBox.Show("Enter email address of sync user", emailAddress);
      if (string.IsNullOrEmpty(newEmailAddress))
      {
        MessageControl.ShowError("No email address given. Autodiscover cancelled!");
        return;
      }
      emailAddress = newEmailAddress;

      try
      {
        // Passes null for the autodiscover url, whereas AutoDiscoverViaUrl passes the url the user
        // entered.
        ExchangeWebServicesAutoDiscoverResult result = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(emailAddress, txtUserName.Text, txtPassword.Text, txtDomain.Text, null);

        if (string.IsNullOrEmpty(result.EwsUrl) && string.IsNullOrEmpty(result.OabUrl))
        {
          // Thrown only when both urls are empty, so that case reaches the same catch and message
          // as a failed call. If just one url is empty, its text box is cleared.
          throw new ApplicationException("Unable to determine Exchange Web Services url via AutoDiscover, please enter urls manually");
        }

        txtUrl.Text = result.EwsUrl;
        txtOABUrl.Text = result.OabUrl;
      }
      catch (Exception exception)
      {
        // The full exception goes to the trace and only its message to the user.
        System.Diagnostics.Trace.WriteLine("Autodiscover failed: " + exception);
        MessageControl.ShowError("Unable to autodiscover EWS settings, please enter service urls manually!" + Environment.NewLine + "Error: " + exception.Message);
      }
      return;
    }

    public static void AutoDiscoverViaUrl(TextBox txtUserName, TextBox txtPassword, TextBox txtDomain, TextBox txtUrl, TextBox txtOABUrl)
    {
      if (string.IsNullOrEmpty(txtUserName.Text))
      {
        MessageControl.ShowError("No username or password given!");
        return;
      }

      if (string.IsNullOrEmpty(emailAddress))
      {
        if (!txtUserName.Text.Contains("@"))
        {
          emailAddress = txtUserName.Text + "@" + txtDomain.Text;
        }
        else
        {
          emailAddress = txtUserName.Text;
        }
      }

      string newEmailAddress = InputBox.Show("Enter email address of sync user", emailAddress);
      if (string.IsNullOrEmpty(newEmailAddress))
      {
        MessageControl.ShowError("No email address given. Autodiscover cancelled!");
        return;
      }
      emailAddress = newEmailAddress;

      // The new email address is already stored at this point, so cancelling this prompt still
      // keeps it.
      string newAutodiscoverUrl = InputBox.Show("Enter AutoDiscover service url (https://domain/autodiscover/)", autodiscoverUrl);
      if (string.IsNullOrEmpty(newAutodiscoverUrl))
      {
        MessageControl.ShowError("No autodiscover service url given. Autodiscover cancelled!");
        return;
      }

      emailAddress = newEmailAddress;
      autodiscoverUrl = newAutodiscoverUrl;
      try
      {
        // Unlike AutoDiscover, empty results are not checked and are written straight into the
        // text boxes.
        var result = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(emailAddress, txtUserName.Text, txtPassword.Text, txtDomain.Text, autodiscoverUrl);

        txtUrl.Text = result.EwsUrl;
        txtOABUrl.Text = result.OabUrl;
      }
      catch (Exception exception)
      {
        System.Diagnostics.Trace.WriteLine("Autodiscover failed: " + exception);
        MessageControl.ShowError("Unable to autodiscover EWS settings, please enter service urls manually!" + Environment.NewLine + "Error: " + exception.Message);
      }
      return;
    }



    /// <summary>
    /// Tests EWS first, then the Offline Address Book only if a url is given. Each test runs
    /// regardless of the other's outcome and shows its own message. The method returns false if
    /// either test fails.
    /// </summary>
    public static bool TestConnection(string url, string userName, string password, string domain, bool useDelegation, string oabUrl)
    {
      bool success = true;

      try
      {
        // The OAB url is not passed here; string.Empty is sent instead, and the OAB is tested
        // separately below.
        ExchangeProxyFactory.TestExchangeWebServicesConnection(false, url, userName, password, domain, true, useDelegation, string.Empty);


        MessageControl.ShowInfo("Connection established to Exchange Web Services successfully!");
      }
      catch (Exception exception)
      {
        Trace.WriteLine("Unable to connect to ews: " + exception);
        MessageControl.ShowError("Cannot connect to Exchange Web Services: " + exception.Message);
        success = false;
      }

      if (!String.IsNullOrEmpty(oabUrl))
      {
        try
        {
          ExchangeProxyFactory.TestExchangeWebServicesOfflineAddressBook(oabUrl, userName, password, domain, true);

          MessageControl.ShowInfo("Connection established to Offline Address Book successfully!");
        }
        catch (Exception exception)
        {
          Trace.WriteLine("Unable to connect to oab: " + exception);
          MessageControl.ShowError("Cannot connect to Exchange Offline Address book: " + exception.Message);
          success = false;
        }
      }
      return success;
    }
    #endregion
  }
}
