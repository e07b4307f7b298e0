/*
 * Element with one value source pad that forwards reads to a get delegate and writes to a set
 * delegate.
 */
namespace LorvoNo.Connector.Plumbing
{
	public class DelegateElementSource : Element
	{
		public delegate void GetValueDelegate(out IDataValue value);
		public delegate void SetValueDelegate(IDataValue value);

		private GetValueDelegate getValueDelegate;
		private SetValueDelegate setValueDelegate;
		private SourcePad source;

		private void GetValue(out IDataValue value)
		{
			value = null;

			if (getValueDelegate != null)
				getValueDelegate(out value);
		}

		/// <summary>
		/// When no set delegate is given, writes are dropped silently instead of raising the pad's
		/// NotImplementedException.
		/// </summary>
		private void SetValue(IDataValue value)
		{
			if (setValueDelegate != null)
				setValueDelegate(value);
		}

		/// <summary>
		/// Runs from the base constructor, before the delegate fields are assigned. The pad binds
		/// to methods that read those fields at call time, so the later assignment still takes
		/// effect.
		/// </summary>
		protected override void Initialize()
		{
			source = new SourcePad("value", GetValue, SetValue);
			RegisterSource(source);
		}

		public DelegateElementSource(string name,GetValueDelegate valueDelegate)
			: base(name)
		{
			getValueDelegate = valueDelegate;
		}

		public DelegateElementSource(string name,
			GetValueDelegate getValueDelegate,
			SetValueDelegate setValueDelegate)
			: base(name)
		{
			this.getValueDelegate = getValueDelegate;
			this.setValueDelegate = setValueDelegate;
		}
	}
}
