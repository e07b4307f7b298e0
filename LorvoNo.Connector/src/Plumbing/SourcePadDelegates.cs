/*
 * Callback shapes for source pads: one yields a value through out, one receives it.
 */
namespace LorvoNo.Connector.Plumbing
{
	public delegate void SourcePadRequestDelegate(out IDataValue value);
	public delegate void SourcePadResponseDelegate(IDataValue value);
}
