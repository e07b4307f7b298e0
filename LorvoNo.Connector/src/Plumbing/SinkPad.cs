/*
 * Input pad holding one connected source. GetValue pulls from that source on demand and returns
 * null while unconnected.
 */
namespace LorvoNo.Connector.Plumbing
{
	public class SinkPad : Pad
	{
		protected SourcePad source;

		public SourcePad SourceConnection
		{
			get { return source; }
		}

		public SinkPad(string name)
			: base(name)
		{
		}

		public IDataValue GetValue()
		{
			if (source != null)
				return source.GetValue();

			return null;
		}

		public void Connect(SourcePad source)
		{
			this.source = source;
		}
	}
}
