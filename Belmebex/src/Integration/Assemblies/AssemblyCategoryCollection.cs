using System;

namespace Belmebex.Integration.Assemblies
{
	// This percolates to the belmebex.pill objects AssemblyCategoryCollection and AssemblyCodeCollection
	// So if it needs to be changed, that code will also need changes.
	public class AssemblyCategoryCollection : System.Collections.ICollection
	{
		#region Public Interface

		/// <summary>
		/// Keyed by category id, so enumeration, the indexer and CopyTo follow ascending id. Adding
		/// a duplicate id throws.
		/// </summary>
		public AssemblyCategoryCollection()
		{
			assemblyCategories = new System.Collections.Generic.SortedList<int, AssemblyCategory>();
		}

        /// <summary>
        /// Retrieves an assembly category by its id.
        /// </summary>
        /// <param name="id">The id of the assembly category to retrieve</param>
        /// <param name="assemblyCategory">The found assembly category</param>
        /// <returns>True if the assembly category is found, otherwise false</returns>
		public bool TryGetAssemblyCategory(int id, out AssemblyCategory assemblyCategory)
		{

			return assemblyCategories.TryGetValue(id, out assemblyCategory);
		}
		
        /// <summary>
        /// Retrieves an assembly category by its name.
        /// </summary>
        /// <param name="name">The name of the assembly category to retrieve</param>
        /// <param name="assemblyCategory">The found assembly category</param>
        /// <returns>True if the assembly category is found, otherwise false</returns>
		public bool TryGetAssemblyCategory(string name, out AssemblyCategory assemblyCategory)
		{
			// The name lookup is linear and ignores case. An unknown name gives -1, so the result
			// is false unless a category has id -1. A null name throws.
			int id = GetCategoryId(name);
			return TryGetAssemblyCategory(id, out assemblyCategory);
		}

        /// <summary>
        /// Gets an assembly category name by its id.
        /// </summary>
        /// <param name="id">An assembly category Id</param>
        /// <returns>An assembly category name</returns>
		public string GetCategoryName(int id)
		{
			// An unknown id gives an empty name, not an exception.
			string name = String.Empty;
			if(assemblyCategories.ContainsKey(id))
			{
				name = assemblyCategories[id].Name;
			}
			return name;
		}
		
		/// <summary>
		/// Method to return an alphabetically sorted list of category names.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.List<string> GetCategoryNames()
		{
			System.Collections.Generic.List<string> categoryNames = 
				new System.Collections.Generic.List<string>();
			foreach (AssemblyCategory cat in this)
			{
				categoryNames.Add(cat.Name);
			}
			// Sorted with the default culture-aware string comparer.
			categoryNames.Sort();
			return categoryNames;
		}

		/// <summary>
		/// Method to get a category object based only on discipline.
		/// </summary>
		/// <param name="discipline"></param>
		/// <returns></returns>
		public AssemblyCategoryCollection GetCategoriesByDiscipline(string discipline)
		{
			AssemblyCategoryCollection cats = new AssemblyCategoryCollection();
			// Discipline match ignores case. A null discipline argument or category discipline
			// throws.
			string d = discipline.ToUpper();
			foreach (AssemblyCategory c in this)
			{
				if(c.Discipline.ToUpper() == d)
				{
					cats.Add(c);
				}
			}
			return cats;
		}
		
		/// <summary>
		/// Method to return a CategoryId (int) from the category name (string).
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int GetCategoryId(string name)
		{
			int id = -1;
			string n = name.ToUpper();
			foreach (AssemblyCategory cat in this)
			{
				if(cat.Name.ToUpper() == n.ToUpper())
				{
					id = cat.Id;
					break;
				}
			}
			return id;
		}

		/// <summary>
		/// index is a position in id order, not a category id.
		/// </summary>
		public AssemblyCategory this[int index]
		{
			get
			{
                return assemblyCategories.Values[index];
			}
		}

		public void Add(AssemblyCategory assemblyCategory)
		{
			assemblyCategories.Add(assemblyCategory.Id, assemblyCategory);
		}
		
		public bool Remove(int id)
		{
			return assemblyCategories.Remove(id);
		}
		
		public void Clear()
		{
			assemblyCategories.Clear();
		}
		
		public int Count
		{
			get
			{
				return assemblyCategories.Count;
			}
		}
		
		#endregion

		#region IEnumerable Members
		
		public System.Collections.IEnumerator GetEnumerator()
		{
            return assemblyCategories.Values.GetEnumerator();
		}

		#endregion

		#region ICollection Members
		
		/// <summary>
		/// Writes Count items starting at index. The array must have that room or SetValue throws.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			foreach(AssemblyCategory ac in this)
			{
				array.SetValue(ac, index);
				index++;
			}
		}
		
		/// <summary>
		/// Not synchronized. SyncRoot is the collection itself.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public object SyncRoot
		{
			get
			{
				return this;
			}
		}
		#endregion

		#region Private Data

            System.Collections.Generic.SortedList<int, AssemblyCategory> assemblyCategories;

		#endregion
	}
}
