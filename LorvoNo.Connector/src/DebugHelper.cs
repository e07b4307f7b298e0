/*
 * Static event hub that pushes named values and messages to any subscribed observer. With no
 * subscribers, both publish methods do nothing, and IsActive lets callers skip building costly
 * debug values.
 */
using System;

namespace LorvoNo.Connector
{
    public static class DebugHelper
    {
        public class DebugEventArgs : EventArgs
        {
            public enum DebugType
            {
                Variable,
                Message
            }

            public DebugType Type { get; set; }

            public string Variable { get; set; }
            public object Value { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// Backing delegate for DebugEvent; null means there are no subscribers.
        /// </summary>
        private static EventHandler<DebugEventArgs> _debugEvent;

        public static event EventHandler<DebugEventArgs> DebugEvent
        {
            add { _debugEvent = _debugEvent + value ; }
            remove { _debugEvent = _debugEvent - value ; }
        }

        public static bool IsActive
        {
            get { return _debugEvent != null; }
        }

        /// <summary>
        /// Raises a Variable event carrying the name and value, with a null sender because the hub
        /// is static.
        /// </summary>
        public static void UpdateVariable(string name, object value)
        {
            if (_debugEvent != null)
            {
                _debugEvent(null, new DebugEventArgs()
                {
                    Type = DebugEventArgs.DebugType.Variable,
                    Variable = name,
                    Value = value
                });
            }
        }

        /// <summary>
        /// Raises a Message event where the name goes into Message rather than Variable; the
        /// generic value is boxed into Value.
        /// </summary>
        public static void IntrospectMessage<T>(string name, T value)
        {
            if (_debugEvent != null)
            {
                _debugEvent(null, new DebugEventArgs()
                {
                    Type = DebugEventArgs.DebugType.Message,
                    Message = name,
                    Value = value
                });
            }
        }
    }
}
