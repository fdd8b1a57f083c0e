using System;
using Belmebex.Especs.Dalc;

using Belmebex.Especs.Projects.Dalc;
using Belmebex.Base;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Project-side tag that holds its own selection state and mapping list, and is compared field
    /// by field rather than by id alone.
    /// </summary>
    public class ProjectTag : Tag
    {
        MappingCollection mappings;
        int parentId;
        string text;

        public ProjectTag(TagCollection collection, int tagId, int parentTagId, string tagText,
            int order, ProjectTagSelection selected, SelectionOrigin selectionOrigin)
            : base(collection, tagId)
        {
            this.parentId = parentTagId;
            this.text = tagText;
            this.Order = order;
            this.SelectedState = selected;
            this.SelectionOrigin = selectionOrigin;
            this.mappings = new MappingCollection();

            // The cached selected-mapping count starts at zero even when the state passed in is
            // Selected, so callers that build the tag selected must also set this count.
            this.SelectedMappingCount = 0;
        }

        /// <summary>
        /// A tag created from a base document always starts Unselected with an Unknown origin,
        /// whatever state the base document tag had.
        /// </summary>
        internal ProjectTag(TagCollection collection, BaseDocumentTag baseDocTag)
            : this(collection, baseDocTag.Id, baseDocTag.GetParentTagID(), baseDocTag.GetValue(),
                baseDocTag.Order, ProjectTagSelection.Unselected, SelectionOrigin.Unknown)
        {
        }

        /// <summary>
        /// Gets whether or not this tag is in the Fully Selected or Partially Selected state.
        /// </summary>
        public bool AnySelected
        {
            get { return SelectedState == ProjectTagSelection.PartiallySelected || SelectedState == ProjectTagSelection.Selected; }
        }

        /// <summary>
        /// Determines whether this tag is a section reference tag.
        /// </summary>
        /// <returns>true when this tag is a section reference tag; otherwise false.</returns>
        public bool IsReferencedSectionTag
        {
            get
            {
                // A reference tag needs both the References parent and at least one mapping, so a
                // tag under References with no mappings is not counted as one.
                if (parentId != (int)TagCollection.TagParent.References)
                    return false;

                if (mappings.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Gets or sets the pending state for the item in regards to the
        /// security and section references.  This allows this item to
        /// be maintained over its existance.
        /// </summary>
        public PendingUpdateState ModifiedState { get; set; }

        public override bool Selected
        {
            get { return SelectedState != ProjectTagSelection.Unselected; }
            // Setting this only changes the state and leaves SelectionOrigin and the mappings as
            // they were; use SetSelected to update those as well.
            set { SelectedState = value ? ProjectTagSelection.Selected : ProjectTagSelection.Unselected; }
        }

        /// <summary>
        /// Gets or sets the selected state for the tag.
        /// </summary>
        public ProjectTagSelection SelectedState { get; internal set; }

        /// <summary>
        /// Gets the origin of the last selection change.  This is used programatically (GUI vs. auto)
        /// to determine if options tied to the tag should be modified or not.
        /// </summary>
        public SelectionOrigin SelectionOrigin { get; internal set; }

        internal int MappingCount
        {
            get { return GetMappings().Count; }
        }

        /// <summary>
        /// This is used for keeping track of how many of the project mappings are
        /// selected, as building the string of options can be extremely process
        /// intensive the more mappings there are.
        /// </summary>
        internal int SelectedMappingCount { get; set; }

        public override bool Equals(Tag other)
        {
            ProjectTag ptOther = other as ProjectTag;
            if (ptOther == null)
            {
                return false;
            }

            // Equality covers the selection state, the origin and the mappings, so the same tag
            // before and after a selection change does not compare equal.
            return (Section.Equals(ptOther.Section) && this.Id == ptOther.Id && this.TagType == ptOther.TagType &&
                    this.SelectedState == ptOther.SelectedState && this.SelectionOrigin == ptOther.SelectionOrigin &&
                    this.Order == ptOther.Order && RequiredTagID == ptOther.RequiredTagID && Value == ptOther.Value &&
                    this.parentId == ptOther.parentId && this.mappings.Equals(ptOther.mappings));
        }

        /// <summary>
        /// Returns a shallow copy of the tag, and all it's mappings.
        /// </summary>
        /// <returns></returns>
        public override Tag GetCopy()
        {
            // The mappings are rebuilt against the new tag, so each copied mapping points to the
            // copy and not to this tag.
            ProjectTag newTag = new ProjectTag(
                Collection, this.Id, this.parentId, this.text, this.Order, this.SelectedState, this.SelectionOrigin);

            newTag.TagType = this.TagType;
            newTag.ExtendedValue = this.ExtendedValue;
            newTag.Note = this.Note;
            newTag.RequiredTagID = this.RequiredTagID;
            newTag.ModifiedState = this.ModifiedState;

            foreach (Mapping mapping in this.mappings)
            {
                ProjectTagMapping ptm = mapping as ProjectTagMapping;
                // Mappings that are not ProjectTagMapping are not copied, so the copy can hold
                // fewer mappings than the source.
                if (ptm != null)
                {
                    ProjectTagMapping newMap = new ProjectTagMapping(
                        newTag, ptm.ParagraphID, ptm.OptionSetIndex, ptm.OptionItemIndex,
                        ptm.Selected, ptm.SelectionOrigin, ptm.MappingType);
                    newMap.ModifiedState = ptm.ModifiedState;

                    newTag.mappings.Add(newMap);
                }
            }

            return newTag;
        }

        public override MappingCollection GetMappings()
        {
            return this.mappings;
        }

        public override string GetParentID()
        {
            // The User parent and 0 both mean "no parent", so both give an empty string; any other
            // parent id is returned as its number.
            if (parentId == (int)TagCollection.TagParent.User || parentId == 0)
            {
                return string.Empty;
            }
            return parentId.ToString();
        }

        public override int GetParentTagID()
        {
            return parentId;
        }

        public override string GetValue()
        {
            return text;
        }

        public void SetSelected(bool selected, SelectionOrigin source)
        {
            // Every mapping is cast to ProjectTagMapping here, so a mapping of any other type
            // throws InvalidCastException.
            if (MappingCount > 0)
            {
                // Propagate this change to all mappings, so that operations like copying and 
                // pasting also copy/paste the correct mapping set.
                foreach (ProjectTagMapping mapping in GetMappings())
                {
                    mapping.SetSelected(selected, source);
                }
            }

            // A PartiallySelected state is replaced by fully Selected or Unselected, and
            // SelectedMappingCount is not changed here.
            SelectedState = selected ? ProjectTagSelection.Selected : ProjectTagSelection.Unselected;
            SelectionOrigin = source;
        }

        public override void SetValue(string value)
        {
            this.text = value;
        }
    }
}
