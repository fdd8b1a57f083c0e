using System.Runtime.Serialization;

namespace Belmebex.LicensingService
{
    [DataContract]
    public class LicenseRegistrationRequest
    {
        // Additional information to send to help identify the user, but not used for
        // any database lookups.
        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        /// <summary>
        /// The Mac address of the ethernet network card of the PC with E-SPECS
        /// license dongle.
        /// </summary>
        [DataMember]
        public string MacAddress { get; set; }

        /// <summary>
        /// Only this field is used in lookups. Each query compares it with a serial column, and the
        /// lookup fails with a fault when nothing matches.
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }
    }
}
