/*
 * Nested enum listing the platform client's connection kinds, with fixed integer values.
 */
using LorvoNo.Licensing.Data;
using SuperOffice;

namespace LorvoNo.Licensing.Client.SuperOffice
{
	/// <summary>
	/// SuperOffice platform client
	/// </summary>
	public partial class PlatformClient : IPlatformClient
	{
		#region Enums

		public enum EConnectionType
		{
			/// <summary>
			/// Zero, so a field of this type that is never set reads as UNDEFINED.
			/// </summary>
			UNDEFINED = 0,
			SO_APPLICATION = 1,
			SO_NETSERVER = 2,
			SO_SODBIF = 3,
			MANUAL_OVERRIDE = 4
		}

		#endregion
	}
}
