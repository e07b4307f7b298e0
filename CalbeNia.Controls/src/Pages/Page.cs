/*
 * Pairs a page name with its control in a read-only value; the name is the key the pages
 * collection looks pages up by.
 */
using System.Windows.Forms;
using System.Collections.Generic ;

namespace CalbeNia.Controls.Pages
{
    public struct Page
    {
        private KeyValuePair<string, Control> pair;

        public Page(string name, Control control)
        {
            pair = new KeyValuePair<string, Control>(name, control);
        }
        public string Name
        {
            get { return pair.Key; }
        }
        public Control Control
        {
            get { return pair.Value; }
        }

        /// <summary>
        /// The default struct, so its Name and Control are null.
        /// </summary>
        public static Page Empty = new Page();

        public override string ToString() { return pair.Key; }
    }
}
