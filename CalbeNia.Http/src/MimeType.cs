using System;

namespace CalbeNia.Http
{
    /// <summary>
    /// MimeType class
    /// </summary>
    public class MimeType
    {
        private string type;
        private string[] extensions;
        
        /// <summary>
        /// Mimetype
        /// </summary>
        public string Type
        {
            get { return type; }
        }

        /// <summary>
        /// All available extensions that match with this mime type
        /// </summary>
        public string[] Extensions
        {
            get { return extensions; }
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="type">Mime type</param>
        /// <param name="extensions">array of extensions (may omit the dot)</param>
        public MimeType(string type, string[] extensions)
        {
            this.type = type;
            this.extensions = extensions;
        }
    }
}
