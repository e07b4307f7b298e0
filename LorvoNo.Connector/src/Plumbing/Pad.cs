/*
 * Base for sink and source pads, holding only a name.
 */
namespace LorvoNo.Connector.Plumbing
{
	public class Pad
	{
		private string name;

		public string Name
		{
			get { return name; }
		}

		public Pad(string name)
		{
			this.name = name;
		}
	}
}
