/*
 * Stores sections in a SortedList keyed by their numeric Id, so enumeration, CopyTo and
 * first-match searches run in ascending Id order. Lookups by Id are direct, while lookups by title
 * or section number scan every section. It also builds the set of divisions, and a flat tree of
 * division folders plus sections, from each section's own division link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmebex.Base.Collections;


namespace Belmebex.Especs
{
    /// <summary>
    /// Represents a sorted collection of Section objects. Section ID is the Key and Section object is the Value.
    /// </summary>
    public class SectionCollection : IKeyedCollection<string, Section>, ICollection<Section>
    {
        private SortedList<long, Section> sections;

        public SectionCollection()
        {
            this.sections = new SortedList<long, Section>();
        }

        /// <summary>
        /// Gets the Section with the specified Section ID from the collection. If value is set and the section ID already exists it will be overwritten.
        /// </summary>
        public Section this[long sectionId]
        {
            get { return this.sections[sectionId]; }
            set { this.sections[sectionId] = value; }
        }

        /// <summary>
        /// Deduplicates by division Id, so a division shared by several sections appears once.
        /// GetDivision may trigger a section's lazy load.
        /// </summary>
        public DivisionCollection GetDivisions()
        {
            DivisionCollection divisions = new DivisionCollection();

            foreach (Section section in this)
            {
                BaseDocumentDivision division = section.GetDivision();
                if (!divisions.ContainsDivision(division.Id))
                {
                    divisions.Add(division);
                }
            }

            return divisions;
        }

        /// <summary>
        /// A division's folder is added the first time one of its sections is seen, ahead of that
        /// section, and later sections of the same division reuse it. Both duplicate checks use the
        /// string IDs from GetID.
        /// </summary>
        public Base.Collections.TreeDataCollection GetTreeData()
        {
            TreeDataCollection treeData = new TreeDataCollection();

            foreach (Section section in this)
            {
                BaseDocumentDivision division = section.GetDivision();
                if (!treeData.Contains(division.GetID()))
                {
                    Folder divisionFolder = this.CreateSectionFolder(division.Title, division.GetID(), division.GetParentID(), division.Id);
                    treeData.Add(divisionFolder);
                }
                if (!treeData.Contains(section.GetID()))
                {
                    treeData.Add(section);
                }
            }

            return treeData;
        }

        /// <summary>
        /// Overriding this supplies a different folder type. sortValue receives the division's
        /// numeric Id.
        /// </summary>
        protected virtual Folder CreateSectionFolder(string name, string ID, string parentID, int sortValue)
        {
            return new SectionFolder(name, ID, parentID, sortValue);
        }

        /// <summary>
        /// Retrieves the Section Object. Returns true if found, false if not found.
        /// </summary>
        public bool TryGetSection(long sectionId, out Section Section)
        {
            return this.sections.TryGetValue(sectionId, out Section);
        }

        /// <summary>
        /// Matches case-insensitively with the invariant culture. When titles repeat, the section
        /// with the lowest Id wins.
        /// </summary>
        public bool TryGetSection(string sectionTitle, out Section section)
        {
            section = null;

            foreach (Section sectionObj in this.sections.Values)
            {
                if (sectionObj.GetTitle().Equals(sectionTitle, StringComparison.InvariantCultureIgnoreCase))
                {
                    section = sectionObj;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each stored display number is normalized with Section.NormalizeSectionNumber, but
        /// displayNumber is compared as given, so callers pass an already normalized number.
        /// </summary>
        public bool TryGetSectionByNumber(string displayNumber, out Section section)
        {
            section = null;

            foreach (Section sectionObj in this.sections.Values)
            {
                if (Section.NormalizeSectionNumber(sectionObj.GetDisplayNumber()).Equals(displayNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    section = sectionObj;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the Section Object. Key(Section ID) and Value(Section Object)pair will be added. Duplicate Section ID is not allowed.
        /// </summary>
        public void Add(Section section)
        {
            // Throws ArgumentException on a duplicate Id, whereas the long indexer's setter
            // overwrites.
            this.sections.Add(section.Id, section);
        }

        /// <summary>
        /// Removes the Section Object. Returns true if comes out success and false is unsucessful.
        /// </summary>
        public bool Remove(long sectionId)
        {
            return this.sections.Remove(sectionId);
        }

        /// <summary>
        /// Removes all the Section Ojects from the collection.
        /// </summary>
        public void Clear()
        {
            this.sections.Clear();
        }

        /// <summary>
        /// Returns the total count of Section Objects present.
        /// </summary>
        public int Count
        {
            get { return this.sections.Count; }
        }

        public bool ContainsSection(long sectionId)
        {
            return this.sections.ContainsKey(sectionId);
        }

        /// <summary>
        /// Compares against GetNormalizedNumber. The string indexer follows a different path,
        /// normalizing GetDisplayNumber through TryGetSectionByNumber.
        /// </summary>
        public bool ContainsSection(string normalizedSectionNumber)
        {
            foreach (Section section in this)
            {
                if (section.GetNormalizedNumber().Equals(normalizedSectionNumber, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IEnumerable<Section> Members

        public IEnumerator<Section> GetEnumerator()
        {
            return this.sections.Values.GetEnumerator();
        }

        #endregion

        #region IKeyedCollection<string,Section> Members

        /// <summary>
        /// Performs a linear scan and throws KeyNotFoundException instead of returning null.
        /// </summary>
        public Section this[string normalizedSectionNumber]
        {
            get
            {
                Section section;
                if (TryGetSectionByNumber(normalizedSectionNumber, out section))
                {
                    return section;
                }
                else
                {
                    throw new KeyNotFoundException(string.Format("Section having normalized number {0} was not found in the collection.", normalizedSectionNumber));
                }
            }
        }

        public bool Contains(string normalizedSectionNumber)
        {
            return ContainsSection(normalizedSectionNumber);
        }

        /// <summary>
        /// Keys are normalized numbers, so sections sharing a number contribute a single key.
        /// </summary>
        public HashSet<string> GetKeys()
        {
            HashSet<string> keys = new HashSet<string>();
            foreach (Section section in this)
            {
                string key = section.GetNormalizedNumber();
                if (!keys.Contains(key))
                {
                    keys.Add(key);
                }
            }
            return keys;
        }

        #endregion

        #region ICollection<Section> Members

        /// <summary>
        /// Matches by normalized number, not identity, so a different Section with the same number
        /// counts as contained. Remove(Section), by contrast, matches by Id.
        /// </summary>
        public bool Contains(Section item)
        {
            return Contains(item.GetNormalizedNumber());
        }

        /// <summary>
        /// Copies in ascending Id order, and the array needs room for Count items starting at
        /// arrayIndex.
        /// </summary>
        public void CopyTo(Section[] array, int arrayIndex)
        {
            this.sections.Values.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(Section item)
        {
            return this.Remove(item.Id);
        }

        #endregion
    }
}
