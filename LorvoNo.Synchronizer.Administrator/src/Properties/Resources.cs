/*
 * Supplies the Administrator's images as Bitmaps looked up by name in the embedded Resources
 * resource set. One ResourceManager is created on first access and kept for later lookups. Each
 * image property passes its own name to Get, which fetches the object under the optional Culture
 * and casts it to Bitmap.
 */
namespace LorvoNo.Synchronizer.Administrator.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The Administrator's images, read from its embedded Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("LorvoNo.Synchronizer.Administrator.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Left null, lookups use the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        private static Bitmap Get(string name)
        {
            // A name with no entry yields null, which the cast lets through. An entry that is not
            // a Bitmap throws InvalidCastException.
            return (Bitmap)ResourceManager.GetObject(name, Culture);
        }

        internal static Bitmap data { get { return Get("data"); } }
        internal static Bitmap Calendar { get { return Get("Calendar"); } }
        internal static Bitmap Phone { get { return Get("Phone"); } }
        internal static Bitmap Direction { get { return Get("Direction"); } }
        internal static Bitmap Fieldmap { get { return Get("Fieldmap"); } }
        internal static Bitmap tech { get { return Get("tech"); } }
        internal static Bitmap task { get { return Get("task"); } }
        internal static Bitmap hugo { get { return Get("hugo"); } }
        internal static Bitmap User { get { return Get("User"); } }
    }
}
