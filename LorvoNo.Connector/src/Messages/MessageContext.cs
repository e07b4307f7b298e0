/*
 * Base for message implementations that build each named field from a getter and keep the fields
 * in a FieldContainer, which GetField searches. Each RegisterFieldSource overload registers the
 * field first and then appends one source element to its pipeline. That element becomes the tail
 * that Field.Value reads from and writes to. Getters run lazily: every read of a field calls its
 * getter and converts the result with the subclass's FieldGet.
 */
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public abstract class MessageContext : IMessageContext
	{
		protected delegate TField FieldGetter<TField>();

		private FieldContainer fieldContainer = new FieldContainer();

		protected abstract IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter);

		protected MessageContext()
		{
		}

		public IField GetField(string name)
		{
			return fieldContainer.GetField(name);
		}

		protected void RegisterField(IField field)
		{
			fieldContainer.RegisterField(field);
		}

		protected DelegateElementSource.GetValueDelegate GetDelegateSource<TField>(FieldGetter<TField> fieldGetter)
		{
			return (out IDataValue value) =>
				{
					value = FieldGet(fieldGetter);
				};
		}

		protected DelegateElementSource GetDelegateSourceElement<TField>(FieldGetter<TField> fieldGetter)
		{
			return new DelegateElementSource("value", GetDelegateSource(fieldGetter));
		}

		protected void RegisterFieldSource(IField field, IElement source)
		{
			RegisterField(field);
			field.Pipeline.AddElement(source);
		}

		/// <summary>
		/// The field is read-only: the element has no setter, so a write to Field.Value is silently
		/// dropped.
		/// </summary>
		protected void RegisterFieldSource<TField>(IField field, FieldGetter<TField> getter)
		{
			RegisterField(field);
			field.Pipeline.AddElement(GetDelegateSourceElement(getter));
		}

		protected void RegisterFieldSource<TField>(IField field,
			DelegateElementSource.GetValueDelegate fieldGetter,
			DelegateElementSource.SetValueDelegate fieldSetter)
		{
			RegisterField(field);
			field.Pipeline.AddElement(new DelegateElementSource("value", fieldGetter, fieldSetter));
		}

		protected void RegisterFieldSource<TField>(string name,
			DelegateElementSource.GetValueDelegate fieldGetter,
			DelegateElementSource.SetValueDelegate fieldSetter)
		{
			RegisterFieldSource<TField>(new Field(name), fieldGetter, fieldSetter);
		}

		protected void RegisterFieldSource(string name, IElement source)
		{
			RegisterFieldSource(new Field(name), source);
		}

		protected void RegisterFieldSource<TField>(string name, FieldGetter<TField> getter)
		{
			RegisterFieldSource(new Field(name), getter);
		}

		/// <summary>
		/// The field exists but always reads null, so Field.IsAvailable returns false for it, and
		/// writes to it are ignored.
		/// </summary>
		protected void RegisterFieldNull(string name)
		{
			RegisterFieldSource(name, new DelegateElementSource("value", (out IDataValue value) =>
				{
					value = null;
				}));
		}
	}
}
