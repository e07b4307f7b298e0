/*
 * Reads a resource embedded in a type's assembly, named by the type's namespace plus a file name,
 * as a stream or as UTF-8 text.
 */
using System;
using System.IO;
using System.Text;

namespace LorvoNo.Connector.Agents.SuperOffice.SDD
{
    public static class TypeExtensions
    {
        public static Stream GetResourceStream(this Type type, string name)
        {
            // For example, "DictionaryHelper.cs" on a type in this namespace resolves to the
            // namespace, a dot, then "DictionaryHelper.cs".
            return type.Assembly.GetManifestResourceStream($"{type.Namespace}.{name}");
        }

        public static string GetResourceStreamAsUtf8(this Type type, string name)
        {
            // A byte order mark in the resource overrides the UTF-8 default.
            using (var stream = new StreamReader(type.GetResourceStream(name), encoding: Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
            {
                return stream.ReadToEnd();
            }
        }
    }
}
