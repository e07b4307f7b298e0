namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>
    /// The userpreference levels (deflevel) the Administrator reads and deletes by: a user's own
    /// preferences are stored at level 5 (UserPreferenceProvider.UserLevel).
    /// </summary>
    public static class UserpreferenceOwner
    {
        public const int Individual = 5;
    }
}
