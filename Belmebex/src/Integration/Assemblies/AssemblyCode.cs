/*
 * A public-field record that pairs an assembly code and its description with a level and an
 * optional category id and name. The shorter constructors chain to the five-argument one, which
 * fills missing category data with -1 and an empty string.
 */
using System;
using System.Windows;


namespace Belmebex.Integration.Assemblies {
    public class AssemblyCode : IEquatable<AssemblyCode> {

        public int CategoryId;
        public string CategoryName;
        public string Code;
        public string Description;
        public int Level;

        public AssemblyCode()
            : this(string.Empty, string.Empty, -1) {

        }

        public AssemblyCode(string assemblyCode, string assemblyDescription, int lvl)
            : this(assemblyCode, assemblyDescription, lvl, -1, string.Empty) {

        }

        public AssemblyCode(string assemblyCode, string assemblyDescription, int lvl, int categoryId)
            : this(assemblyCode, assemblyDescription, lvl, categoryId, string.Empty) {

        }

        public AssemblyCode(string assemblyCode, string assemblyDescription, int lvl, int categoryId, string categoryName) {
            Code = assemblyCode;
            Description = assemblyDescription;
            Level = lvl;
            CategoryId = categoryId;
            CategoryName = categoryName;
        }

        /// <summary>
        /// All five fields must match, and the strings are compared ordinally and case-sensitively.
        /// Equals(object) and GetHashCode are not overridden, so this rule applies only where
        /// IEquatable&lt;AssemblyCode&gt; is used, such as the default comparer of generic
        /// collections.
        /// </summary>
        public bool Equals(AssemblyCode other) {
            return (Code == other.Code &&
                    Description == other.Description &&
                    Level == other.Level &&
                    CategoryId == other.CategoryId &&
                    CategoryName == other.CategoryName);
        }

        /// <summary>
        /// The form in this document builds and searches list entries in the same "code -
        /// description" form, for example "A10 - Foundations". It recovers the code by cutting the
        /// text at the first " - ".
        /// </summary>
        public override string ToString() {
            return Code + " - " + Description;
        }
    }
}
