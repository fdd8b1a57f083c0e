/*
 * Exception for a missing style sheet, identified by either id or name; neither constructor passes
 * a message to the base, and the identifier not supplied is set to -1 or an empty string.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class StyleSheetNotFoundException : Exception
    {
        public Int32 StyleSheetId { get; protected set; }
        public String StyleSheetName { get; protected set; }

        public StyleSheetNotFoundException(Int32 styleSheetId)
        {
            StyleSheetId = styleSheetId;
            StyleSheetName = String.Empty;
        }

        public StyleSheetNotFoundException(String styleSheetName)
        {
            StyleSheetName = styleSheetName;
            StyleSheetId = -1;
        }
    }
}
