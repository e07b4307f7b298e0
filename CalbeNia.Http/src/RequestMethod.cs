using System;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// Http Request Method
    /// </summary>
    public enum RequestMethod
    {
        Unknown,
        Custom,
        Options,
        Get,
        Head,
        Post,
        Put,
        Delete,
        Trace,
        Connect
    }

    /// <summary>
    /// RequestMethod Parser - to handle request method resolving
    /// </summary>
    public static class RequestMethodParser
    {
        private static IDictionary<string, RequestMethod> methodTable;

        /// <summary>
        /// Static Constructor
        /// </summary>
        static RequestMethodParser()
        {
            methodTable = new Dictionary<string, RequestMethod>(20, StringComparer.OrdinalIgnoreCase);
            foreach (RequestMethod method in Enum.GetValues(typeof(RequestMethod)))
            {
                if (method == RequestMethod.Unknown || method == RequestMethod.Custom)
                    continue;

                methodTable[method.ToString().ToUpper()] = method;
            }
        }

        /// <summary>
        /// Try to parse method name
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="method">Parsed Method</param>
        /// <returns>If success, it will return true</returns>
        public static bool TryParseMethod(string methodName, out RequestMethod method)
        {
            return methodTable.TryGetValue(methodName, out method);
        }

        /// <summary>
        /// Register custom method
        /// </summary>
        /// <param name="name">Method name</param>
        public static void RegisterCustomMethod(string name)
        {
            methodTable[name] = RequestMethod.Custom;
        }
    }
}
