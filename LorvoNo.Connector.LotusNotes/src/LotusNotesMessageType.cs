namespace LorvoNo.Connector.Lotus.Notes
{
	/// <summary>
	/// An enumeration of known Lotus Notes message types.
	/// </summary>
	public enum LotusNotesMessageType
	{
		/// <summary>
		/// Appointment message.
		/// </summary>
		Appointment = 0,

		/// <summary>
		/// Task message.
		/// </summary>
		Task
	}
}
