/*
 * Holds sections keyed by section ID and then base document ID, so the same section ID can appear
 * once per base document. Add derives both keys from the section itself, and TryGetSectionsByID
 * returns every copy of one section ID as a dictionary keyed by base document ID.
 */
using System.Collections.Generic;
using Belmebex.Base.Collections;
using System.Collections;
namespace Belmebex.Especs
{
    public class MultiBaseDocSectionCollection : IEnumerable
    {
        #region Fields (1)

        private DoubleDictionary<long, int, Section> sections;

        #endregion Fields

        #region Constructors (1)

        public MultiBaseDocSectionCollection()
        {
            sections = new DoubleDictionary<long, int, Section>();
        }

        #endregion Constructors

        #region Methods (4)

        // Public Methods (4) 

        public Section this[long sectionID, int baseDocumentID]
        {
            // Looks up by both keys at once, section ID first and base document ID second.
            get { return sections[sectionID, baseDocumentID]; }
        }

        public void Add(Section section)
        {
            sections.Add(section.Id, section.GetBaseDocumentID(), section);
        }

        public bool ContainsSection(long sectionID, int baseDocumentID)
        {
            return sections.ContainsKeyPair(sectionID, baseDocumentID);
        }

        /// <summary>
        /// The out parameter shares the field's name, so the field is reached through this.
        /// </summary>
        public bool TryGetSectionsByID(long sectionID, out Dictionary<int, Section> sections)
        {
            return this.sections.TryGetInnerDictionary(sectionID, out sections);
        }

        #endregion Methods

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return sections.GetEnumerator();
        }

        #endregion
    }
}
