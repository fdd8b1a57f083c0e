using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Defines a keyed collection of project-level tags (tags which are displayed on the 
	/// ProjectSelection page) which are used to create workflows (such as checklists).
	/// </summary>
	public class ProjectLevelTagCollection : KeyedCollection<String, ProjectLevelTag>
	{
		#region methods
		/// <summary>
		/// Overrides <see cref="KeyedCollection&lt;T&gt;.GetKeyForItem(TItem)"/>
		/// </summary>
		/// <param name="item">the ProjectLevelTag of which to retrieve key from</param>
		/// <returns></returns>
		protected override String GetKeyForItem(ProjectLevelTag item)
		{
			// Keyed by Name; adding two tags with the same name throws ArgumentException. Renaming
			// a tag after it is added does not update its key.
			return item.Name;
		}
		#endregion
	}
}
