/*
 * Element whose value source calls a Func on every read. The lambda reads the field lazily because
 * Initialize runs before the constructor stores it.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
	public class DelegatedValueElementSource : Element
	{
		private Func<IDataValue> value;
		private SourcePad source;

		protected override void Initialize()
		{
			source = new DelegatedSourcePad("value",
					() =>
						{
							return value();
						});

			RegisterSource(source);
		}

		public DelegatedValueElementSource(string name, Func<IDataValue> value)
			: base(name)
		{
			this.value = value;
		}
	}
}
