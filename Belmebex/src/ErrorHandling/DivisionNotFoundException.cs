/*
 * Exception for a division missing from a base document; it keeps both ids as publicly readable
 * properties, and its message lists the base document id before the division id.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class DivisionNotFoundException : Exception
    {
        public Int32 DivisionID { get; private set; }
        public Int32 BaseDocumentID { get; private set; }

        public DivisionNotFoundException(Int32 divisionID, Int32 baseDocumentID)
            : base(String.Format("Division not found (Base Document Id: {0}, Division Id: {1})", baseDocumentID, divisionID))
        {
            DivisionID = divisionID;
            BaseDocumentID = baseDocumentID;
        }
    }
}
