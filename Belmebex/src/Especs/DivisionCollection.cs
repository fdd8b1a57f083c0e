using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Belmebex.Especs
{
    /// <summary>
    /// Represents a sorted collection of division objects. Division ID is the Key and Division object is the Value.
    /// </summary>
    public class DivisionCollection : IEnumerable<Division>
    {
        /// <summary>
        /// Keyed by division id, so enumeration always runs in ascending id order.
        /// </summary>
        private SortedList<int, Division> divisions;

        public DivisionCollection()
        {
            this.divisions = new SortedList<int, Division>();
        }

        /// <summary>
        /// Gets the Division with the specified Division ID from the collection. If value is set and the Division ID already exists it will be overwritten.
        /// </summary>
        public Division this[int divId]
        {
            get { return this.divisions[divId]; }
            set { this.divisions[divId] = value; }
        }

        /// <summary>
        /// Retrieves the Division Object. Returns true if found, false if not found.
        /// </summary>
        public bool TryGetDivision(int divId, out Division Division)
        {
            return this.divisions.TryGetValue(divId, out Division);
        }

        /// <summary>
        /// Adds the Division Object. Key(Division ID) and Value(Division Object)pair will be added. Duplicate Division ID is not allowed.
        /// </summary>
        public void Add(Division Division)
        {
            this.divisions.Add(Division.Id, Division);
        }

        /// <summary>
        /// Removes the Division Object. Returns true if comes out success and false is unsucessful.
        /// </summary>
        public bool Remove(int divId)
        {
            return this.divisions.Remove(divId);
        }

        /// <summary>
        /// Removes all the Division Ojects from the collection.
        /// </summary>
        public void Clear()
        {
            this.divisions.Clear();
        }

        /// <summary>
        /// Returns the total count of Division Objects present.
        /// </summary>
        public int Count
        {
            get { return this.divisions.Count; }
        }

        public bool ContainsDivision(int divId)
        {
            return this.divisions.ContainsKey(divId);
        }

        #region IEnumerable<Division> Members

        /// <summary>
        /// Enumerates the values only, in ascending division id.
        /// </summary>
        public IEnumerator<Division> GetEnumerator()
        {
            return this.divisions.Values.GetEnumerator();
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
