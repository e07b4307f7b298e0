/*
 * Empty settings type, with a parameterless constructor and no fields or behavior.
 */
namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
    public class UserSynchronizerSettings
    {
        public UserSynchronizerSettings()
        {

        }
    }
}
