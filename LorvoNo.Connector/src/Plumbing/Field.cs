/*
 * Named element that owns a pipeline and reads and writes its value through the tail's value pad.
 * Its own value source lets another pipeline use the field as an input.
 */
namespace LorvoNo.Connector.Plumbing
{
	public class Field : Element,IField
	{
		private Pipeline pipeline = new Pipeline();
		private SourcePad sourcePad;

		public Pipeline Pipeline
		{
			get { return pipeline; }
			set { pipeline = value; }
		}

		/// <summary>
		/// Needs at least one element in the pipeline; with none, Tail is null and this throws
		/// NullReferenceException.
		/// </summary>
		public IDataValue Value
		{
			get { return pipeline.GetSource("value").GetValue(); }
			set { pipeline.GetSource("value").SetValue(value); }
		}

		public Field(string name)
			: base(name)
		{
		}

		protected void GetValue(out IDataValue value)
		{
			value = Value;
		}

		protected override void Initialize()
		{
			sourcePad = new SourcePad("value", GetValue);
			RegisterSource(sourcePad);
		}

		public static bool IsAvailable(IField field)
		{
			return field != null && field.Value != null;
		}
	}
}
