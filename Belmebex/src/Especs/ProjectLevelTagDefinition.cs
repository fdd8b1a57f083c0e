using System.Collections.Generic;

namespace Belmebex.Especs
{
    /// <summary>
    /// A named tag with the list of values it may take; TagValues always starts as an empty list,
    /// never null.
    /// </summary>
    public class ProjectLevelTagDefinition
    {
        /// <summary>
        /// The parameterless constructor gives an empty name, which also makes the object usable by
        /// serializers that need one.
        /// </summary>
        public ProjectLevelTagDefinition()
            : this(string.Empty)
        {
        }

        public ProjectLevelTagDefinition(string name)
        {
            this.Name = name;
            this.TagValues = new List<string>();
        }

        #region Public properties

        /// <summary>
        /// Name of the tag.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Project-level tags can take on a range of possible values.
        /// </summary>
        public List<string> TagValues { get; set; }

        #endregion
    }

    /// <summary>
    /// Keyed by Name, so adding two definitions with the same name throws, and lookups by name are
    /// case-sensitive.
    /// </summary>
    public class ProjectLevelTagDefinitionCollection : System.Collections.ObjectModel.KeyedCollection<string, ProjectLevelTagDefinition>
    {
        #region Protected methods

        /// <summary>
        /// Called by Add(ProjectLevelTagDefinition) and Remove(ProjectLevelTagDefinition) to
        /// identify the definition to the collection.
        /// </summary>
        /// <param name="item">
        /// ProjectLevelTagDefinition to get the key for.
        /// </param>
        protected override string GetKeyForItem(ProjectLevelTagDefinition item)
        {
            // Renaming an item already in the collection leaves it under its old key.
            return item.Name;
        }

        #endregion
    }
}
