namespace Belmebex.Especs
{
    // "Enumeration of the Merge Field Types used by the Merge Manager and 
    // its constituent components"
    public enum MergFieldTypes
    {
        // Client based merge field
        MFT_CLIENTBASED    = 0,//!< 0
        // Project based merge field.
        MFT_PROJECTBASED   = 1,//!< 1 
        // Division based merge field.
        MFT_DIVISIONBASED  = 2, //!< 2
        // Section based merge field. 
        MFT_SECTIONBASED  = 3, //!< 3
        // Custom merge fields.
        MFT_CUSTOM         = 4//!< 4
    };

}
