/*
 * Setup part states, numbered 0 to 4. Each value also serves as an image index.
 */
namespace LorvoNo.SONO.Setup
{
	public enum ESetupPartStatus : short
	{
		SUnknown,
		SOK,
		SInformation,
		SWarning,
		SError
	}
}
