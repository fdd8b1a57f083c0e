/*
 * The three SetKeynotes overloads accept many section ids, a single id, or none.
 */
using System.Collections.Generic;
namespace Belmebex.Integration.Keynotes {
    public interface IKeynoteTextFile {
        void SetKeynotes( KeynoteSet keynotes, IEnumerable<long> sectionIds );
        void SetKeynotes( KeynoteSet keynotes, long sectionId );
        void SetKeynotes( KeynoteSet keynotes );
    }
}
