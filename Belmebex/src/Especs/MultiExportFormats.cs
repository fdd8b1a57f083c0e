using System;
//! settings
namespace Belmebex.Especs {
    // Selection of export file formats. 
    // The selected formats will be used by team and bulk export. 
    [Flags]
    public enum MultiExportFormats {
        None = 0,
        Rtf  = 1,
        Pdf  = 2,
        RtfAndPdf = 3,
        Docx = 4,
    }
}
