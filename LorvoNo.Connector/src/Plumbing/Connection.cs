/*
 * Links two data agents as a pair and forwards messages across it. The constructor registers the
 * connection with both ends, so it is live as soon as it exists.
 */
namespace LorvoNo.Connector
{
    public class Connection : IConnection
    {
        private IDataAgent source;
        private IDataAgent sink;

        public IDataAgent Source
        {
            get { return source; }
        }

        public IDataAgent Sink
        {
            get { return sink; }
        }

        public MessageProcessingResult PostMessage(IMessage message,MessageAction action)
        {
            // Without a sender, messages go to the sink.
            return sink.PostMessage(message, action);
        }

        public MessageProcessingResult PostMessage(IDataAgent sender, IMessage message, MessageAction action)
        {
            // A message from the sink goes back to the source; anything else, including a sender
            // that is neither end, goes to the sink.
            if (sender == sink)
            {
                return source.PostMessage(message, action);
            }
            return sink.PostMessage(message, action);
        }

        public Connection(IDataAgent source,IDataAgent sink)
        {
            this.source = source;
            this.sink = sink;

            source.RegisterConnection(this);
            sink.RegisterConnection(this);
        }
    }
}
