using System;
using System.ComponentModel;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;

namespace Belmebex.Integration.SectionRefresh
{
    /// <summary>
    /// Wraps an already existing section with additional data used for the RefreshSectionsForm dialog.
    /// </summary>
    public class RefreshSection : Section
    {
        #region Fields

        private Section section;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Instantiates a new RefreshSection.
        /// </summary>
        /// <param name="section">A ProjectSection in a project.</param>
        public RefreshSection(ProjectSection section)
            : base(section.Id)
        {
            // A new wrapper starts unselected and unprocessed; the form sets Selected as rows are
            // checked.
            HasBeenProcessed = false;
            Selected = false;
            this.section = section;
            SectionTitle = section.GetTitle();
            BaseDocumentID = section.GetBaseDocumentID();
            SectionOrigin = section.GetOrigin();
            // IsSaved is captured once here; the form's conflict checks read this snapshot rather
            // than asking the project again.
            IsSaved = section.IsSaved() ? RefreshSectionSavedStatus.Saved : RefreshSectionSavedStatus.Unsaved;
            // A missing base document must not stop the whole list from loading, so the name falls
            // back to "Unknown".
            try
            {
                BaseDocument basedoc = BaseDocuments.GetBaseDocument(
                    section.GetBaseDocumentID());
                BaseDocumentName = basedoc.GetName();
            }
            catch (BaseDocumentNotFoundException)
            {
                BaseDocumentName = "Unknown";
            }
            // RefreshAction depends on Status, so Status must be set before GetRefreshAction is
            // called.
            Status = GetProjectSectionBimStatus(section);
            RefreshAction = GetRefreshAction(SectionOrigin, IsSaved, Status);
        }

        /// <summary>
        /// Instantiates a new RefreshSection.
        /// </summary>
        /// <param name="section">A CalloffSection in a project.</param>
        public RefreshSection(CalloffSection section)
            : base(section.Id)
        {
            // A calloff section is not in the project yet, so it is always NotInProject and New,
            // which makes its action AddSection.
            HasBeenProcessed = false;
            Selected = false;
            this.section = section;
            SectionTitle = section.GetTitle();
            BaseDocumentID = section.BaseDoc.Id;
            SectionOrigin = section.GetOrigin();
            IsSaved = RefreshSectionSavedStatus.NotInProject;
            BaseDocumentName = section.BaseDoc.GetName();
            Status = RefreshSectionBimStatus.New;
            RefreshAction = GetRefreshAction(SectionOrigin, IsSaved, Status);
        }
        #endregion

        #region Publics

        /// <summary>
        /// Gets or sets whether this section is marked as "selected".
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets the section's title.
        /// </summary>
        public string SectionTitle { get; private set; }

        /// <summary>
        /// Gets the section's base document name or "Unknown".
        /// </summary>
        public string BaseDocumentName { get; private set; }

        /// <summary>
        /// Gets the section's base document identifier.
        /// </summary>
        [Browsable(false)]
        public int BaseDocumentID { get; private set; }

        /// <summary>
        /// Gets the section's saved status.
        /// </summary>
        [Browsable(false)]
        public RefreshSectionSavedStatus IsSaved { get; private set; }

        /// <summary>
        /// Gets the section's status within BIM.
        /// </summary>
        [Browsable(false)]
        public RefreshSectionBimStatus Status { get; private set; }

        /// <summary>
        /// Gets the action that should be taken to refresh the section.
        /// </summary>
        [Browsable(false)]
        public RefreshSectionAction RefreshAction { get; private set; }

        /// <summary>
        /// Gets a string for displaying the RefreshAction within a list or grid.
        /// </summary>
        public string RefreshActionDisplay
        {
            get
            {
                return EnumUtilities.GetEnumDescription(RefreshAction);
            }
        }

        /// <summary>
        /// Gets a string for displaying the BimStatus within a list or grid.
        /// </summary>
        public string StatusDisplay
        {
            get
            {
                return EnumUtilities.GetEnumDescription(Status);
            }
        }

        /// <summary>
        /// Gets a string for displaying the IsSaved value within a list or grid.
        /// </summary>
        public string IsSavedDisplay
        {
            get
            {
                return EnumUtilities.GetEnumDescription(IsSaved);
            }
        }

        /// <summary>
        /// Gets whether the section is in the project.
        /// </summary>
        [Browsable(false)]
        public bool IsInProject
        {
            get
            {
                return (IsSaved != RefreshSectionSavedStatus.NotInProject);
            }
        }

        /// <summary>
        /// Gets the section's origin.
        /// </summary>
        [Browsable(false)]
        public SectionOrigin SectionOrigin { get; private set; }

        #endregion // Publics

        #region Overrides

        /// <summary>
        /// Gets this section's associated base document number.
        /// </summary>
        /// <returns>The integer base document number.</returns>
        public override int GetBaseDocumentID()
        {
            return BaseDocumentID;
        }

