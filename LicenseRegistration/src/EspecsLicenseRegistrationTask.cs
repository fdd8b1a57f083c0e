using System.ComponentModel;
using Belmebex.Base;
using Belmebex.Licensing;
using LicenseRegistration.LicensingServiceReference;

namespace LicenseRegistration
{
    /// <summary>
    /// Performs the licence registration process. To be used with a <see cref="BackgroundWorker"/>.
    /// </summary>
    public class EspecsLicenseRegistrationTask : BackgroundTask
    {
        /// <summary>
        /// Initialize a new <see cref="EspecsLicenseRegistrationTask" />.
        /// </summary>
        /// <param name="worker">Background worker responsible for executing the task.</param>
        /// <param name="workArgs">Argument passed from the <see cref="BackgroundWorker"/> containing task parameters</param>
        public EspecsLicenseRegistrationTask(BackgroundWorker worker, DoWorkEventArgs workArgs)
            : base(worker, workArgs)
        {
        }

        /// <summary>
        /// Executes the task: asks the licensing service about the serial, then stores the company,
        /// e-mail, expiry and seats on the spec server.
        /// </summary>
        public override void Start()
        {
            TotalWorkItems = 2;

            ReportNextWorkItem("Sending license request...");

            var client = new EspecsLicensingServiceClient();
            try
            {
                var licenseRequest = ((EspecsLicenseRegistrationTaskArgument)DoWorkEventArgs.Argument).EspecsLicenseRequest;

                // An unknown or inactive serial comes back as a RegistrationFault and nothing is stored.
                var licenseData = client.RegisterEspecsLicense(licenseRequest);
                client.Close();

                ReportNextWorkItem("Processing license...");

                EspecsLicense.SetEspecsRegistrationData(licenseRequest.CompanyName, licenseRequest.EmailAddress,
                                                        licenseData.ExpirationDate, licenseData.NumberOfSeats);

                DoWorkEventArgs.Result = new EspecsLicenseRegistrationTaskResult(licenseData);

                ReportWorkComplete("License registration complete.");
            }
            finally
            {
                // Abort, not Close, after a failure: a faulted channel throws on Close.
                if (client.State != System.ServiceModel.CommunicationState.Closed)
                {
                    client.Abort();
                }
            }
        }
    }
}
