/*
 * Reads and writes licensing and registration data through short-lived connections. Most calls go
 * to the especs_system Versions, LicenseBin and DocTypes tables, and a few read version properties
 * from individual library databases. Seat control works through LicenseBin: Login counts its rows
 * against Versions.numberAllowed before inserting one row per user, and LogoutUser deletes that
 * user's rows. The registration setters update Versions and write each group's library flags into
 * a column chosen by MasterSpecLicenseGroupsToColumnNammes. They then push licensed libraries to
 * the accessible base documents listed in MasterSpecLicenseGroupsToBaseDocumentIds. Expirations
 * are stored as text, either month-day-year or the Perpetual marker, and GetExpirationDate turns
 * them back into DateTime values.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Belmebex.AccessControl;
using Belmebex.Connectivity.Databases.Dalc;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Utilities;
using System.Collections.Generic;
using Belmebex.Connectivity;
using Belmebex.Licensing;

namespace Belmebex.Licensing.Dalc
{
    public static class LicensingDalc
    {
        /// <summary>
        /// Text stored in an expiration column in place of a date when no expiration is given;
        /// GetExpirationDate recognises it by exact, case-sensitive comparison.
        /// </summary>
        private const string PerpetualLicenseIndicator = "Perpetual";

        /// <summary>
        /// Returns the Version property from the BUILDINGPRODUCTMANUFACTURERSSPECIFICATIONS
        /// database, or an empty string when no such row exists; only the first row read is used.
        /// </summary>
        public static string BPMVersionString()
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection("BUILDINGPRODUCTMANUFACTURERSSPECIFICATIONS"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Value FROM dbo.Properties WHERE Name = 'Version'";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["Value"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the especsexpires text from the first Versions row and converts it with
        /// GetExpirationDate; with no row the current time is returned, so the license reads as
        /// expiring now.
        /// </summary>
        public static DateTime EspecsExpirationDate()
        {
            DateTime retVal = DateTime.Now;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT especsexpires FROM dbo.Versions";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = GetExpirationDate(Convert.ToString(rdr["especsexpires"]));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns especs_version from the first Versions row, or an empty string when the table
        /// has no row; EspecsLicense.AppVersion caches the result.
        /// </summary>
        public static string EspecsVersionString()
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT especs_version FROM dbo.Versions";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["especs_version"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Seat limit from numberAllowed. It is 0 when Versions has no row, which makes Login
        /// refuse every user not already logged in.
        /// </summary>
        public static int GetAvailableLicenses()
        {
            var retVal = 0;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT numberAllowed FROM dbo.Versions";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToInt32(rdr["numberAllowed"]);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Number of rows in LicenseBin, one per logged-in user as written by Login; Login compares
        /// it with GetAvailableLicenses to decide whether a new user fits.
        /// </summary>
        public static int GetCurrentLoggedinCount()
        {
            var retVal = 0;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT COUNT(*) AS Count FROM dbo.LicenseBin";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToInt32(rdr["Count"]);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same conversion as EspecsExpirationDate, but for the expires column, which the master
        /// specification registration writes.
        /// </summary>
        public static DateTime MasterSpecExpirationDate()
        {
            DateTime retVal = DateTime.Now;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT expires FROM dbo.Versions";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = GetExpirationDate(Convert.ToString(rdr["expires"]));
                    }
                }
            }
            return retVal;
        }


        /// <summary>
        /// Returns the Version property of the database opened under the especs_MSFL04 connection
        /// name, or an empty string when the row is missing.
        /// </summary>
        public static string MasterSpecVersionString()
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection("especs_MSFL04"))  //must select some db to open - we don't care which one, since we're going to read a column from special tables
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Value FROM dbo.Properties WHERE Name = 'Version'";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["Value"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the Version property from the database opened under the given name;
        /// DocumentMasterLicense calls it only after IsMasterAvailable finds that name in DocTypes.
        /// </summary>
        public static string MasterVersionString(string name)
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection(name))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Value FROM dbo.Properties WHERE Name = 'Version'";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["Value"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns SerialNumber from the first Versions row, or an empty string; EspecsLicense
        /// derives SiteCode from this value.
        /// </summary>
        public static string SerialNumber()
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT SerialNumber FROM dbo.Versions";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["SerialNumber"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes all registration data at once. The UPDATE has no WHERE clause, so every Versions
        /// row receives the values. A null expiration is stored as the Perpetual marker, and a date
        /// as M-d-yyyy text without zero padding, which GetExpirationDate later parses back. The
        /// group flags are written on the same connection before it is disposed, and only
        /// afterwards are licensed sections pushed to the library databases.
        /// </summary>
        public static void SetRegistrationData(string masterSpecSerial, DateTime? masterSpecExpiration, string companyName, string email, MasterSpecLicenseFlagDictionary licensedLibraryFlags, DateTime? especsExpiration, int especsSeats)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = "UPDATE dbo.Versions set SerialNumber = @masterSpecSerial, expires = @masterSpecExpiration, CompanyName = @companyName, emailContact = @email, especsexpires = @especsExpiration, numberAllowed = @especsSeats";
                Connection.AddParameter(cmd, "@masterSpecSerial", masterSpecSerial);
                if (masterSpecExpiration.HasValue)
                {
                    Connection.AddParameter(cmd, "@masterSpecExpiration", masterSpecExpiration.Value.ToString("M-d-yyyy"));
                }
                else
                {
                    Connection.AddParameter(cmd, "@masterSpecExpiration", PerpetualLicenseIndicator);
                }

                Connection.AddParameter(cmd, "@companyName", companyName);
                Connection.AddParameter(cmd, "@email", email);

                if (especsExpiration.HasValue)
                {
                    Connection.AddParameter(cmd, "@especsExpiration", especsExpiration.Value.ToString("M-d-yyyy"));
                }
                else
                {
                    Connection.AddParameter(cmd, "@especsExpiration", PerpetualLicenseIndicator);
                }
                Connection.AddParameter(cmd, "@especsSeats", especsSeats);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();

                // Flag columns are written on the still-open especs_system connection rather than
                // through a new one.
                SetMasterSpecLicenseFlags(conn, licensedLibraryFlags);
            }

            // Runs after the especs_system connection is disposed, and updates each mapped base
            // document's own database from the flag values.
            EnableLicensedSections(licensedLibraryFlags);
        }

        public static string VAVersionString()
        {
            string retVal = "";

            using (IDbConnection conn = ActiveServer.GetConnection("VAMASTERSPECIFICATIONS"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Value FROM dbo.Properties WHERE Name = 'Version'";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = Convert.ToString(rdr["Value"]);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// ExecuteScalar takes the first column of the first row, so only one CompanyName is
        /// returned even if Versions holds several rows.
        /// </summary>
        public static string GetCompanyName()
        {
            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand nameCmd = conn.CreateCommand();
                nameCmd.CommandText = "SELECT CompanyName FROM dbo.Versions";
                return OurConvert.ToString(nameCmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Same single-value read as GetCompanyName, for the emailContact column.
        /// </summary>
        public static string GetCompanyEmail()
        {
            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand emailCmd = conn.CreateCommand();
                emailCmd.CommandText = "SELECT emailContact FROM dbo.Versions";

                return OurConvert.ToString(emailCmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Pushes licensed section IDs to the base documents in
        /// MasterSpecLicenseGroupsToBaseDocumentIds, after first grouping the library names into
        /// license groups by prefix. For each mapped group, every listed base document that exists
        /// and is accessible gets that group's section ID set written to its database. Documents
        /// that are missing or not accessible are skipped without error.
        /// </summary>
        internal static void EnableLicensedSections(LibrarySectionLookup licensedSectionsByLibrary)
        {
            LicenseGroupSectionLookup licensedSectionsByLicenseGroup = licensedSectionsByLibrary.GetSectionsByLicenseGroup();

            foreach (var mapping in MasterSpecLicenseGroupsToBaseDocumentIds)
            {
                MasterSpecLicenseGroup licenseGroup = mapping.Key;
                List<int> baseDocumentIdsForGroup = mapping.Value;

                HashSet<long> licensedSectionIds;
                // TryGetValue leaves licensedSectionIds null when no library name matched the
                // group's prefix, and that null is passed on for every document of the group.
                licensedSectionsByLicenseGroup.TryGetValue(licenseGroup, out licensedSectionIds);

                foreach (int baseDocId in baseDocumentIdsForGroup)
                {
                    if (BaseDocuments.DoesBaseDocumentExist(baseDocId))
                    {
                        BaseDocument bDoc = BaseDocuments.GetBaseDocument(baseDocId);

                        if (bDoc.IsAccessible())
                        {
                            //attempt to set libs on master
                            LibraryDatabaseDalc.SetLicensedLibs(bDoc.GetDbName(), licensedSectionIds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one entry per license group by reading each group's flag column; each of the
        /// three reads opens its own connection.
        /// </summary>
        internal static MasterSpecLicenseFlagDictionary GetMasterSpecLicenseFlags()
        {
            MasterSpecLicenseFlagDictionary retVal = new MasterSpecLicenseFlagDictionary
                                                {
                                                    {MasterSpecLicenseGroup.FullLength, GetMasterSpecLicenseFlagsForGroup(MasterSpecLicenseGroup.FullLength)},
                                                    {MasterSpecLicenseGroup.ShortForm, GetMasterSpecLicenseFlagsForGroup(MasterSpecLicenseGroup.ShortForm)},
                                                    {MasterSpecLicenseGroup.Outline, GetMasterSpecLicenseFlagsForGroup(MasterSpecLicenseGroup.Outline)}
                                                };

            return retVal;
        }

        /// <summary>
        /// True when DocTypes has a row with DocType 500; DocumentMasterLicense uses it to guard
        /// BPMVersionString.
        /// </summary>
        internal static bool IsBPMAvailable()
        {
            bool retVal = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM dbo.DocTypes WHERE DocType = 500";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// True when DocTypes lists the given database name; the name is passed as a parameter
        /// rather than joined into the SQL text.
        /// </summary>
        internal static bool IsMasterAvailable(string name)
        {
            bool retVal = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM dbo.DocTypes WHERE DB_NAME = @name";
                Connection.AddParameter(cmd, "@name", name);
                Connection.FormatParameters(cmd);

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unlike the reader-based checks, this uses ExecuteScalar, which returns null when the
        /// query yields no row.
        /// </summary>
        internal static bool IsMasterSpecAvailable()
        {
            bool retVal = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM dbo.DocTypes WHERE DocType = 7";
                object result = cmd.ExecuteScalar();
                if (result != null)

                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks in LicenseBin for a row whose Login equals the user's Name; Login relies on this
        /// so it does not insert a second row for the same user.
        /// </summary>
        internal static bool IsUserLoggedin(IBaseUser user)
        {
            bool retVal = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Login FROM dbo.LicenseBin WHERE Login = @userName";
                Connection.AddParameter(cmd, "@userName", user.Name);
                Connection.FormatParameters(cmd);

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        retVal = true;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Same existence check as IsMasterAvailable, with the name fixed to
        /// VAMASTERSPECIFICATIONS.
        /// </summary>
        internal static bool IsVAMasterAvailable()
        {
            bool retVal = false;

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand availableCmd = conn.CreateCommand();
                availableCmd.CommandText = "SELECT 1 FROM dbo.DocTypes WHERE DB_NAME = 'VAMASTERSPECIFICATIONS'";
                retVal = (availableCmd.ExecuteScalar() != null);
            }

            return retVal;
        }

        /// <summary>
        /// Claims a seat for the user. A user who already has a row gets None at once and takes no
        /// further seat. Otherwise the login is refused once the LicenseBin row count reaches
        /// numberAllowed. For example, with numberAllowed 5, five rows block a sixth user, while
        /// four rows let the insert go ahead. The count and the limit are each read on their own
        /// connection before the insert.
        /// </summary>
        internal static LoginError Login(IBaseUser user)
        {
            var retVal = LoginError.None;

            if (IsUserLoggedin(user))
            {
                return retVal;
            }

            if (GetCurrentLoggedinCount() >= GetAvailableLicenses())
            {
                return LoginError.MaxLicensesExeeded;
            }

            // The current tick count is shifted right by 10 bits, that is divided by 1024, then
            // narrowed to int and stored as the row's time value.
            int ticks = (int)(DateTime.Now.Ticks >> 10);

            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO dbo.LicenseBin VALUES(@name, @time)";
                Connection.AddParameter(cmd, "@name", user.Name);
                Connection.AddParameter(cmd, "@time", ticks);
                // Only this command passes the active server's connection type to
                // FormatParameters; the other commands in this class use the one-argument form.
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }

            return retVal;
        }

        /// <summary>
        /// Removes every LicenseBin row for the user's name, freeing the seat; a user without a row
        /// leaves the table unchanged.
        /// </summary>
        internal static void LogoutUser(IBaseUser user)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM dbo.LicenseBin WHERE Login = @userName";
                Connection.AddParameter(cmd, "@userName", user.Name);
                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates only the especs registration columns on every Versions row, leaving the serial
        /// number, master spec expiration and library flags as they are; a null expiration becomes
        /// the Perpetual marker.
        /// </summary>
        internal static void SetEspecsRegistrationData(string companyName, string email, DateTime? expiration, int seats)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.Versions SET CompanyName = @companyName, emailContact = @email, especsexpires = @expiration, numberAllowed = @seats";
                Connection.AddParameter(cmd, "@companyName", companyName);
                Connection.AddParameter(cmd, "@email", email);
                if (expiration.HasValue)
                {
                    Connection.AddParameter(cmd, "@expiration", expiration.Value.ToString("M-d-yyyy"));
                }
                else
                {
                    Connection.AddParameter(cmd, "@expiration", PerpetualLicenseIndicator);
                }
                Connection.AddParameter(cmd, "@seats", seats);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes one flag column per dictionary entry through a single command object; groups
        /// absent from flags are not touched, so their columns keep their values.
        /// </summary>
        internal static void SetMasterSpecLicenseFlags(IDbConnection conn, MasterSpecLicenseFlagDictionary flags)
        {
            IDbCommand cmd = conn.CreateCommand();

            foreach (var mapping in flags)
            {
                SetMasterSpecLicenseFlagsForGroup(cmd, mapping.Key, mapping.Value);
            }
        }

        /// <summary>
        /// Overload for callers without an open connection; it opens ESPECS_SYSTEM only for the
        /// flag writes.
        /// </summary>
        internal static void SetMasterSpecLicenseFlags(MasterSpecLicenseFlagDictionary flags)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                SetMasterSpecLicenseFlags(conn, flags);
            }
        }

        /// <summary>
        /// Updates the serial number and master spec expiration on every Versions row and writes
        /// the library flags on the same connection. Only when enableLicensedSections is true, and
        /// after that connection is closed, does it push licensed sections to the library
        /// databases.
        /// </summary>
        internal static void SetMasterSpecRegistrationData(string serialNumber, DateTime? expiration, MasterSpecLicenseFlagDictionary licensedLibraryFlags, bool enableLicensedSections)
        {
            using (IDbConnection conn = ActiveServer.GetConnection("especs_system"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.Versions set SerialNumber = @masterSpecSerial, expires = @masterSpecExpiration";
                Connection.AddParameter(cmd, "@masterSpecSerial", serialNumber);
                if (expiration.HasValue)
                {
                    Connection.AddParameter(cmd, "@masterSpecExpiration", expiration.Value.ToString("M-d-yyyy"));
                }
                else
                {
                    Connection.AddParameter(cmd, "@masterSpecExpiration", PerpetualLicenseIndicator);
                }

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();

                SetMasterSpecLicenseFlags(conn, licensedLibraryFlags);
            }

            if (enableLicensedSections)
            {
                EnableLicensedSections(licensedLibraryFlags);
            }
        }

        /// <summary>
        /// Fixed base document IDs to update for each license group, two per group; the
        /// EnableLicensedSections overloads look documents up by these IDs and skip any that do not
        /// exist.
        /// </summary>
        private static readonly Dictionary<MasterSpecLicenseGroup, List<int>> MasterSpecLicenseGroupsToBaseDocumentIds = new Dictionary<MasterSpecLicenseGroup, List<int>>
        {
            {MasterSpecLicenseGroup.FullLength, new List<int>{7, 4}},
            {MasterSpecLicenseGroup.ShortForm, new List<int>{8, 3}},
            {MasterSpecLicenseGroup.Outline, new List<int>{6, 1}}
        };

        /// <summary>
        /// The dbo.Versions column holding each group's library flags. The names are inserted into
        /// the SQL text with string.Format because column names cannot be passed as parameters.
        /// </summary>
        private static readonly Dictionary<MasterSpecLicenseGroup, string> MasterSpecLicenseGroupsToColumnNammes = new Dictionary<MasterSpecLicenseGroup, string>
        {
            {MasterSpecLicenseGroup.FullLength, "FLL"},
            {MasterSpecLicenseGroup.ShortForm, "SFL"},
            {MasterSpecLicenseGroup.Outline, "OLL"}
        };

        /// <summary>
        /// Writes each group's flag value, cast to int, to the databases of that group's accessible
        /// base documents. Groups come from the dictionary's keys, and a key absent from
        /// MasterSpecLicenseGroupsToBaseDocumentIds makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static void EnableLicensedSections(MasterSpecLicenseFlagDictionary licensedLibraryFlags)
        {
            foreach (MasterSpecLicenseGroup licenseGroup in licensedLibraryFlags.Keys)
            {
                foreach (int baseDocId in MasterSpecLicenseGroupsToBaseDocumentIds[licenseGroup])
                {
                    if (BaseDocuments.DoesBaseDocumentExist(baseDocId))
                    {
                        BaseDocument bDoc = BaseDocuments.GetBaseDocument(baseDocId);

                        if (bDoc.IsAccessible())
                        {
                            //attempt to set libs on master
                            LibraryDatabaseDalc.SetLicensedLibs(bDoc.GetDbName(), (int)licensedLibraryFlags[licenseGroup]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns stored expiration text into a date. Null or blank text gives the current time, and
        /// so does text that fails to parse. The Perpetual marker gives today plus 100 years.
        /// Anything else is parsed by DateTime.TryParse under the current culture's rules.
        /// </summary>
        private static DateTime GetExpirationDate(string expiration)
        {
            if (string.IsNullOrWhiteSpace(expiration))
            {
                return DateTime.Now;
            }

            if (expiration == PerpetualLicenseIndicator)
            {
                return DateTime.Today.AddYears(100);  //show expiration is far, far in the future if license is perpetual
            }

            DateTime exDate;

            if (DateTime.TryParse(expiration, out exDate))
            {
                return exDate;
            }
            else
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Reads one group's flag column from the first Versions row, converts it with
        /// OurConvert.ToUInt, and casts the result to the flags enum.
        /// </summary>
        private static MasterSpecContentLibraryFlags GetMasterSpecLicenseFlagsForGroup(MasterSpecLicenseGroup licenseGroup)
        {
            string columnName = MasterSpecLicenseGroupsToColumnNammes[licenseGroup];

            using (IDbConnection conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = string.Format("SELECT {0} FROM dbo.Versions", columnName);

                return (MasterSpecContentLibraryFlags)OurConvert.ToUInt(cmd.ExecuteScalar());
            }
        }

        private static void SetMasterSpecLicenseFlagsForGroup(IDbCommand cmd, MasterSpecLicenseGroup licenseGroup, MasterSpecContentLibraryFlags flags)
        {
            cmd.Parameters.Clear();
            string columnName = MasterSpecLicenseGroupsToColumnNammes[licenseGroup];
            cmd.CommandText = string.Format("UPDATE dbo.Versions SET {0} = @licenseFlags", columnName);
            Connection.AddParameter(cmd, "@licenseFlags", flags);
            Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();
        }
    }
}
