/*
 * Converts an object from a source type to a destination type.
 */
using System;

namespace LorvoNo.Connector
{
	public interface IDataValueConverter
	{
		object ConvertTo(Type sourceType, object source, Type destinationType);
	}
}
