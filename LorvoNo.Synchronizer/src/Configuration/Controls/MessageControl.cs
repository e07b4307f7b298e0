using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Configuration.Controls
{
	/// <summary>
	/// Provides support for styled message boxes
	/// </summary>
	public static class MessageControl
	{
		/// <summary>
		/// Displays a MessageBox with a warning icon
		/// </summary>
		/// <param name="message">Message to display</param>
		/// <returns>DialogResult</returns>
		public static DialogResult ShowWarning( string message )
		{
			// Only an OK button is offered, so callers get no choice back from the user. Both
			// dialogs share this caption.
			return MessageBox.Show( message , "LorvoNo Synchronizer", MessageBoxButtons.OK, MessageBoxIcon.Warning );
		}

		/// <summary>
		/// Displays a MessageBox with a 'error' icon
		/// </summary>
		/// <param name="message">Message to display</param>
		/// <returns>DialogResult</returns>
		public static DialogResult ShowError( string message )
		{
			return MessageBox.Show( message, "LorvoNo Synchronizer", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}
	}
}
