/*
 * Contract for loading user link points while reporting progress, then listing them or resolving
 * one by SMTP email address.
 */
namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking
{
    using System.Collections.Generic;

    public interface IUserLinkPointProvider
    {
        bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback);

        UserLinkPoint ResolveByEmail(string smtpEmail);

        ICollection<UserLinkPoint> GetUserLinkPoints();

    }

    public delegate void UserLinkManagerProgressCallbackDelegate(int index, int count);

}
