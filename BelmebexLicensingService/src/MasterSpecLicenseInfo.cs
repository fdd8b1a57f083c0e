using System.Runtime.Serialization;

namespace Belmebex.LicensingService
{
    /// <summary>
    /// MasterSpec Web is a document management product.
    /// </summary>
    [DataContract]
    public class MasterSpecLicenseInfo : LicenseInfo
    {
        /// <summary>
        /// Bitflags for the specific libraries that the user can open, previous to the
        /// new structure where there could be specially licenced sections of the library.
        /// </summary>
        [DataMember]
        public int LibraryBits { get; set; }

        /// <summary>
        /// Virtual so that derived types can clear their extra licence data as well. ExpirationDate
        /// is left unchanged.
        /// </summary>
        public virtual void ClearLicenseBits()
        {
            LibraryBits = 0;
        }
    }
}
