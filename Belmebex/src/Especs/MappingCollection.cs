/*
 * Wraps a list of mappings with add, remove and lookup helpers. Lookups scan the list in order and
 * stop at the first match, so their cost grows with the count. Equality against another collection
 * ignores order and relies on Mapping.Equals, which compares positions and type flags but not the
 * tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belmebex.Especs
{
    public class MappingCollection : IEnumerable<Mapping>, IEquatable<MappingCollection>
    {
        #region Fields (1) 

        private List<Mapping> mappings;

        #endregion Fields 

        #region Constructors (1) 

        public MappingCollection()
        {
            this.mappings = new List<Mapping>();
        }

        #endregion Constructors 

        #region Properties (1) 

        public int Count
        {
            get { return this.mappings.Count; }
        }

        #endregion Properties 

        #region Methods (7) 


        // Public Methods (7) 

        public void Add(Mapping mapping)
        {
            mappings.Add(mapping);
        }

        public void Clear()
        {
            mappings.Clear();
        }

        /// <summary>
        /// Matches only mappings whose type flags include OptionItem and whose paragraph, option
        /// set and option item all equal the arguments; any other flags on the mapping are ignored.
        /// </summary>
        public bool ContainsOptionItem(int paragraphID, int optionSetIndex, int optionItemIndex)
        {
            foreach (Mapping mapping in this.mappings)
            {
                if ((mapping.MappingType & TagMappingType.OptionItem) > 0 &&
                    mapping.ParagraphID == paragraphID &&
                    mapping.OptionSetIndex == optionSetIndex &&
                    mapping.OptionItemIndex == optionItemIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on paragraph alone, whatever the mapping's type.
        /// </summary>
        public bool ContainsParagraphID(int paragraphID)
        {
            foreach (Mapping mapping in this.mappings)
            {
                if (mapping.ParagraphID == paragraphID)
                    return true;
            }
            return false;
        }

        public bool Equals(MappingCollection other)
        {
            // Contains here is the LINQ extension, which uses Mapping's IEquatable Equals; equal
            // counts plus every item found in other makes the two equal, regardless of order.
            return this.Count == other.Count && this.All(mapping => other.Contains(mapping));
        }

        public virtual bool Remove(Mapping mapping)
        {
            return mappings.Remove(mapping);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Mappings:");
            foreach (Mapping mapping in this)
            {
                builder.AppendLine(mapping.ToString());
            }

            // An empty collection returns a fixed placeholder instead of the bare header built
            // above.
            if (this.Count < 1)
                return "(No mappings)";
            else
                return builder.ToString();
        }

        #endregion Methods 
        #region IEnumerable<Mapping> Members

        public IEnumerator<Mapping> GetEnumerator()
        {
            return this.mappings.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
