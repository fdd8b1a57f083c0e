/*
 * Keeps one process-wide, lazily loaded copy of the assembly category list and writes changes
 * through to the data-access layer. The first read loads from AssemblyCategoriesDalc and every
 * later read returns that same collection. Storing replaces both the stored data and the cached
 * reference, so later reads see the stored list without reloading. The file-based overload
 * deserializes an XML document into an AssemblyCategoryCollection and then stores it.
 * AssemblyCategory is the serializable item, with Id, Name and Discipline written as XML
 * attributes.
 */
using System.Windows;
using System.Xml.Serialization;


namespace Belmebex.Integration.Assemblies {
    public static class AssemblyCategories {
        /// <summary>
        /// cached assembly categories
        /// </summary>
        private static AssemblyCategoryCollection categoryCache = null;

        public static AssemblyCategoryCollection GetAssemblyCategories() {
            // Once filled, the cache is only replaced by StoreAssemblyCategories and is never
            // reloaded from the store.
            if (categoryCache == null) {
                categoryCache = Belmebex.Integration.Assemblies.Dalc.AssemblyCategoriesDalc.GetAssemblyCategories();
            }
            return categoryCache;
        }

        public static void StoreAssemblyCategories(AssemblyCategoryCollection categories) {
            Belmebex.Integration.Assemblies.Dalc.AssemblyCategoriesDalc.StoreAssemblyCategories(categories);
            // The cache is set only after the store call returns, so if storing throws, reads keep
            // returning the previous list.
            categoryCache = categories;
        }
        public static void StoreAssemblyCategories(string xmlFileName) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AssemblyCategoryCollection));
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            AssemblyCategoryCollection categories = (AssemblyCategoryCollection)xmlSerializer.Deserialize(reader);
            reader.Close();
            StoreAssemblyCategories(categories);
        }
    }

    public class AssemblyCategory {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one sets Id to -1 and both strings
        /// to empty.
        /// </summary>
        public AssemblyCategory()
                : this(-1, string.Empty, string.Empty) {
        }
        public AssemblyCategory(int categoryId, string categoryName, string disciplineName) {
            Id = categoryId;
            Name = categoryName;
            Discipline = disciplineName;
        }

        [XmlAttribute]
        public int Id { get; set; }
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Discipline { get; set; }

        public override string ToString() {
            return string.Format("Assembly Category (Name: {0}, Id: {1}, Discipline: {2})", Name, Id, Discipline);
        }
    }
}