        /// <summary>
        /// Gets a string for displaying the Origin within a list or grid.
        /// </summary>
        public string SectionOriginDisplay
        {
            get
            {
                return EnumUtilities.GetEnumDescription(SectionOrigin);
            }
        }

        /// <summary>
        /// Gets the section's title.
        /// </summary>
        /// <returns>The section's title.</returns>
        public override string GetTitle()
        {
            return SectionTitle;
        }

        /// <summary>
        /// Gets the assigned masterformat promulgation of this section.
        /// </summary>
        /// <returns>The masterformat of the wrapped section.</returns>
        public override MasterFormat GetFormat()
        {
            return section.GetFormat();
        }

        /// <summary>
        /// Gets the division of the associated base document section from which this section is derived.
        /// </summary>
        /// <returns>The division of the wrapped section.</returns>
        public override BaseDocumentDivision GetDivision()
        {
            return section.GetDivision();
        }

        /// <summary>
        /// Gets the tags from this section.
        /// </summary>
        /// <returns>A collection of tags from this section.</returns>
        public override TagCollection GetTags()
        {
            return section.GetTags();
        }

        /// <summary>
        /// Gets the solodocument content of this section.
        /// </summary>
        /// <returns>A string representation of the content value of this section.</returns>
        public override string GetContent()
        {
            return section.GetContent();
        }

        /// <summary>
        /// Gets the solodocument content of this section.
        /// </summary>
        /// <returns>A byte array of the content value of this section.</returns>
        public override byte[] GetContentasByteArray()
        {
            return section.GetContentasByteArray();
        }

        #endregion

        /// <summary>
        /// Gets whether this section has already been processed for refreshing.
        /// </summary>
        [Browsable(false)]
        public bool HasBeenProcessed { get; private set; }

        /// <summary>
        /// Unselected sections are skipped quietly, so callers may pass every section; calling this
        /// twice on a selected section throws.
        /// </summary>
        public void Process()
        {
            if (!Selected)
            {
                return;
            }
            if (HasBeenProcessed)
            {
                throw new Exception(string.Format(
                    "Tried processing a RefreshSection ({0}) that was already processed.", Id));
            }
            // AddSection assumes the wrapped section is a CalloffSection and the other actions
            // assume a ProjectSection; the constructors keep that pairing, because New status only
            // comes from the calloff constructor.
            if (RefreshAction == RefreshSectionAction.AddSection)
            {
                CalloffSection calloffSection = section as CalloffSection;
                Project project = calloffSection.Project;
                project.InsertSectionFromBaseDocument(
                    calloffSection.Id,
                    calloffSection.BaseDoc,
                    null,
                    null);
                // create section checklist
                Section refreshedSection = project.GetSection(calloffSection.Id);
                // The checklist is built from the section now in the project, after the insert,
                // not from the calloff wrapper.
                ((ProjectSection)refreshedSection).UpdateChecklistFromBindings();
            }
            else if (RefreshAction == RefreshSectionAction.RemoveSection)
            {
                ProjectSection projectSection = section as ProjectSection;
                Project project = projectSection.Project;
                project.RemoveSection(projectSection.Id);
            }
            else if (RefreshAction == RefreshSectionAction.UpdateSectionChecklist)
            {
                ProjectSection projectSection = section as ProjectSection;
                Project project = projectSection.Project;
                // create new checklist from existing bindings
                projectSection.UpdateChecklistFromBindings();
            }
            // Set only after the action succeeds, so a throwing action leaves the section
            // unprocessed and out of the Added/Removed/Updated lists.
            HasBeenProcessed = true;
        }

        /// <summary>
        /// Only the BIM status decides the action; origin and saved status are passed in but not
        /// read here. Valid maps to None.
        /// </summary>
        private static RefreshSectionAction GetRefreshAction(SectionOrigin origin,
            RefreshSectionSavedStatus savedStatus, RefreshSectionBimStatus bimStatus)
        {
            if (bimStatus ==RefreshSectionBimStatus.New)
            {
                return RefreshSectionAction.AddSection;
            }
            else if (bimStatus ==RefreshSectionBimStatus.UpdateNeeded)
            {
                return RefreshSectionAction.UpdateSectionChecklist;
            }
            else if (bimStatus ==RefreshSectionBimStatus.Invalid)
            {
                return RefreshSectionAction.RemoveSection;
            }
            return RefreshSectionAction.None;
        }

        /// <summary>
        /// A section no longer called for is Invalid even if its checklist is stale; the checklist
        /// is checked only for called-for sections.
        /// </summary>
        private static RefreshSectionBimStatus GetProjectSectionBimStatus(ProjectSection section)
        {
            if (section.IsCalledFor())
            {
                if (section.IsChecklistUpdateNeeded())
                {
                    return RefreshSectionBimStatus.UpdateNeeded;
                }
                else
                {
                    return RefreshSectionBimStatus.Valid;
                }
            }
            else
            {
                return RefreshSectionBimStatus.Invalid;
            }
        }

        public override ITag AddDefaultTag(TagCollection collection)
        {
            throw new NotSupportedException();
        }
    }
}
