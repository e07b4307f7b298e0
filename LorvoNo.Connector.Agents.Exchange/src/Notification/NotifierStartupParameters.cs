using System;
using System.Text;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// Cross-process communication channel for when a notifier-enabled process is started
  /// Allows the calling process to pass information such as the server-id 
  /// so that the server can contact the client process
  /// </summary>
  public class NotifierStartupParameters
  {
    /// <summary>
    /// ID of the server channel the notifier connects to
    /// </summary>
    public string ServerId;
    /// <summary>
    /// Agent ID so that the server can properly configure the notifier process
    /// </summary>
    public long AgentId;

    /// <summary>
    /// Notifier ID
    /// </summary>
    public long NotifierId;

    /// <summary>
    /// Default Ctor (Required)
    /// </summary>
    public NotifierStartupParameters()
    {
    }


    /// <summary>
    /// Load settings into class
    /// </summary>
    /// <param name="serialized">Opaque text to parse</param>
    public static NotifierStartupParameters Load(string serialized)
    {
      // Input is three base64 fields joined by '|'; '|' is not a base64 character, so splitting is
      // unambiguous.
      string[] splitParams = (serialized ?? String.Empty).Split("|".ToCharArray());

      // Fewer than three fields gives null; more fields are decoded but ignored.
      if (splitParams.Length < 3)
        return null;

      for (int i = 0; i < splitParams.Length; ++i)
      {
        // Invalid base64 throws FormatException, and non-numeric IDs throw in Int64.Parse.
        byte[] data = Convert.FromBase64String(splitParams[i]);
        splitParams[i] = Encoding.Unicode.GetString(data);
      }

      return new NotifierStartupParameters
      {
        ServerId = splitParams[0],
        AgentId = Int64.Parse(splitParams[1]),
        NotifierId = Int64.Parse(splitParams[2])
      };
    }


    /// <summary>
    /// Save settings to serialized object or text
    /// </summary>
    /// <returns>Serialized object/text</returns>
    public string Save()
    {
      StringBuilder builder = new StringBuilder();

      // The field order ServerId, AgentId, NotifierId must match the indexes read in Load.
      builder.Append(GetEncodedString(this.ServerId));
      builder.Append('|');
      builder.Append(GetEncodedString(this.AgentId.ToString()));
      builder.Append('|');
      builder.Append(GetEncodedString(this.NotifierId.ToString()));

      return builder.ToString();
    }


    /// <summary>
    /// Return UTF-16 (Unicode) encoded, base64 string for transport to startup parameters
    /// This encoding is necessary since we cannot guarantee that nothing will munge the opaque text
    /// </summary>
    /// <param name="value">String to encode</param>
    /// <returns>Encoded string</returns>
    public static string GetEncodedString(string value)
    {
      // Null is encoded as an empty string, so Load returns an empty ServerId rather than null.
      return Convert.ToBase64String(
        Encoding.Unicode.GetBytes(value ?? String.Empty));
    }
  }
}
