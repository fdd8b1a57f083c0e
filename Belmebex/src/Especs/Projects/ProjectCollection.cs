using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// A collection of projects.
    /// </summary>
    public class ProjectCollection : IEnumerable
    {
        private List<Project> projects;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ProjectCollection()
        {
            projects = new List<Project>();
        }

        /// <summary>
        /// Count property, returns the numbers of projects in the list
        /// </summary>
        public int Count
        {
            get
            {
                return projects.Count;
            }
        }

        /// <summary>
        /// Adds a project to the list.
        /// </summary>
        /// <param name="proj">
        /// A reference to the project.
        /// </param>
        public void Add(Project proj)
        {
            projects.Add(proj);
            // Re-sorting after every add keeps GetAt and enumeration in Project's own sort order
            // rather than insertion order. List.Sort throws InvalidOperationException if Project
            // cannot be compared.
            projects.Sort();
        }


        /// <summary>
        /// Remove the given project
        /// </summary>
        /// <param name="proj">
        /// The project to remove
        /// </param>
        public bool Remove(Project proj)
        {
            // Returns false when the project is not in the list. Removal keeps the remaining items
            // in sorted order.
            return projects.Remove(proj);
        }

        /// <summary>
        /// Removes all the projects from the collection
        /// </summary>
        public void Clear()
        {
            projects.Clear();
        }

        /// <summary>
        /// Returns a project at the specified index
        /// </summary>
        /// <param name="index">The zero based index of the project to retrieve</param>
        /// <returns></returns>
        public Project GetAt(int index)
        {
            // Valid indexes run from 0 to Count - 1; anything else throws
            // ArgumentOutOfRangeException.
            return projects[index];
        }

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator for the projects
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return projects.GetEnumerator();
        }

        #endregion
    }
}
