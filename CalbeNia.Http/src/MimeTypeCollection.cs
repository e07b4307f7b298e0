/*
 * Keeps two case-insensitive lookup tables, MIME type by extension and by type name, filled once
 * from the embedded MimeTypes text resource when the class is first used.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// MimeType Collection (Singleton)
    /// </summary>
    public static class MimeTypeCollection
    {
        private static SortedDictionary<string, MimeType> extensions;
        private static SortedDictionary<string, MimeType> mimetypes;

        /// <summary>
        /// Static Construction
        /// </summary>
        static MimeTypeCollection()
        {
            extensions = new SortedDictionary<string, MimeType>(StringComparer.OrdinalIgnoreCase);
            mimetypes = new SortedDictionary<string, MimeType>(StringComparer.OrdinalIgnoreCase);

            // Any error while reading is swallowed; the tables keep whatever lines were loaded
            // before it, possibly none, and lookups then return null.
            try {
                Load();
            }
            catch {
            }
        }

        static private void Load()
        {
            StreamReader reader = new StreamReader( new MemoryStream(HttpResources.MimeTypes) );
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Each used line is a type name followed by its extensions, separated by spaces or
                // tabs; blank lines and lines starting with # are skipped. For example, "text/html
                // html htm" maps the type and both extensions to one MimeType.
                line = line.Trim();
                if (line.Length < 1)
                    continue;
                if (line[0] == '#')
                    continue;

                string[] parts = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
                string[] exts = null;

                if (parts.Length > 0)
                {
                    exts = new string[parts.Length - 1];
                    Array.Copy(parts, 1, exts, 0, exts.Length);
                }

                MimeType mime = new MimeType(parts[0], exts);
                // A type or extension appearing on a later line replaces the earlier entry.
                mimetypes[mime.Type] = mime;
                if (exts != null)
                    foreach (string ext in exts)
                        extensions[ext] = mime;
            }
        }

        /// <summary>
        /// Find mimetype by extensions
        /// </summary>
        /// <param name="extension">Extension (e.g. ".html")</param>
        /// <returns>Instance of MimeType or null</returns>
        static public MimeType LookupExtension(string extension)
        {
            // Path.GetExtension keeps the leading dot, so index.html gives .html, and that exact
            // text, ignoring case, is the key looked up; a name with no extension gives an empty
            // key.
            extension = Path.GetExtension(extension);

            MimeType result = null;
            if (extensions.TryGetValue(extension, out result))
                return result;

            return null;
        }

        /// <summary>
        /// Find mimetype
        /// </summary>
        /// <param name="name">Mimetype name (e.g. text/html)</param>
        /// <returns>Instance of MimeType or null</returns>
        static public MimeType LookupMimeType(string name)
        {
            MimeType result = null;
            if (mimetypes.TryGetValue(name, out result))
                return result;

            return null;
        }
    }
}
