using System.Collections.Generic;

namespace LorvoNo.Connector.Plumbing
{
	/// <summary>
	/// Ordered chain of elements, as Pipeline keeps it.
	/// </summary>
	public interface IPipeline
	{
		string Name { get; }
		IElement Head { get; }
		IElement Tail { get; }

		IEnumerable<SourcePad> GetSources();
		IEnumerable<SinkPad> GetSinks();
		SourcePad GetSource(string name);
		SinkPad GetSink(string name);

		void AddElement(IElement element);
		void RemoveElement(IElement element);
		void RemoveElement(string name);
	}
}
