/*
 * Exception for a base document library that cannot be found; one constructor takes any message,
 * the other builds one from the missing library id.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class BaseDocumentNotFoundException : Exception
    {
        public BaseDocumentNotFoundException(String message) : base(message) { }

        public BaseDocumentNotFoundException(Int32 baseDocId)
            : base(
                String.Format(
                    "Could not find Base Document Library having id={0}. Make sure the library's database is attached.",
                    baseDocId))
        {
        }
    }
}
