/*
 * An element that carries a settable data value and a settable pipeline.
 */
namespace LorvoNo.Connector.Plumbing
{
	public interface IField: IElement
	{
		Pipeline Pipeline { get; set; }
		IDataValue Value { get; set; }
	}
}
