/*
 * Adds SuperOffice helpers on top of MessageContext. It keeps the DataAgent whose provider catalog
 * the derived contexts query, turns field getters into data values, and lets a field be registered
 * with both a getter and a converter. Getters run only when a value is requested. Any
 * NullReferenceException they raise is rethrown as DataValueNotAvailableException, so a getter
 * that dereferences missing data reports the value as absent. Small helpers turn integers into
 * dates and text ids into text.
 */
using C = LorvoNo.Connector.Agents.SuperOffice.Backend.Constants;
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Messages
{
	public class SuperOfficeMessageContext : MessageContext
	{
		protected DataAgent agent;

		/// <summary>
		/// Example: a getter reading person.Lastname with a null person reports an unavailable
		/// value instead of failing the caller.
		/// </summary>
		protected override IDataValue FieldGet<TField>(FieldGetter<TField> fieldGetter)
		{
			try
			{
				DataValue output = new DataValue(C.BaseType.String);
				output.SetValueStrong<TField>(fieldGetter());
				return output;
			}
			catch (NullReferenceException ex)
			{
				throw new DataValueNotAvailableException(ex);
			}
		}

		protected delegate TDestination FieldConverter<TSource, TDestination>(TSource value);

		protected IDataValue FieldGetConverted<TSource, TDestination>(FieldGetter<TSource> fieldGetter, FieldConverter<TSource, TDestination> fieldConverter)
		{
			try
			{
				DataValue output = new DataValue(C.BaseType.String);
				output.SetValueStrong<TDestination>(fieldConverter(fieldGetter()));
				return output;
			}
			catch (NullReferenceException ex)
			{
				throw new DataValueNotAvailableException(ex);
			}
		}

		protected DelegateElementSource.GetValueDelegate GetDelegateSource<TSource, TDestination>(FieldGetter<TSource> fieldGetter, FieldConverter<TSource, TDestination> fieldConverter)
		{
			// The closure runs the getter and the converter again on every read, so nothing is
			// cached at this level.
			return delegate(out IDataValue value)
			{
				value = this.FieldGetConverted<TSource, TDestination>(fieldGetter, fieldConverter);
			};
		}

		protected DelegateElementSource GetDelegateSourceElement<TSource, TDestination>(FieldGetter<TSource> fieldGetter, FieldConverter<TSource, TDestination> fieldConverter)
		{
			return new DelegateElementSource("value", this.GetDelegateSource<TSource, TDestination>(fieldGetter, fieldConverter));
		}

		protected void RegisterFieldSource<TSource, TDestination>(IField field, FieldGetter<TSource> getter, FieldConverter<TSource, TDestination> converter)
		{
			this.RegisterField(field);
			field.Pipeline.AddElement(this.GetDelegateSourceElement<TSource, TDestination>(getter, converter));
		}

		protected void RegisterFieldSource<TSource, TDestination>(string name, FieldGetter<TSource> getter, FieldConverter<TSource, TDestination> converter)
		{
			this.RegisterFieldSource<TSource, TDestination>((IField)(new Field(name)), getter, converter);
		}

		protected DateTime ToDateTime(int value)
		{
			return SuperOfficeTools.ToDateTime(value);
		}

		/// <summary>
		/// A null value is converted as 0.
		/// </summary>
		protected DateTime ToDateTime(int? value)
		{
			return SuperOfficeTools.ToDateTime(value.GetValueOrDefault());
		}

		/// <summary>
		/// A missing text row yields an empty string instead of null.
		/// </summary>
		protected string GetText(int value)
		{
			var text = agent.Provider.Catalog.Text.SelectOne(value);
			if (text == null)
			{
				return string.Empty;
			}
			return text.TextValue;
		}

		/// <summary>
		/// A null id returns empty without querying the catalog.
		/// </summary>
		protected string GetText(int? value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return GetText(value.Value);
		}

		public SuperOfficeMessageContext(DataAgent agent)
		{
			this.agent = agent;
		}
	}
}
