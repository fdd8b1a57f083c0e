using System.Runtime.Serialization;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// E-SPECS is an electronic spec writing product.
    /// </summary>
    [DataContract]
    public class EspecsLicenseInfo : LicenseInfo
    {
        /// <summary>
        /// How many users can use the E-SPECS instance with this license.
        /// </summary>
        [DataMember]
        public int NumberOfSeats { get; set; }
    }
}
