using System.ComponentModel;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
	/// <summary>
	/// Used to store and display the direction of synchronization.
	/// DO NOT REORDER ITEMS, TO INSURE OPTION MATCHES PROPERTY VALUE
	/// </summary>
	public enum SynchronizationDirection
	{
		/// <summary>
		/// Members take the values 0 and 1 by position, so reordering changes what stored numbers
		/// mean.
		/// </summary>
		[Description( "Synchronize from Superoffice to external system" )]
		SixToExternal,
		[Description( "Synchronize in both directions" )]
		BothWays,

		// The same two values under the names the Administrator and the agents use: from SuperOffice only (nothing comes
		// in from the external system), or both ways (the external system is tracked and its changes come in).
		SuperOfficeCRMToExternal = SixToExternal,
		Inactive = SixToExternal,
		Both = BothWays,
		Bidirectional = BothWays,
		Incoming = BothWays
	}
}
