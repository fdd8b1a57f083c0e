/*
 * Links a project tag to a paragraph, or to an option item within one, and tracks whether that
 * link is selected. Changing Selected keeps the owning ProjectTag's SelectedMappingCount and
 * SelectedState in step. A Strike origin is also copied up to the tag. SetSelected is the public
 * way to change both values, and it sets Selected before SelectionOrigin.
 */
using System;

using Belmebex.Base;

namespace Belmebex.Especs.Projects
{
    public class ProjectTagMapping : Mapping, ISelectable
    {
        private bool selected;
        private SelectionOrigin selectionOrigin;

        /// <summary>
        /// Creates a paragraph-level mapping: the option set and option item indexes are -1 and the
        /// type is TagMappingType.Paragraph.
        /// </summary>
        public ProjectTagMapping( ProjectTag tag, int paragraphID, bool selected, SelectionOrigin selectionOrigin )
            : this( tag, paragraphID, -1, -1, selected, selectionOrigin, TagMappingType.Paragraph )
        {
        }

        public ProjectTagMapping( ProjectTag tag, int paragraphID,
                        int optionSetIndex, int optionItemIndex, bool selected, SelectionOrigin selectionOrigin, TagMappingType type )
            : base( tag, paragraphID, optionSetIndex, optionItemIndex, type )
        {
            // Starts unselected so that SetSelected sees a change when selected is true, which
            // counts this mapping once in the tag's SelectedMappingCount.
            this.selected = false;
            this.selectionOrigin = selectionOrigin;
            SetSelected( selected, selectionOrigin );
        }

        public PendingUpdateState ModifiedState { get; set; }

        public bool Selected
        {
            get { return selected; }
            private set
            {
                bool previouslySelected = selected;

                selected = value;
                if ( selected != previouslySelected )
                {
                    ProjectTag projTag = Tag as ProjectTag;

                    // Update the Tag's SelectedCount.
                    if ( selected == true )
                        projTag.SelectedMappingCount++;
                    else
                        projTag.SelectedMappingCount--;

                    int mappingCount = projTag.MappingCount;
                    int selectCount = projTag.SelectedMappingCount;

                    // For example, with MappingCount 3, a selected count of 0 gives Unselected, 3
                    // gives Selected, and 1 or 2 gives PartiallySelected; a count outside 0 to
                    // MappingCount leaves SelectedState unchanged.
                    if ( selectCount == 0 )
                    {
                        projTag.SelectedState = ProjectTagSelection.Unselected;
                    }
                    else if ( selectCount == mappingCount )
                    {
                        projTag.SelectedState = ProjectTagSelection.Selected;
                    }
                    else if ( 0 < selectCount && selectCount < mappingCount )
                    {
                        projTag.SelectedState = ProjectTagSelection.PartiallySelected;
                    }
                }
            }
        }

        public SelectionOrigin SelectionOrigin
        {
            get { return selectionOrigin; }
            private set
            {
                selectionOrigin = value;
                // Only Strike is pushed to the tag; any other origin leaves the tag's
                // SelectionOrigin as it was.
                if ( selectionOrigin == SelectionOrigin.Strike )
                    (Tag as ProjectTag).SelectionOrigin = SelectionOrigin.Strike;
            }
        }

        public override bool Equals( Mapping other )
        {
            ProjectTagMapping tm = other as ProjectTagMapping;
            if ( tm == null )
                return false;

            // Mappings are equal only when the base mapping matches and both the selection flag
            // and the origin agree; an object that is not a ProjectTagMapping is never equal.
            return ( base.Equals( other ) &&
                ( this.selected == tm.selected ) &&
                ( this.selectionOrigin == tm.selectionOrigin ) );
        }

        public void SetSelected( bool selected, SelectionOrigin selectionOrigin )
        {
            Selected = selected;
            SelectionOrigin = selectionOrigin;
        }
    }
}
