/*
 * Carries the error message used as the detail of each FaultException the licensing data layer
 * throws, for unknown serials or database errors.
 */
using System.Runtime.Serialization;

namespace Belmebex.LicensingService
{
    [DataContract]
    public class RegistrationFault
    {
        public RegistrationFault()
        {
        }

        public RegistrationFault(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
