/*
 * One value exposed through typed views and generic accessors, with its underlying type in
 * StrongType. The Access agent reads Id through String and Start through Integer.
 */
using System;

namespace LorvoNo.Connector
{
	public interface IDataValue
	{
		Type StrongType { get; }

		string String { get; set; }
		long Integer { get; set; }
		decimal Decimal { get; set; }
		bool Bool { get; set; }
		DateTime DateTime { get; set; }

		bool ConversionAvailable<TValueType>();
		bool ConversionAvailable(Type valueType);

		TValueType GetDirect<TValueType>() where TValueType : class;

		TValueType GetValue<TValueType>();
		void SetValue<TValueType>(TValueType value);
	}
}
