using System;

namespace LorvoNo.Licensing.Data
{
    /// <summary>Exception to indicate a license needs to be validated by the partner or vendor</summary>
    [global::System.Serializable]
    public class LicenseRevalidationException : Exception
    {
        /// <summary>
        /// Callers can catch this type separately to tell a due revalidation apart from an invalid
        /// or expired license.
        /// </summary>
        public LicenseRevalidationException(String message) : base(message) { }
    }
}
