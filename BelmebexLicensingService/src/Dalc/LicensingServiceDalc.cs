/*
 * Looks up license data by serial number in a MySQL database and fills the data-contract objects
 * that the licensing service returns. Each public Register method opens its own connection through
 * GetMySqlConnection, runs parameterized queries on it, and disposes it when done. For the
 * sections variant, the expiration/bit query runs first and the library-section query runs second,
 * on the same connection. An unknown serial becomes a FaultException<RegistrationFault> naming
 * that serial, and any MySqlException is also wrapped in a RegistrationFault, so callers get the
 * declared fault instead of a raw database error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using Belmebex.Licensing;
using Belmebex.Utilities;
using Belmebex.LicensingService;
using MySql.Data.MySqlClient;

namespace Belmebex.LicensingService.Dalc
{
    /// <summary>
    /// Holds no fields, so calls share nothing beyond the configured connection string and can run
    /// independently.
    /// </summary>
    internal static class LicensingServiceDalc
    {
        /// <summary>
        /// Only rows with is_active = 1 can match, and when several rows share the serial only the
        /// first one read is used.
        /// </summary>
        internal static EspecsLicenseInfo RegisterEspecsLicense(LicenseRegistrationRequest request)
        {
            var returnVal = new EspecsLicenseInfo();
            try
            {
                using (var conn = GetMySqlConnection())
                {
                    using (var sqlCmd = conn.CreateCommand())
                    {
                        sqlCmd.CommandText = "SELECT "
                                             + "seat_count, yearly_license, end_date "
                                             + "FROM product_license "
                                             + "WHERE is_active = 1 AND serial = @serialNumber";
                        // The serial is bound as a parameter rather than spliced into the SQL
                        // text.
                        sqlCmd.Parameters.AddWithValue("@serialNumber", request.SerialNumber);
                        using (var reader = sqlCmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                returnVal.NumberOfSeats = Convert.ToInt32(reader["seat_count"]);
                                // When yearly_license is false, ExpirationDate keeps its default
                                // of null and end_date is never read.
                                if (Convert.ToBoolean(reader["yearly_license"]))
                                    returnVal.ExpirationDate = Convert.ToDateTime(reader["end_date"]);
                            }
                            else
                            {
                                // This is thrown inside the try but is not a MySqlException, so it
                                // passes the catch below unchanged and reaches the caller with the
                                // serial-specific message.
                                throw new FaultException<RegistrationFault>(
                                    new RegistrationFault(String.Format("The e-SPECS serial number \"{0}\" was not recognized.",
                                                                        request.SerialNumber)));
                            }
                        }
                    }
                }
            }
            catch (MySqlException ex)
            {
                // The database error text is appended to the fault message that the client
                // receives.
                throw new FaultException<RegistrationFault>(new RegistrationFault(
                                                                "There was an error on the licensing server end when trying to register e-SPECS. Details: " +
                                                                ex.Message));
            }

            

            return returnVal;
        }

        /// <summary>
        /// Fills only ExpirationDate and LibraryBits; section details come from
        /// RegisterMasterSpecLicenseWithSections.
        /// </summary>
        internal static MasterSpecLicenseInfo RegisterMasterSpecLicense(LicenseRegistrationRequest request)
        {
            var returnVal = new MasterSpecLicenseInfo();
            try
            {
                using (var conn = GetMySqlConnection())
                {
                    // The connection is disposed once the helper returns, whether it filled the
                    // object or threw for an unknown serial.
                    GetMasterSpecExpirationAndLegacyLicenseBits(request, returnVal, conn);
                }
            }
            catch (MySqlException ex)
            {
                throw new FaultException<RegistrationFault>(new RegistrationFault(
                                                                "There was an error on the licensing server end when trying to register MasterSpec. Details: " +
                                                                ex.Message));
            }

            return returnVal;
        }

        /// <summary>
        /// The first helper throws for an unrecognized serial before the section query runs, so the
        /// second helper only ever sees serials that exist.
        /// </summary>
        internal static MasterSpecLicenseInfoWithSections RegisterMasterSpecLicenseWithSections(LicenseRegistrationRequest request)
        {
            var returnVal = new MasterSpecLicenseInfoWithSections();
            try
            {
                using (var conn = GetMySqlConnection())
                {
                    GetMasterSpecExpirationAndLegacyLicenseBits(request, returnVal, conn);
                    // If no library bits are set, this returns early and Sections keeps the empty
                    // lookup created by the constructor.
                    GetMasterSpecLicensedLibrariesAndSections(request, returnVal, conn);
                }
            }
            catch (MySqlException ex)
            {
                throw new FaultException<RegistrationFault>(new RegistrationFault(
                                                                "There was an error on the licensing server end when trying to register MasterSpec. Details: " +
                                                                ex.Message));
            }

            return returnVal;
        }

        /// <summary>
        /// Writes into the passed object instead of returning one, so both MasterSpec registrations
        /// can share it; the with-sections type derives from MasterSpecLicenseInfo.
        /// </summary>
        private static void GetMasterSpecExpirationAndLegacyLicenseBits(LicenseRegistrationRequest request,
                                                                        MasterSpecLicenseInfo info, MySqlConnection conn)
        {
            // First call is to get the expiration date and license binary list.
            using (var sqlCmd = conn.CreateCommand())
            {
                sqlCmd.CommandText = "SELECT "
                                     + "masterspec_list, masterspec_end_date, masterspec_yearly "
                                     + "FROM customer_customer "
                                     + "WHERE serial_masterspec = @serialNumber";
                sqlCmd.Parameters.AddWithValue("@serialNumber", request.SerialNumber);
                using (var reader = sqlCmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        if (Convert.ToBoolean(reader["masterspec_yearly"]))
                            info.ExpirationDate = Convert.ToDateTime(reader["masterspec_end_date"]);
                        // Only need to use the first 31 bits.
                        var byteArray = (byte[])reader["masterspec_list"];
                        // Reads at most the first four bytes, lowest byte first: bytes {0x05,
                        // 0x01} give 5 + (1 << 8) = 261.
                        info.LibraryBits = LicensingServiceHelpers.ByteArrayToInt(byteArray, 4);
                    }
                    else
                    {
                        throw new
                            FaultException<RegistrationFault>(
                            new RegistrationFault(
                                String.Format("The MasterSpec serial number \"{0}\" was not recognized.",
                                              request.SerialNumber)));
                    }
                }
            }
        }

        private static void GetMasterSpecLicensedLibrariesAndSections(LicenseRegistrationRequest request,
                                                                      MasterSpecLicenseInfoWithSections info, MySqlConnection conn)
        {
            // Stays null if no customer row matches, which leads to the early return below.
            List<int> libraryBitList = null;

            // First load the bits
            using (var sqlCmd = conn.CreateCommand())
            {
                sqlCmd.CommandText = "SELECT "
                                     + "masterspec_list "
                                     + "FROM customer_customer "
                                     + "WHERE serial_masterspec = @serialNumber";
                sqlCmd.Parameters.AddWithValue("@serialNumber", request.SerialNumber);
                using (var reader = sqlCmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        var byteArray = (byte[])reader["masterspec_list"];
                        // Lists the positions of the set bits, with byte 0 holding bits 0 to 7:
                        // bytes {0x05, 0x02} give [0, 2, 9].
                        libraryBitList = LicensingServiceHelpers.ByteArrayToBitList(byteArray);
                    }
                }
            }

            // Now fetch out the section lists
            if (libraryBitList == null || libraryBitList.Count == 0)
                return;

            // The early return above guarantees the IN list built here is never empty.
            using (var sqlCmd = conn.CreateCommand())
            {
                // The joined list of bit positions is placed directly between "IN (" and ")" in
                // the query text.
                string bitListSeparatedByComas = StringUtilities.GetCommaSeparatedList(libraryBitList);

                // Pairs every library whose bit is in the list with every section whose id appears
                // in that library's comma-separated section_list. Both sides are wrapped in commas
                // so that id 1 matches ",1," in ",1,12," but is not found inside ",12,".
                sqlCmd.CommandText = "SELECT libs.name, libs.form_type, sections.section_number " +
                        "FROM product_mslibrary libs " +
                        "INNER JOIN product_mssection sections " +
                        // Sections are a little weird because they are put together into a comma separated string
                        // so we have to do a substring search
                        "ON libs.bit IN (" + bitListSeparatedByComas + ")" + 
                        "AND INSTR(" + 
                        "    CONCAT(',', libs.section_list, ',')," +
                        "    CONCAT(',', CONVERT(sections.id, CHAR), ',')" +
                        "    ) > 0";

                // Each row is one library/section pair, so a library appears once for every
                // section it grants.
                using (var reader = sqlCmd.ExecuteReader())
                {
                    // Replaces the lookup created by the constructor; it is assigned at the end
                    // even when no rows come back.
                    var libraryLookup = new LibrarySectionLookup();
                    while (reader.Read())
                    {
                        // Reassemble the library name so that we get the form type into it as well, since the end user
                        // might be able to see just the section numbers and names.
                        string librarySpecIdentifier = (string)reader["form_type"] + " " + (string)reader["name"];

                        // Update our subscription list.
                        string sectionName = (string)reader["section_number"];

                        // Because section numbers have an irregular number of characters, we have to parse off any trailing zeros just like the ones done
                        // in the section list given to MasterSpec to validate that the section is free.
                        if (sectionName.EndsWith("00") && sectionName.Length > 2)
                            sectionName = sectionName.Substring(0, sectionName.Length - 2);
                        
                        // We don't want comparison to match both "101" and "1010" so we're going to 
                        // take the integer in its place. Luckily we don't need the leading zero.
                        long sectionNumberAsLong = Convert.ToInt64(sectionName);

                        // The key is form_type and name joined by a space. The section number
                        // first loses a trailing "00" when it is longer than two characters, so
                        // "012300" becomes "0123", and then becomes 123 with the leading zero
                        // gone. A non-numeric value makes Convert.ToInt64 throw FormatException,
                        // which the MySqlException handlers do not catch.
                        libraryLookup.Add(librarySpecIdentifier, sectionNumberAsLong);
                    }

                    // With zero rows this still sets an empty lookup rather than leaving Sections
                    // unchanged.
                    info.Sections = libraryLookup;
                }
            }
        }

        /// <summary>
        /// Returns an already opened connection that the caller owns and must dispose. Every caller
        /// invokes this inside its try, so a MySqlException raised while opening becomes a
        /// RegistrationFault.
        /// </summary>
        private static MySqlConnection GetMySqlConnection()
        {
            var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["interweb"].ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
