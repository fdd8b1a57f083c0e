/*
 * Defines login outcomes and the license contract (user, version, expiry, serial and site code).
 * Login returns a LoginError, whose first and zero member is None.
 */
namespace Belmebex.Licensing
{
    using System;
    using AccessControl;

    public enum LoginError
    {
        None,
        MaxLicensesExeeded,
        LicenseExpired,
        BadSiteCode
    }

        //! Interface to access information about license.
    public interface IBaseLicense
    {
        IBaseUser UserLogin { get; set; }
        string AppVersion { get; set; }
        int LoginIndex { get; set; }
        DateTime ExpirationDate { get; set; }
        string SerialNumber{ get; set; }
        string SiteCode { get; set; }
        bool IsLoggedin { get; set; }

        void   Logout();
        LoginError Login();
    }
}
