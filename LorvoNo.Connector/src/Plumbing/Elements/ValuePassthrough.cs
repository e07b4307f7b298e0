/*
 * Element whose value source returns whatever the source connected to its value sink yields, or
 * null while unconnected. The two pads share a name without clashing because sinks and sources
 * live in separate dictionaries.
 */
namespace LorvoNo.Connector.Plumbing.Elements
{
	public class ValuePassthrough : Element
	{
		private SourcePad source;
		private SinkPad sink;

		private void GetValue(out IDataValue value)
		{
			value = sink.GetValue();
		}

		protected override void Initialize()
		{
			source = new SourcePad("value", GetValue);
			RegisterSource(source);

			sink = new SinkPad("value");
			RegisterSink(sink);
		}

		public ValuePassthrough(string name)
			: base(name)
		{
		}

		public ValuePassthrough() : base("valuePassThrough")
		{
		}
	}
}
