using System;
using System.Runtime.Serialization;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// This base class stores the common fields between E-SPECS and Masterspec.
    /// </summary>
    [DataContract]
    public class LicenseInfo
    {
        /// <summary>
        /// The date when the license information expires, usually used to determine if an annual
        /// maintenance needs renewing.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDate { get; set; }
    }
}
