/*
 * Per-user seat license for the especs application, built on LicensingDalc. AppVersion and
 * SerialNumber are fetched from the database on first read and cached in their fields, and
 * SiteCode is derived from the serial number. IsLoggedin, Login and Logout act on LicenseBin for
 * whichever user UserLogin holds at the time of the call.
 */
using System;
using Belmebex.AccessControl;

namespace Belmebex.Licensing
{
    public class EspecsLicense : IBaseLicense
    {
        #region fields/data

        private IBaseUser _userLogin;

        /// <summary>
        /// An empty string means not loaded yet; if the database also returns an empty string, the
        /// getter queries again on every read.
        /// </summary>
        private string _appVersion = "";

        /// <summary>
        /// Nothing in this class loads this from the database; it holds the default DateTime value
        /// until it is set.
        /// </summary>
        private DateTime _expirationDate;

        /// <summary>
        /// -1 means no successful Login yet; the constructor assigns the same value again.
        /// </summary>
        private int _licenseIndex = -1;

        private bool _isLoggedin;
        private string _serialNumber = "";

        private string _siteCode = "";

        #endregion

        #region class methods/functions

        public EspecsLicense(IBaseUser user)
        {
            _userLogin = user;
            _licenseIndex = -1;
        }

        #endregion

        #region properties

        public IBaseUser UserLogin
        {
            get
            {
                return _userLogin;
            }
            set
            {
                if (_userLogin == value)
                {
                    return;
                }

                _userLogin = value;
            }
        }

        public string AppVersion
        {
            get
            {
                if (_appVersion == string.Empty)
                {
                    _appVersion = Dalc.LicensingDalc.EspecsVersionString();
                }
                return _appVersion;
            }
            set
            {
                if (_appVersion == value)
                {
                    return;
                }

                _appVersion = value;
            }
        }

        public int LoginIndex
        {
            get
            {
                return _licenseIndex;
            }
            set
            {
                if (_licenseIndex == value)
                {
                    return;
                }
                _licenseIndex = value;
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                return _expirationDate;
            }
            set
            {
                if (_expirationDate == value)
                {
                    return;
                }

                _expirationDate = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (_serialNumber == string.Empty)
                {
                    _serialNumber = Dalc.LicensingDalc.SerialNumber();
                }
                return _serialNumber;
            }
            set
            {
                if (_serialNumber == value)
                {
                    return;
                }

                _serialNumber = value;
            }
        }

        /// <summary>
        /// Takes the text before the first hyphen of SerialNumber, so a serial "ABC-123" gives
        /// "ABC". A serial with no hyphen leaves the site code empty, and the lookup then repeats
        /// on every read.
        /// </summary>
        public string SiteCode
        {
            get
            {
                if (_siteCode == string.Empty)
                {
                    int endOfCode = SerialNumber.IndexOf("-");
                    if (endOfCode > -1)
                    {
                        _siteCode = SerialNumber.Substring(0, endOfCode);
                    }
                }

                return _siteCode;
            }
            set
            {
                if (_siteCode == value)
                {
                    return;
                }
                _siteCode = value;
            }
        }

        /// <summary>
        /// The getter always queries LicenseBin and overwrites the field, so a value given through
        /// the setter lasts only until the next read.
        /// </summary>
        public bool IsLoggedin
        {
            get
            {
                _isLoggedin = Dalc.LicensingDalc.IsUserLoggedin(UserLogin);
                return _isLoggedin;
            }
            set
            {
                if (_isLoggedin == value)
                {
                    return;
                }

                _isLoggedin = value;
            }
        }

        # endregion properties

        #region methods

        public void Logout()
        {
            Dalc.LicensingDalc.LogoutUser(UserLogin);
        }

        /// <summary>
        /// On success, LoginIndex becomes the LicenseBin row count read after the insert, for
        /// example 3 when this user's row is the third. A user who was already logged in also gets
        /// the current count. When the login is refused, the index keeps its previous value.
        /// </summary>
        public LoginError Login()
        {
            LoginError le = Dalc.LicensingDalc.Login(UserLogin);


            if (le == LoginError.None)
            {
                LoginIndex = Dalc.LicensingDalc.GetCurrentLoggedinCount();
            }

            return le;
        }

        /// <summary>
        /// Static, so it writes the site-wide registration data and does not depend on this
        /// instance's user.
        /// </summary>
        public static void SetRegistrationData(string masterSpecSerial, DateTime? masterSpecExpiration, string companyName, string email, Especs.MasterSpecLicenseFlagDictionary licensedMasterSpecLibraries, DateTime? especsExpiration, int especsSeats)
        {
            Dalc.LicensingDalc.SetRegistrationData(masterSpecSerial, masterSpecExpiration, companyName, email, licensedMasterSpecLibraries, especsExpiration, especsSeats);
        }

        public static void SetEspecsRegistrationData(string companyName, string email, DateTime? expiration, int seats)
        {
            Dalc.LicensingDalc.SetEspecsRegistrationData(companyName, email, expiration, seats);
        }
        #endregion methods
    }
}
