namespace LorvoNo.Connector
{
    /// <summary>
    ///     Message Handle
    ///     Provides a default implementation for IMessageHandle
    /// </summary>
    public class MessageHandle : IMessageHandle
    {
        protected IMessage message;

        /// <summary>
        ///     Message
        ///     Provides access to the IMessage instance that is represented by this handle
        /// </summary>
        public IMessage Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Leaves Message null until it is assigned, so anything reading it must allow for that.
        /// </summary>
        public MessageHandle()
        {

        }

        /// <summary>
        /// Stores the given message as is; null is accepted.
        /// </summary>
        public MessageHandle(IMessage message)
        {
            this.message = message;
        }

        /// <summary>
        ///     Finalize Message Control
        ///     Called when all parsing processes are through with the message instance.
        ///     Override this method to provide final massaging of the message
        /// </summary>
        public virtual void CloseMessage()
        {
        }
    }
}
