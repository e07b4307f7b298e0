namespace SuperOffice.COM.SuperOfficeDB
{
    /// <summary>
    /// The interfaces that IDatabase hands out, with the members that the synchronizer calls.
    /// </summary>
    public interface SOAssociate
    {
        string Name { get; }

        bool HasFunctionRight(string right);
    }

    public interface SOTravelInterface
    {
        bool IsTravelling { get; }

        bool TransactionLogEnabled { get; }
    }

    public interface SOSettings
    {
        string SerialNumber { get; }

        int LicensedUsers { get; }

        int LicensedSites { get; }
    }

    public interface SOPreference
    {
    }
}
