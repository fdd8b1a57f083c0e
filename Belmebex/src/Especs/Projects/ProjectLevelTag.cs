using System;
using System.Collections.Generic;
using Belmebex.Base.Collections;
using Belmebex.Base;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Represents a user selectable project-level tag (displayed in ProjectSelection page) and a collection 
	/// of additional "sub-tags" which are displayed when the top-level tag is selected (such as checklist tags
	/// or referenced project section tags).
	/// </summary>
	public class ProjectLevelTag : ITreeData
	{
		/// <summary>
		/// Constructs a new ProjectLevelTag instance.
		/// </summary>
		/// <param name="name">the name of the tag (and sub-tags)</param>
		/// <param name="selected">whether or not the tag is selected</param>
		public ProjectLevelTag(String name, Boolean selected)
		{
			// TagValues starts as an empty list, never null.
			this.Name = name;
			this.Selected = selected;
			this.TagValues = new List<String>();
		}

		/// <summary>
		/// Constructs a new ProjectLevelTag instance.
		/// </summary>
		public ProjectLevelTag() :
			this(String.Empty, false)
		{
		}

		/// <summary>
		/// Gets or sets the ProjectLevelTag's name property.
		/// </summary>
		public String Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the ProjectLevelTag's selected property.
		/// </summary>
		public Boolean Selected
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a collection for holding sub-tag values (typically not displayed directly
		/// in ProjectSelection page)
		/// </summary>
		public IList<String> TagValues
		{
			get;
			set;
		}
		
		/// <summary>
		/// Override
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			return this.Name;
		}

		#region ITreeData Members
		/// <summary>
		/// Implementes <see cref="ITreeData"/>
		/// </summary>
		/// <returns></returns>
		public string GetID()
		{
			// The name doubles as the tree ID and as the collection key, so names must be unique
			// within a collection.
			return this.Name;
		}
		/// <summary>
		/// Implementes <see cref="ITreeData"/>
		/// </summary>
		/// <returns></returns>
		public string GetParentID()
		{
			// An empty parent ID makes every project-level tag a root node with no requisite.
			return string.Empty;
		}
		/// <summary>
		/// Implementes <see cref="ITreeData"/>
		/// </summary>
		/// <returns></returns>
		public Belmebex.Base.Collections.RequisiteType GetRequisiteType()
		{
			return Belmebex.Base.Collections.RequisiteType.None;
		}
		/// <summary>
		/// Implementes <see cref="ITreeData"/>
		/// </summary>
		/// <returns></returns>
		public string GetRequisiteID()
		{
			return string.Empty;
		}

		#endregion
	}
}
