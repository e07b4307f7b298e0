/*
 * Returns the server kept by ObjectServerInitializer, which stays null until its Initialize has
 * run.
 */
namespace LorvoNo.Synchronizer.Object.Server.Common.Common
{
    public static class ObjectServerHelper
    {
        public static Interfaces.IObjectServer GetInstance()
        {
            return ObjectServerInitializer.GetInstance();
        }
    }
}
