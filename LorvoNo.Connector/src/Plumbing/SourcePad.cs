/*
 * Output pad that serves reads through a request delegate and writes through a response delegate,
 * and remembers one connected sink.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
	public class SourcePad : Pad
	{
		protected SinkPad sink;
		protected SourcePadRequestDelegate sourceRequest;
		protected SourcePadResponseDelegate sourceResponse;

		public SinkPad SinkConnection
		{
			get { return sink; }
		}

		public void Connect(SinkPad sink)
		{
			this.sink = sink;
		}

		/// <summary>
		/// Without a request delegate, the pad reads as null.
		/// </summary>
		public IDataValue GetValue()
		{
			if (sourceRequest == null)
				return null;

			IDataValue value;
			sourceRequest(out value);
			return value;
		}

		public void SetValue(IDataValue value)
		{
			// Without a response delegate, SetValue throws, so read-only sources such as
			// ValueElementSource reject writes.
			if (sourceResponse == null)
				throw new NotImplementedException();

			sourceResponse(value);
		}

		/// <summary>
		/// Leaves both delegates unset for subclasses such as DelegatedSourcePad, which assign
		/// sourceRequest themselves.
		/// </summary>
		protected SourcePad(string name) : base(name)
		{
		}

		public SourcePad(string name,
			SourcePadRequestDelegate sourceRequest) : base(name)
		{
			this.sourceRequest = sourceRequest;
		}

		public SourcePad(string name,
			SourcePadResponseDelegate sourceResponse) : base(name)
		{
			this.sourceResponse = sourceResponse;
		}

		public SourcePad(string name,
			SourcePadRequestDelegate sourceRequest, 
			SourcePadResponseDelegate sourceResponse) : base(name)
		{
			this.sourceRequest = sourceRequest;
			this.sourceResponse = sourceResponse;
		}
	}
}
