/*
 * Reads resources embedded in a type's assembly by namespace-qualified name, optionally as whole
 * UTF-8 text.
 */
using System;
using System.IO;
using System.Text;

namespace LorvoNo.Synchronizer.Object.Server.Common.Common
{
    public static class TypeExtensions
    {
        public static Stream GetResourceStream(this Type type, string name)
        {
            // Example: namespace A.B and name x.cs give the resource key A.B.x.cs.
            return type.Assembly.GetManifestResourceStream(string.Format("{0}.{1}", type.Namespace, name));
        }

        public static string GetResourceStreamAsUtf8(this Type type, string name)
        {
            using (StreamReader sr = new StreamReader(type.GetResourceStream(name), Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
