/*
 * Ordered list of elements whose outputs come from the tail element and whose inputs go to the
 * head element. AddElement only appends and does not connect pads, so links between elements are
 * made through the element connect methods.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Plumbing
{
	public class Pipeline : IPipeline
	{
		protected LinkedList<IElement> elements = new LinkedList<IElement>();

		private string name;

		public string Name
		{
			get { return name; }
		}

		public IElement Head
		{
			get
			{
				if (elements.First != null)
					return elements.First.Value;

				return null;
			}
		}

		public IElement Tail
		{
			get
			{
				if (elements.Last != null)
					return elements.Last.Value;

				return null;
			}
		}

		public Pipeline(string name)
		{
			this.name = name;
		}

		public Pipeline() : this("pipeline")
		{
		}

		/// <summary>
		/// Head and Tail are null while the list is empty, so these lookups throw
		/// NullReferenceException in that state.
		/// </summary>
		public IEnumerable<SourcePad> GetSources()
		{
			foreach (SourcePad pad in Tail.GetSources())
				yield return pad;
		}

		public IEnumerable<SinkPad> GetSinks()
		{
			foreach (SinkPad pad in Head.GetSinks())
				yield return pad;
		}

		public SourcePad GetSource(string name)
		{
			return Tail.GetSource(name);
		}

		public SinkPad GetSink(string name)
		{
			return Head.GetSink(name);
		}

		public void AddElement(IElement element)
		{
			elements.AddLast(element);
		}

		public void RemoveElement(IElement element)
		{
			elements.Remove(element);
		}

		/// <summary>
		/// Removes only the first element with the given name. Returning at once also avoids
		/// continuing to enumerate a list that was just modified, which would throw.
		/// </summary>
		public void RemoveElement(string name)
		{
			foreach (IElement element in elements)
				if (element.Name == name)
				{
					elements.Remove(element);
					return;
				}
		}
	}
}
