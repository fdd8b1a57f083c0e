using System;
using System.Collections.Generic;
using System.Linq;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Defines an implementation of <see cref="IProjectTagSelectionUpdater"/>.
	/// </summary>
	public class ProjectTagSelectionUpdater : IProjectTagSelectionUpdater
	{
		/// <summary>
		/// Determines if the referenced section tags selected state needs to be updated.
		/// </summary>
		/// <param name="projectTags">the project level tag collection to update</param>
		/// <param name="projectSections">the project level section collection which determines
		/// what the updated "selected" state needs to be.</param>
		/// <returns>true if the referenced section tags actually need updating, false otherwise</returns>
		public bool DoReferencedSectionTagsNeedUpdate(TagCollection projectTags, SectionCollection projectSections)
		{
			if (projectTags == null)
			{
				throw new ArgumentNullException("projectTags");
			}

			if (projectSections == null)
			{
				throw new ArgumentNullException("projectSections");
			}

			// An empty tag collection means nothing to update, so the section short titles are not
			// built.
			if (projectTags.Count == 0)
			{
				return false;
			}

			var existingShortTitles = new HashSet<String>(
				from sec in projectSections
				select sec.GetShortTitle());

			// Struck tags are left alone so an explicit strike is never overridden by section
			// presence.
			var referencedTags =
				from tag in projectTags.Cast<ProjectTag>()
				where tag.IsReferencedSectionTag && (tag.SelectionOrigin != SelectionOrigin.Strike)
				select tag;

			foreach (var refTag in referencedTags)
			{
				bool isTagSelected = refTag.Selected;

				// A tag should be selected exactly when a project section has a short title equal
				// to its value. The match is an exact, case-sensitive string comparison.
				bool shouldTagBeSelected = existingShortTitles.Contains(refTag.GetValue());
				if (isTagSelected != shouldTagBeSelected)
				{
					return true;
				}
			}
			// This uses the same rule as UpdateReferencedSectionTags, so true here means that call
			// will change at least one tag.
			return false;
		}

		/// <summary>
		/// Updates the "selected" state for referenced section tags.
		/// </summary>
		/// <param name="projectTags">the project level tag collection which are referenced project sections</param>
		/// <param name="projectSections">the project level section collection which have section short titles to be
		/// used to determine what the updated "selected" state should be</param>
		/// <returns>tags which have actually been updated</returns>
		public TagCollection UpdateReferencedSectionTags(TagCollection projectTags, SectionCollection projectSections)
		{
			if (projectTags == null)
			{
				throw new ArgumentNullException("projectTags");
			}

			if (projectSections == null)
			{
				throw new ArgumentNullException("projectSections");
			}

			var existingShortTitles = new HashSet<String>(
				from sec in projectSections
				select sec.GetShortTitle());

			TagCollection updatedTags = new TagCollection();

			var referencedTags =
				from tag in projectTags.Cast<ProjectTag>()
				where tag.IsReferencedSectionTag && (tag.SelectionOrigin != SelectionOrigin.Strike)
				select tag;

			foreach (var refTag in referencedTags)
			{
				bool isTagSelected = refTag.Selected;

				bool shouldTagBeSelected = existingShortTitles.Contains(refTag.GetValue());

				if (isTagSelected != shouldTagBeSelected)
				{
					// The changed tag is marked as selected by the checklist, which keeps it
					// eligible for future updates, unlike a strike.
					refTag.SetSelected(shouldTagBeSelected, SelectionOrigin.Checklist);

					var refTagId = refTag.Id;
					// Tags are deduplicated by Id so the returned collection holds each changed
					// tag once.
					if (!updatedTags.ContainsTag(refTagId))
					{
						updatedTags.Add(refTag);
					}
				}
			}
			return updatedTags;
		}
	}
}
