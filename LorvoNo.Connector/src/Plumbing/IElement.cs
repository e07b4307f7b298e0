/*
 * Names an element and exposes its source and sink pads, either all at once or looked up by name.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Plumbing
{
	public interface IElement
	{
		string Name { get; }

		IEnumerable<SourcePad> GetSources();
		IEnumerable<SinkPad> GetSinks();
		SourcePad GetSource(string name);
		SinkPad GetSink(string name);
	}
}
