/*
 * Element that reads its value sink and serves the string in upper case, so "task a" becomes "TASK
 * A" under the current culture.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
	public class UpperCaseFilter : Element
	{
		private SinkPad sink;
		private SourcePad source;

		/// <summary>
		/// Needs a connected sink that yields a value; a null there throws NullReferenceException.
		/// </summary>
		private void Transform(out IDataValue value)
		{
			value = new DataValue(sink.GetValue().String.ToUpper());
		}

		protected override void Initialize()
		{
			sink = new SinkPad("value");
			source = new SourcePad("value", Transform);

			RegisterSink(sink);
			RegisterSource(source);
		}

		public UpperCaseFilter(string name)
			: base(name)
		{
		}

		public UpperCaseFilter() : this("uppercasefilter")
		{
		}
	}
}
