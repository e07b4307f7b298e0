/*
 * Base message that keeps its fields in a name-keyed container; registering and reading fields is
 * limited to this assembly.
 */
using LorvoNo.Connector.Messages;
using System.Reflection;
using LorvoNo.Connector;

namespace LorvoNo.Connector.Plumbing
{
    public class Message : IMessage
    {
        protected FieldContainer fieldContainer = new FieldContainer();
        
        internal void RegisterField(IField field)
        {
            fieldContainer.RegisterField(field);
        }

        internal IField GetField(string name)
        {
            return fieldContainer.GetField(name);
        }
    }
}
