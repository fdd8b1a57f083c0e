using System.Collections;
using System.Collections.Generic;
using Belmebex.Especs;

namespace Belmebex.Integration.SectionRefresh
{
    /// <summary>
    /// Used to maintain a list of RefreshSection objects used with the RefreshSectionsForm.
    /// </summary>
    public class RefreshSectionCollection : MultiBaseDocSectionCollection
    {
        /// <summary>
        /// Instantiates a new RefreshSectionCollection object.
        /// </summary>
        public RefreshSectionCollection()
            : base()
        {
        }

        /// <summary>
        /// Gets the number of selected sections within this collection.
        /// </summary>
        public int SelectedSectionCount
        {
            // Walks SelectedSections, so each call re-enumerates the whole collection; 0 when
            // nothing is selected or the collection is empty.
            get
            {
                int count = 0;
                foreach (RefreshSection section in SelectedSections)
                {
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets an enumeration over all the RefreshSections marked as Selected.
        /// </summary>
        public IEnumerable SelectedSections
        {
            get
            {
                // Every item is cast to RefreshSection, so adding a plain Section to this
                // collection makes enumeration throw an InvalidCastException.
                foreach (RefreshSection section in this)
                {
                    if (section.Selected)
                    {
                        yield return section;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumeration over all the RefreshSections that were selected and added during the latest refresh.
        /// </summary>
        public IEnumerable AddedSections
        {
            get
            {
                foreach (RefreshSection section in this)
                {
                    // Both conditions are needed: HasBeenProcessed is only set by Process for
                    // selected sections, and RefreshAction narrows the result to additions.
                    if (section.HasBeenProcessed &&
                        section.RefreshAction == RefreshSectionAction.AddSection)
                    {
                        yield return section;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumeration over all the RefreshSections that were selected and removed during the latest refresh.
        /// </summary>
        public IEnumerable RemovedSections
        {
            get
            {
                foreach (RefreshSection section in this)
                {
                    // Same filter as AddedSections, restricted to removals.
                    if (section.HasBeenProcessed &&
                        section.RefreshAction == RefreshSectionAction.RemoveSection)
                    {
                        yield return section;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumeration over all the RefreshSections that were selected and updated during the latest refresh.
        /// </summary>
        public IEnumerable UpdatedSections
        {
            get
            {
                foreach (RefreshSection section in this)
                {
                    // Same filter as AddedSections, restricted to checklist updates.
                    if (section.HasBeenProcessed &&
                        section.RefreshAction == RefreshSectionAction.UpdateSectionChecklist)
                    {
                        yield return section;
                    }
                }
            }
        }
    }
}
