/*
 * Exception for a section missing from a base document; the two-argument form puts the section id
 * first in its message, then the document name.
 */
using System;

namespace Belmebex.ErrorHandling
{
    public class BaseDocumentSectionNotFoundException : Exception
    {
        public BaseDocumentSectionNotFoundException(String message)
            : base(message)
        {
        }

        public BaseDocumentSectionNotFoundException(String baseDocumentName, Int64 sectionID)
            : base(String.Format("Could not find section {0} in {1}.", sectionID, baseDocumentName))
        {
        }
    }
}
