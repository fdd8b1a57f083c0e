using System.Collections.Generic;
using System.ComponentModel;
using Belmebex.Base;
using Belmebex.Connectivity;
using Servers = Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Licensing;
using Belmebex.LicensingService;
using LicenseRegistration.LicensingServiceReference;

namespace LicenseRegistration
{
    /// <summary>
    /// Performs the MasterSpec document registration process. To be used with a <see cref="BackgroundWorker"/>.
    /// </summary>
    public class MasterSpecLicenseRegistrationTask : BackgroundTask
    {
        /// <summary>
        /// Initialize a new <see cref="MasterSpecLicenseRegistrationTask" />.
        /// </summary>
        /// <param name="worker">Background worker responsible for executing the task.</param>
        /// <param name="workArgs">Argument passed from the <see cref="BackgroundWorker"/> containing task parameters</param>
        public MasterSpecLicenseRegistrationTask(BackgroundWorker worker, DoWorkEventArgs workArgs)
            : base(worker, workArgs)
        {
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        public override void Start()
        {
            // Three matches the three ReportNextWorkItem calls below; adding or removing a stage
            // must change this count or progress will not reach its end.
            TotalWorkItems = 3;

            ReportNextWorkItem("Checking MasterSpec databases...");

            // Perform a license request
            var client = new EspecsLicensingServiceClient();
            try
            {
                // Checked before any service call so a server without the databases fails fast and
                // no license is used up against nothing.
                if (!DocumentMasterLicense.IsMasterSpecAvalable())
                {
                    throw new System.InvalidOperationException("Unable to license MasterSpec. The MasterSpec document databases were not found on your e-SPECS server.");
                }

                // MasterSpecLicenseWithSections was introduced in e-Specs 10, so use it instead of the original, when possible
                // If connected to a database and it is less than version 10, use the old license, otherwise use the
                // version with sections
                bool useLicenseWithSections = (Servers.ActiveServer.GetEspecsServerVersionAsDouble() >= 10.0);

                ReportNextWorkItem("Sending license request...");

                // Pass register license request to service and get back license information
                var licenseRequest = ((MasterSpecLicenseRegistrationTaskArgument)DoWorkEventArgs.Argument).MasterSpecLicenseRequest;

                // The with-sections call is chosen only for servers at version 10.0 or above; a
                // version of 9.9 takes the older call, whose result has no Sections.
                var licenseData = useLicenseWithSections ? client.RegisterMasterSpecLicenseWithSections(licenseRequest) : client.RegisterMasterSpecLicense(licenseRequest);
                // Closed here on success so the finally block sees Closed and skips Abort; any
                // exception before this leaves the channel open and it is aborted instead.
                client.Close();

                // Clearing the bits makes every IsLibraryIncluded check false, so the flags saved
                // below are all None for each edition while the expiry date is still stored.
                if (licenseData.IsExpired())
                {
                    // if the license is expired, don't register with the document - clear the includes flags so it doesn't just show as "Expired" after it's registered
                    licenseData.ClearLicenseBits();
                }

                ReportNextWorkItem("Processing license...");

                // translate the LicenseInfo into library licensing flags
                MasterSpecLicenseFlagDictionary libraryLicensing = GetMasterSpecLicensingFlags(licenseData);

                // LicenseBitsPreSection are not to be used with the latest e-SPECS
                DocumentMasterLicense.SetMasterSpecRegistrationData(licenseRequest.SerialNumber, licenseData.ExpirationDate, libraryLicensing, !useLicenseWithSections);

                // The cast below holds only because the with-sections call was made under this
                // same flag; if the two are changed apart, the cast throws InvalidCastException.
                if (useLicenseWithSections)
                {
                    var licInfoWithSections = (MasterSpecLicenseInfoWithSections)licenseData;
                    DocumentMasterLicense.EnableLicensedSections(licInfoWithSections.Sections);
                }

                // return the result
                DoWorkEventArgs.Result = new MasterSpecLicenseRegistrationTaskResult(licenseData);

                // Reached only when every step succeeded; any exception leaves Result unset and
                // goes out to the BackgroundWorker as its error.
                ReportWorkComplete("MasterSpec registration complete.");
            }
            finally
            {
                // Abort, not Close, is used after a failure because a faulted channel throws on
                // Close and would hide the first exception.
                if (client.State != System.ServiceModel.CommunicationState.Closed)
                {
                    client.Abort();
                }
            }
        }

        /// <summary>
        /// Each full-length license bit maps to the content libraries it unlocks; a BasicAndSupp
        /// bit grants both the Basic and Supplemental flag, so one license bit can set two flags.
        /// </summary>
        static readonly Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags> FullLengthLicenseBitsToLibraryFlags = new Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags>
        {
            { MasterSpecLicenseBits.FullLengthAscBasic, MasterSpecContentLibraryFlags.ASC },
            { MasterSpecLicenseBits.FullLengthAscBasicAndSupp, MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.ASC_S },
            { MasterSpecLicenseBits.FullLengthEleBasic, MasterSpecContentLibraryFlags.ELEC },
            { MasterSpecLicenseBits.FullLengthEleBasicAndSupp, MasterSpecContentLibraryFlags.ELEC | MasterSpecContentLibraryFlags.ELEC_S },
            { MasterSpecLicenseBits.FullLengthLandscape, MasterSpecContentLibraryFlags.LAND | MasterSpecContentLibraryFlags.LAND_S },
            { MasterSpecLicenseBits.FullLengthMeBasic, MasterSpecContentLibraryFlags.ME },
            { MasterSpecLicenseBits.FullLengthMeBasicAndSupp, MasterSpecContentLibraryFlags.ME | MasterSpecContentLibraryFlags.ME_S },
            { MasterSpecLicenseBits.FullLengthMechBasic, MasterSpecContentLibraryFlags.MECH },
            { MasterSpecLicenseBits.FullLengthMechBasicAndSupp, MasterSpecContentLibraryFlags.MECH | MasterSpecContentLibraryFlags.MECH_S },
            { MasterSpecLicenseBits.FullLengthSclBasic, MasterSpecContentLibraryFlags.SCL },
            { MasterSpecLicenseBits.FullLengthSclBasicAndSupp, MasterSpecContentLibraryFlags.SCL | MasterSpecContentLibraryFlags.SCL_S },
            { MasterSpecLicenseBits.FullLengthStructrual, MasterSpecContentLibraryFlags.STR },
            { MasterSpecLicenseBits.FullSiteCivil, MasterSpecContentLibraryFlags.CIVIL }
        };

        /// <summary>
        /// Outline licenses cover only the ASC, ME and SCL libraries; any other outline bit the
        /// service returns is ignored because it has no entry here.
        /// </summary>
        static readonly Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags> OutlineLicenseBitsToLibraryFlags = new Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags>
        {
            { MasterSpecLicenseBits.OutlineAscBasic, MasterSpecContentLibraryFlags.ASC },
            { MasterSpecLicenseBits.OutlineAscBasicAndSupp, MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.ASC_S },
            { MasterSpecLicenseBits.OutlineMeBasic, MasterSpecContentLibraryFlags.ME },
            { MasterSpecLicenseBits.OutlineMeBasicAndSupp, MasterSpecContentLibraryFlags.ME | MasterSpecContentLibraryFlags.ME_S },
            { MasterSpecLicenseBits.OutlineSclBasic, MasterSpecContentLibraryFlags.SCL },
            { MasterSpecLicenseBits.OutlineSclBasicAndSupp, MasterSpecContentLibraryFlags.SCL | MasterSpecContentLibraryFlags.SCL_S }
        };

        /// <summary>
        /// Short-form bits map the same way as full-length, but there is no site/civil entry, so no
        /// short-form site/civil flag is ever granted.
        /// </summary>
        static readonly Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags> ShortFormLicenseBitsToLibraryFlags = new Dictionary<MasterSpecLicenseBits, MasterSpecContentLibraryFlags>
        {
            { MasterSpecLicenseBits.ShortFormAscBasic, MasterSpecContentLibraryFlags.ASC },
            { MasterSpecLicenseBits.ShortFormAscBasicAndSupp, MasterSpecContentLibraryFlags.ASC | MasterSpecContentLibraryFlags.ASC_S },
            { MasterSpecLicenseBits.ShortFormEleBasic, MasterSpecContentLibraryFlags.ELEC },
            { MasterSpecLicenseBits.ShortFormEleBasicAndSupp, MasterSpecContentLibraryFlags.ELEC | MasterSpecContentLibraryFlags.ELEC_S },
            { MasterSpecLicenseBits.ShortFormLandscape, MasterSpecContentLibraryFlags.LAND | MasterSpecContentLibraryFlags.LAND_S },
            { MasterSpecLicenseBits.ShortFormMeBasic, MasterSpecContentLibraryFlags.ME },
            { MasterSpecLicenseBits.ShortFormMeBasicAndSupp, MasterSpecContentLibraryFlags.ME | MasterSpecContentLibraryFlags.ME_S },
            { MasterSpecLicenseBits.ShortFormMechBasic, MasterSpecContentLibraryFlags.MECH },
            { MasterSpecLicenseBits.ShortFormMechBasicAndSupp, MasterSpecContentLibraryFlags.MECH | MasterSpecContentLibraryFlags.MECH_S },
            { MasterSpecLicenseBits.ShortFormSclBasic, MasterSpecContentLibraryFlags.SCL },
            { MasterSpecLicenseBits.ShortFormSclBasicAndSupp, MasterSpecContentLibraryFlags.SCL | MasterSpecContentLibraryFlags.SCL_S },
            { MasterSpecLicenseBits.ShortFormStructural, MasterSpecContentLibraryFlags.STR },
        };

        /// <summary>
        /// Builds one combined flag value for each edition group, always with all three groups
        /// present. For example, FullLengthAscBasic plus FullLengthMeBasicAndSupp gives FullLength
        /// = ASC | ME | ME_S.
        /// </summary>
        static MasterSpecLicenseFlagDictionary GetMasterSpecLicensingFlags(MasterSpecLicenseInfo licenseInfo)
        {
            var toReturn = new MasterSpecLicenseFlagDictionary();

            // initialize to None, or |= can't be used
            toReturn[MasterSpecLicenseGroup.FullLength] = MasterSpecContentLibraryFlags.None;

            // Flags are OR-ed together, so overlapping bits are harmless: Basic and BasicAndSupp
            // for the same library together give Basic | Supplemental.
            foreach (var licenseBit in FullLengthLicenseBitsToLibraryFlags.Keys)
            {
                if (licenseInfo.IsLibraryIncluded(licenseBit))
                {
                    toReturn[MasterSpecLicenseGroup.FullLength] |= FullLengthLicenseBitsToLibraryFlags[licenseBit];
                }
            }

            // initialize to None, or |= can't be used
            toReturn[MasterSpecLicenseGroup.ShortForm] = MasterSpecContentLibraryFlags.None;

            foreach (MasterSpecLicenseBits licenseBit in ShortFormLicenseBitsToLibraryFlags.Keys)
            {
                if (licenseInfo.IsLibraryIncluded(licenseBit))
                {
                    toReturn[MasterSpecLicenseGroup.ShortForm] |= ShortFormLicenseBitsToLibraryFlags[licenseBit];
                }
            }

            // initialize to None, or |= can't be used
            toReturn[MasterSpecLicenseGroup.Outline] = MasterSpecContentLibraryFlags.None;

            // copy outline bits
            foreach (MasterSpecLicenseBits licenseBit in OutlineLicenseBitsToLibraryFlags.Keys)
            {
                if (licenseInfo.IsLibraryIncluded(licenseBit))
                {
                    toReturn[MasterSpecLicenseGroup.Outline] |= OutlineLicenseBitsToLibraryFlags[licenseBit];
                }
            }

            return toReturn;
        }
    }
}
