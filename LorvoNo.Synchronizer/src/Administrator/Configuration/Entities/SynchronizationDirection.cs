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
		BothWays
	}
}
