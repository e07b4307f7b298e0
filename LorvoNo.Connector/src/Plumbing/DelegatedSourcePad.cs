/*
 * Source pad fed by a Func and adapted to the out-parameter request delegate; it has no response
 * delegate, so SetValue throws.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
	public class DelegatedSourcePad : SourcePad
	{
		private Func<IDataValue> _sourcePadRequestDelegate;

		private void Transform(out IDataValue value)
		{
			value = _sourcePadRequestDelegate();
		}

		public DelegatedSourcePad(string name,Func<IDataValue> sourcePadRequest)
			: base(name)
		{
			sourceRequest = Transform;
			_sourcePadRequestDelegate = sourcePadRequest;
		}
	}
}
