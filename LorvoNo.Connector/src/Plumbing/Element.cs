/*
 * Base for pipeline elements: a name plus named sink (input) and source (output) pads kept in
 * sorted dictionaries. Helper methods link one of this element's pads to an outside pad in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Connector.Plumbing
{
	public abstract class Element : IElement
	{
		private string name;
		/// <summary>
		/// Keyed by pad name, so registering a second pad with the same name replaces the first.
		/// </summary>
		private IDictionary<string, SinkPad> sinks = new SortedDictionary<string, SinkPad>();
		private IDictionary<string, SourcePad> sources = new SortedDictionary<string, SourcePad>();

		public string Name
		{
			get { return name; }
		}

		public Element(string name)
		{
			this.name = name;
			// Initialize runs before the bodies of derived constructors, so any derived field it
			// uses must either be read lazily or come from a field initializer.
			Initialize();
		}

		public Element(string name,SourcePad source)
			: this(name)
		{
			RegisterSource(source);
		}

		protected abstract void Initialize();

		/// <summary>
		/// Links only when the sink belongs to this element. Otherwise, including a null sink
		/// returned for an unknown name, it returns without doing anything.
		/// </summary>
		public void ConnectSink(SourcePad source, SinkPad sink)
		{
			if (!sinks.Values.Contains(sink))
				return;
			source.Connect(sink);
			sink.Connect(source);
		}

		public void ConnectSink(SourcePad source,string name)
		{
			ConnectSink(source, GetSink(name));
		}

		public void ConnectSource(SourcePad source,SinkPad sink)
		{
			if (!sources.Values.Contains(source))
				return;
			source.Connect(sink);
			sink.Connect(source);
		}

		public void ConnectSource(SinkPad sink,string name)
		{
			ConnectSource(GetSource(name), sink);
		}

		public virtual IEnumerable<SinkPad> GetSinks()
		{
			foreach (KeyValuePair<string, SinkPad> sink in sinks)
				yield return sink.Value;
		}

		public virtual IEnumerable<SourcePad> GetSources()
		{
			foreach (KeyValuePair<string, SourcePad> source in sources)
				yield return source.Value;
		}

		public virtual SinkPad GetSink(string name)
		{
			SinkPad sink;

			if (sinks.TryGetValue(name,out sink))
				return sink;

			return null;
		}

		public virtual SourcePad GetSource(string name)
		{
			SourcePad source;

			if (sources.TryGetValue(name, out source))
				return source;

			return null;
		}

		public virtual void RegisterSink(SinkPad sink)
		{
			sinks[sink.Name] = sink;
		}

		public virtual void RegisterSource(SourcePad source)
		{
			sources[source.Name] = source;
		}
	}
}
