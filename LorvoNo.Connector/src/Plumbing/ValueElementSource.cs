/*
 * Element that serves one fixed value from its value source. The pad has no response delegate, so
 * writes throw NotImplementedException.
 */
namespace LorvoNo.Connector.Plumbing
{
	public class ValueElementSource : Element
	{
		private IDataValue value;
		private SourcePad source;

		private void GetValue(out IDataValue value)
		{
			value = this.value;
		}

		protected override void Initialize()
		{
			source = new SourcePad("value",GetValue);
			RegisterSource(source);
		}

		public ValueElementSource(string name, IDataValue value)
			: base(name)
		{
			this.value = value;
		}
	}
}
