// Compiled at run time by SuperOfficeComponentAccessor (and looked for as LorvoNo.Synchronizer.SuperOfficeSevenHelper.dll by
// the Dictionary SDK login), so that the object server references no SuperOffice 7 client assembly: it reaches the client
// by name, where one is installed.
using System;
using System.Linq;
using System.Reflection;

namespace LorvoNo.Synchronizer.SuperOfficeSevenHelper
{
    public class Helper
    {
        /// <summary>The database login of the SuperOffice 7 client, set by LoadSevenUser.</summary>
        public static string SafeCredentials;

        private static Assembly Client()
        {
            try
            {
                return Assembly.Load("SoCore");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool IsSeven()
        {
            return Client() != null;
        }

        public static void LoadSevenUser()
        {
            Assembly client = Client();
            if (client == null)
            {
                throw new InvalidOperationException("No SuperOffice 7 client is installed.");
            }
            dynamic credentials = client.GetTypes().Where(t => t.Name == "SafeCredentials").Select(t => Activator.CreateInstance(t)).First();
            SafeCredentials = credentials.ToString();
        }
    }
}
