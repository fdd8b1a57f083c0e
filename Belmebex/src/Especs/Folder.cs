/*
 * Represents a named tree node that carries its own ID and its parent's ID, so tree-building code
 * can place it by parent link; it reports no requisite and sorts by ID.
 */
using System;
using Belmebex.Base.Collections;
namespace Belmebex.Especs
{
    /// <summary>
    /// A simple tree data object that just represents a data node with a name.
    /// </summary>
    public class Folder : ITreeData, IComparable
    {
        #region Fields (2) 
        private string ID;
        private string parentID;
        #endregion Fields 

        #region Constructors (1) 

        public Folder(string name, string ID, string parentID)
        {
            this.Name = name;
            this.ID = ID;
            this.parentID = parentID;
        }

        #endregion Constructors 

        #region Methods (5) 


        // Public Methods (5) 

        public override string ToString()
        {
            return this.Name;
        }

        public string Name { get; set; }
        
        public string GetID()
        {
            return ID;
        }

        public string GetParentID()
        {
            return parentID;
        }

        /// <summary>
        /// Folders carry no requisite, so callers get RequisiteType.None here and an empty string
        /// from GetRequisiteID.
        /// </summary>
        public RequisiteType GetRequisiteType()
        {
            return RequisiteType.None;
        }
        public string GetRequisiteID()
        {
            return string.Empty;
        }

        #endregion Methods 

        #region IComparable Members

        /// <summary>
        /// Orders folders by comparing their ID strings with string.CompareTo, which is
        /// culture-sensitive; any other object, null included, raises ArgumentException.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (!(obj is Folder))
                throw new ArgumentException("Tried comparing a Folder to an object that is not a folder.");

            return this.ID.CompareTo(((Folder)obj).ID);
        }

        #endregion
    }
}
