using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

using Belmebex.ErrorHandling;
using Belmebex.Especs.Projects.Dalc;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Provides methods that allow you to work with Project Sections
    /// </summary>
    public class ProjectSection : Section, IProjectSection, IEspecsSection
    {

        /// <summary>
        /// Null title, Unknown format and -1 style flag or stylesheet mean "not loaded yet" and
        /// make the matching getter call Refresh.
        /// </summary>
        string title;
        MasterFormat format;
        MarkupDocument markup;
        ProjectSectionMarkup projectSectionMarkup;
        Project project;
        TagCollection tags;
        int baseDocId;
        int styleFlag;
        string content;
        string nextParagraphId;
        bool? needReapplyChecklist;
        int? styleSheetId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="proj">The project that owns the section</param>
        /// <param name="secId">The section Id</param>
        /// <param name="secTitle">The section title</param>
        /// <param name="baseDocumentId">The base document ID</param>
        public ProjectSection(Project proj, long secId, string secTitle, int baseDocumentId)
            : base(secId)
        {
            title = secTitle;
            project = proj;
            baseDocId = baseDocumentId;
            styleFlag = -1;
            FormatVersion = -1;
            // This gives styleSheetId a value, so the StyleSheetID getter returns -1 without
            // calling Refresh until Refresh or the setter changes it.
            StyleSheetID = -1;
        }

        /// <summary>
        /// Gets or sets the database ID.
        /// </summary>
        /// <value>
        /// The database ID.
        /// </value>
        public int SQLID
        {
            get;
            set;
        }

        /// <summary>
        /// Occurs when the section is published.
        /// </summary>
        public event EventHandler Published;

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        /// <value>
        /// The major version.
        /// </value>
        public string MajorVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        /// <value>
        /// The minor version.
        /// </value>
        public string MinorVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the format version.
        /// </summary>
        /// <value>
        /// The format version.
        /// </value>
        public int FormatVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the published content.
        /// </summary>
        /// <value>
        /// The published content.
        /// </value>
        public string PublishedContent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the keynote status of the section.
        /// </summary>
        /// <value>The keynote status.</value>
        internal SectionKeynoteStatus? KeynoteStatus { get; set; }

        /// <summary>
        /// Gets or sets the legacy content.
        /// </summary>
        /// <value>
        /// The legacy content.
        /// </value>
        public byte[] LegacyContent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether the need checklist refresh flag is on.
        /// </summary>
        public bool NeedReapplyChecklist
        {
            get
            {
                // Refresh reloads every detail, not just this flag, overwriting title, format,
                // style flag and base document ID with database values.
                if (!needReapplyChecklist.HasValue)
                {
                    Refresh();
                }

                // Refresh always assigns the flag, so the false fallback applies only if Refresh
                // does not return normally.
                return (needReapplyChecklist.HasValue ? needReapplyChecklist.Value : false);
            }

            set
            {
                needReapplyChecklist = value;
            }
        }

        /// <summary>
        /// Gets or sets the page count.
        /// </summary>
        /// <value>
        /// The page count.
        /// </value>
        public int PageCount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the ID of the stylesheet the section was last formatted with, or -1 if it was never formatted by the e-SPECS codebehind.
        /// </summary>
        public int StyleSheetID
        {
            get
            {
                if (!styleSheetId.HasValue)
                {
                    Refresh();
                }

                if (styleSheetId.HasValue)
                {
                    return styleSheetId.Value;
                }

                return -1;
            }

            set
            {
                styleSheetId = value;
            }
        }

        /// <summary>
        /// Get the master format used by the section
        /// </summary>
        public MasterFormat Format
        {
            get
            {
                return format;
            }

            set
            {
                format = value;
            }
        }

        /// <summary>
        /// Gets the project the section belongs to.
        /// </summary>
        public Project Project
        {
            get
            {
                return project;
            }
        }

        /// <summary>
        /// Gets or sets the style flag.
        /// </summary>
        /// <value>The style flag.</value>
        public override int StyleFlag
        {
            get
            {
                return styleFlag;
            }

            set
            {
                styleFlag = value;
            }
        }

        /// <summary>
        /// Gets the base document ID
        /// </summary>
        /// <returns>Base document ID</returns>
        public override int GetBaseDocumentID()
        {
            return baseDocId;
        }

        /// <summary>
        /// Get the section title
        /// </summary>
        /// <returns>Section title</returns>
        public override string GetTitle()
        {
            // A null title passed to the constructor is loaded from the database on first read.
            if (title == null)
            {
                Refresh();
            }

            return title;
        }

        /// <summary>
        /// Gets the major version.
        /// </summary>
        /// <returns>The major version.</returns>
        public override string GetMajorVersion()
        {
            return MajorVersion;
        }

        /// <summary>
        /// Sets the major version.
        /// </summary>
        /// <param name="majorVersion">The major version.</param>
        public override void SetMajorVersion(string majorVersion)
        {
            this.MajorVersion = majorVersion;
        }

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        /// <returns>The minor version.</returns>
        public override string GetMinorVersion()
        {
            return MinorVersion;
        }

        /// <summary>
        /// Sets the minor version.
        /// </summary>
        /// <param name="minorVersion">The minor version.</param>
        public override void SetMinorVersion(string minorVersion)
        {
            this.MinorVersion = minorVersion;
        }

        /// <summary>
        /// Gets the SectionFormat for the section
        /// </summary>
        /// <returns>
        /// The Master Format of the current section
        /// </returns>
        public override MasterFormat GetFormat()
        {
            // If the database also holds Unknown, every call goes back to the database.
            if (format == MasterFormat.Unknown)
            {
                Refresh();
            }

            return format;
        }

        /// <summary>
        /// Gets the section markup author, if the section is checked out.
        /// </summary>
        public virtual string GetCheckoutAuthor(SectionCheckoutType checkoutType)
        {
            return ProjectSectionDalc.GetCheckoutAuthor(this.Project.GetId(), this.Id, checkoutType);
        }

        /// <summary>
        /// Gets the published content and saves it to the specified file.
        /// </summary>
        /// <param name="fileName">The file path where the content will be saved to.</param>
        public void GetPublishedContentToFile(string fileName)
        {
            var content = GetPublishedContent();
            // WriteAllText replaces any existing file at fileName.
            File.WriteAllText(fileName, content);
        }

        /// <summary>
        /// Gets the published content as a string.
        /// </summary>
        /// <returns></returns>
        public string GetPublishedContent()
        {
            return ProjectSectionDalc.GetPublishedContent(this.project.GetId(), this.Id);
        }

        /// <summary>
        /// Determines whether the section is checked-out by a different author or not.
        /// </summary>
        /// <param name="checkoutType">Checkout type.</param>
        /// <param name="checkoutAuthorName">When this method returns, contains the section markup author, if the section is checked-out.</param>
        /// <returns></returns>
        public virtual bool IsCheckedOutByDifferentAuthor(SectionCheckoutType checkoutType, out string checkoutAuthorName)
        {
            checkoutAuthorName = this.GetCheckoutAuthor(checkoutType);

            var currentAuthorName = EspecsApplicationSettings.AuthorName;

            // An empty author means the section is not checked out. Names differing only in case
            // count as the same author.
            return !string.IsNullOrEmpty(checkoutAuthorName)
                && !checkoutAuthorName.Equals(currentAuthorName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the division of this section.
        /// </summary>
        /// <returns>
        /// The division this section belongs to based on the section number, or null if the section doesn't exist in the base document.
        /// </returns>
        public override BaseDocumentDivision GetDivision()
        {
            var bd = this.Project.GetBaseDocument();
            // The division is taken from the display number, so it depends on the project's
            // section number spacing.
            var divisionId = Division.GetDivisionIdFromSectionNumber(this.GetDisplayNumber());

            return bd.GetDivision(divisionId);
        }

        /// <summary>
        /// Gets the markup document.
        /// </summary>
        /// <returns>
        /// A class representing a markup document.
        /// </returns>
        public MarkupDocument GetMarkup()
        {
            // One markup instance is cached per section. Archived markups are never cached.
            if (markup == null)
            {
                markup = new MarkupDocument(this);
            }

            return markup;
        }

        /// <summary>
        /// Gets the section markup.
        /// </summary>
        public ProjectSectionMarkup GetSectionMarkup()
        {
            if (this.projectSectionMarkup == null)
            {
                this.projectSectionMarkup = new ProjectSectionMarkup(this);
            }

            return this.projectSectionMarkup;
        }

        /// <summary>
        /// Gets an archived markup document.
        /// </summary>
        /// <param name="archiver">The archiver name.</param>
        /// <param name="date">The date the markup was archived.</param>
        /// <returns>
        /// A class representing a markup document.
        /// </returns>
        public virtual MarkupDocument GetArchivedMarkup(string archiver, DateTime date)
        {
            // Each call returns a new instance, so its content is fetched from the database again.
            return new MarkupDocument(this) { IsArchived = true, Archiver = archiver, Date = date };
        }

        /// <summary>
        /// Refreshes section details
        /// </summary>
        public void Refresh()
        {
            bool refreshChecklist;
            int stylesheetId;
            // The fields are passed as out arguments, so any values set locally since the last
            // load are discarded.
            ProjectSectionDalc.GetInfo(this.Id, this.Project, out title, out format, out styleFlag, out baseDocId, out refreshChecklist, out stylesheetId);

            needReapplyChecklist = refreshChecklist;
            styleSheetId = stylesheetId;
        }

        /// <summary>
        /// Returns the section content
        /// </summary>
        /// <returns>
        /// The current content
        /// </returns>
        public override string GetContent()
        {
            // An empty string counts as not loaded: after SetContent("") the next read goes back
            // to the database.
            if (string.IsNullOrEmpty(content))
            {
                content = ProjectSectionDalc.GetContent(this.Project.GetId(), this.Id);
                // With no stored project content, the base document's text is used. Unlike
                // GetTags, a missing base document is not caught here.
                if (string.IsNullOrEmpty(content))
                {
                    // load the default section
                    BaseDocumentSection baseDocSection = BaseDocuments.GetBaseDocument(this.GetBaseDocumentID()).GetSection(this.Id);
                    content = baseDocSection.GetContent();
                }
            }

            return content;
        }

        /// <summary>
        /// Retrieves the binary data for this section.
        /// </summary>
        /// <returns>Blob of data</returns>
        public override byte[] GetContentasByteArray()
        {
            return ProjectSectionDalc.GetContentasByteArray(this.Project, this);
        }

        /// <summary>
        /// Gets the spacing to use when calculating the display number for this
        /// section.
        /// </summary>
        protected override SectionNumberSpacing GetDisplayNumberSpacing()
        {
            // Only this method tolerates a null Project; the others dereference it directly.
            if (this.Project != null)
            {
                return this.Project.GetSectionNumberSpacing();
            }

            return SectionNumberSpacing.None;
        }

        /// <summary>
        /// Gets the last modified date of a project section.
        /// </summary>
        /// <returns>A date.</returns>
        public override DateTime GetLastModifiedDate()
        {
            return ProjectSectionDalc.GetLastModifiedDate(this.Project.GetId(), this.Id, this.GetBaseDocumentID());
        }

        /// <summary>
        /// Gets the style flag
        /// </summary>
        /// <returns>Style Flag</returns>
        public virtual int GetStyleFlag()
        {
            // -1 means not loaded yet; a -1 from the database causes a Refresh on every call.
            if (styleFlag == -1)
            {
                this.Refresh();
            }

            return styleFlag;
        }

        /// <summary>
        /// Adds the section tag as BaseDocumentSection does, as an unselected project tag. Like
        /// there, a second call on the same collection throws on the duplicate id.
        /// </summary>
        public override ITag AddDefaultTag(TagCollection collection)
        {
            string sectionTitle = this.GetShortTitle();
            ProjectTag tag = new ProjectTag(collection, Tag.DefaultSectionTagId, Tag.DefaultParentTagId, sectionTitle,
                0, ProjectTagSelection.Unselected, SelectionOrigin.Unknown);
            tag.ExtendedValue = string.Format("{0} - {1}", Tag.DefaultTagExtendedValuePrefix, sectionTitle);
            collection.Add(tag);

            return tag;
        }

        /// <summary>
        /// Gets the section tags.
        /// </summary>
        /// <returns>
        /// A TagCollection containing the section tags.
        /// </returns>
        public override TagCollection GetTags()
        {
            if (tags == null)
            {
                // The collection is cached, so later changes in the database are not seen until
                // SetTags replaces it.
                tags = ProjectSectionDalc.GetTags(this);

                // if No Tags are tied to this section, we may need to retrieve them from the Master Document. Only page
                // markups contain tags.
                if (tags.Count == 0 && this.GetBaseDocumentID() > 0)
                {
                    // An empty project tag list with a base document ID above 0 is filled with
                    // copies of the base document's tags as ProjectTags. These copies reach the
                    // database only through StoreTags.
                    BaseDocument baseDoc;

                    try
                    {
                        baseDoc = BaseDocuments.GetBaseDocument(this.GetBaseDocumentID());
                    }
                    catch (BaseDocumentNotFoundException)
                    {
                        // The empty collection stays cached, so later calls do not retry the base
                        // document.
                        return tags;
                    }

                    foreach (BaseDocumentTag baseDocTag in baseDoc.GetSection(Id).GetTags())
                    {
                        ProjectTag projectTag = new ProjectTag(tags, baseDocTag);
                        tags.Add(projectTag);
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// Action to perform when a section is copied
        /// </summary>
        /// <param name="newNumber">Section Number that will be assigned to the copy</param>
        /// <param name="newName">Section Title that will be assigned to the copy</param>
        public virtual void SaveAs(string newNumber, string newName)
        {
            // This local title only names the copy; this section's own title is unchanged.
            string title = BuildSectionTitle(newNumber, newName);
            ProjectSectionDalc.SaveAs(this.Project.GetId(), this.Id, GetSectionIdFromDisplayNumber(newNumber), title, EspecsApplicationSettings.AuthorName);
        }

        /// <summary>
        /// Selects a set of tags programmatically. Selections are made whether or not the associated section is present.
        /// </summary>
        /// <param name="tagsToSelect">
        /// TagCollection who's items are to be programmatically selected.
        /// </param>
        public void SelectTags(TagCollection tagsToSelect, SelectionOrigin source)
        {
            TagCollection existingTags = GetTags();

            Tag temp;

            foreach (Tag t in tagsToSelect)
            {
                // Tags that this section does not contain are skipped without error.
                if (existingTags.TryGetTag(t.Id, out temp))
                {
                    ProjectTag pTag = temp as ProjectTag;

                    // Throwing here leaves tags that were earlier in the loop already selected.
                    if (pTag == null)
                    {
                        throw new Exception("ProjectSection.SelectTags expected ProjectTag but got null or something else");
                    }

                    pTag.SetSelected(true, source);
                }
            }
        }

        /// <summary>
        /// Action to perform when setting the content
        /// </summary>
        /// <param name="content">String representing the content</param>
        public override void SetContent(string content)
        {
            this.content = content;
        }

        /// <summary>
        /// Sets the legacy content from a file.
        /// </summary>
        /// <param name="fileName">The path to the file containing the legacy content.</param>
        public virtual void SetLegacyContentFromFile(string fileName)
        {
            // Only the property is set; StoreLegacyContent writes it to the database.
            LegacyContent = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// Sets the published content from a file.
        /// </summary>
        /// <param name="fileName">The path to the file containing the published content.</param>
        public virtual void SetPublishedContentFromFile(string fileName)
        {
            // ReadAllText detects the encoding from a byte order mark and otherwise assumes UTF-8.
            // StorePublishedContent writes the result.
            var content = File.ReadAllText(fileName);
            PublishedContent = content;
        }

        /// <summary>
        /// Sets the tags collection to the specified set.
        /// </summary>
        /// <param name="newTags">The collection of tags to use</param>
        public override void SetTags(TagCollection newTags)
        {
            tags = newTags;
        }

        /// <summary>
        /// Determines whether this section is called for.
        /// </summary>
        public bool IsCalledFor()
        {
            return ProjectSectionDalc.IsSectionCalledFor(this);
        }

        /// <summary>
        /// Determines whether this Project Section is saved or not.
        /// </summary>
        public bool IsSaved()
        {
            return ProjectSectionDalc.IsSaved(this);
        }

        /// <summary>
        /// Gets the keynote status of this section.
        /// </summary>
        public override SectionKeynoteStatus GetKeynoteStatus()
        {
            if (!KeynoteStatus.HasValue)
            {
                // Read from the database once per instance; later calls use the cached value.
                this.KeynoteStatus = ProjectSectionDalc.GetKeynoteStatus(this);
            }

            return this.KeynoteStatus.Value;
        }

        /// <summary>
        /// Sets the keynote status of the section.
        /// </summary>
        public override void StoreKeynoteStatus(SectionKeynoteStatus status)
        {
            // The cache is updated before the database write, so if the write throws, the cache
            // holds an unsaved status.
            this.KeynoteStatus = status;
            ProjectSectionDalc.StoreKeynoteStatus(this, status);
        }

        /// <summary>
        /// Action to perform when storing the content
        /// </summary>
        public override void StoreContent()
        {
            // Stores without publishing and without updating section edits.
            this.StoreContent(false);
        }

        /// <summary>
        /// Saves the content to the database
        /// </summary>
        /// <param name="publish">True if you want to publish the section</param>
        public virtual void StoreContent(bool publish)
        {
            this.StoreContent(publish, false);
        }

        /// <summary>
        /// Saves the content to the database
        /// </summary>
        /// <param name="publish">True if you want to publish the section</param>
        public virtual void StoreContent(bool publish, bool updateSectionEdits)
        {
            // GetContent can fall back to base document text, so storing an unedited section
            // writes that text. The published copy is the same string when publish is true,
            // otherwise null. GetStyleFlag may call Refresh.
            string sectionContent = GetContent();
            ProjectSectionDalc.StoreContent(this.Project.GetId(), this.GetNormalizedNumber(), this.Project.GetBaseDocument().Id, sectionContent, (publish ? sectionContent : null), this.GetStyleFlag(), this.Project.GetStyleSheetID(), updateSectionEdits);

            if (publish)
            {
                // Published is raised only after the store call returns; if it throws, no event is
                // raised.
                OnPublished();
            }
        }

        /// <summary>
        /// Called when the section is published.
        /// </summary>
        protected virtual void OnPublished()
        {
            if (this.Published != null)
            {
                // Handlers run synchronously on the calling thread before StoreContent returns.
                Published(this, new EventArgs());
            }
        }

        /// <summary>
        /// Saves the legacy content to the database.
        /// </summary>
        public virtual void StoreLegacyContent()
        {
            // Reading NeedReapplyChecklist or a -1 style flag can call Refresh, which overwrites
            // title, format, style flag and base document ID before the write.
            ProjectSectionDalc.StoreLegacyContent(this.Project.GetId(), this.GetNormalizedNumber(), this.Project.GetBaseDocument().Id, this.LegacyContent, GetStyleFlag(), this.Project.GetStyleSheetID(), this.PageCount, this.NeedReapplyChecklist);
        }

        /// <summary>
        /// Saves the published content to the database.
        /// </summary>
        public virtual void StorePublishedContent()
        {
            // PublishedContent and PageCount must be set before this call. Published is raised
            // whenever the store call returns.
            ProjectSectionDalc.StorePublishedContent(this.Project.GetId(), this.GetNormalizedNumber(), this.PublishedContent, this.PageCount);
            this.OnPublished();
        }

        /// <summary>
        /// Action to perform when storing the tags
        /// </summary>
        public override void StoreTags()
        {
            // Tags that were never loaded or set are not stored, so an untouched section leaves
            // the database tags as they are.
            if (tags == null)
            {
                return;
            }

            ProjectSectionDalc.StoreTags(this.Project.GetId(), this.Id, tags);
        }

        public virtual void UpdateTags(List<Int32> deletedTagIds)
        {
            // Passes whatever collection is cached, including null if neither GetTags nor SetTags
            // has run. deletedTagIds lists tags removed since loading.
            ProjectSectionDalc.UpdateTags(this.Project.GetId(), this.Id, tags, deletedTagIds);
        }

        /// <summary>
        /// Forces this section to be stored in the Section table without markup and should only be
        /// called after AssignToProject is called
        /// </summary>
        public virtual void StoreInProject()
        {
            // GetTitle and StyleSheetID may call Refresh while the arguments are evaluated.
            ProjectSectionDalc.StoreSectionInProject(
                this.Project.GetId(),
                this.GetNormalizedNumber(),
                this.Project.GetBaseDocument().Id,
                this.GetTitle(),
                this.MajorVersion,
                this.MinorVersion,
                this.GetBaseDocumentID(),
                this.FormatVersion,
                this.StyleSheetID);

        }

        /// <summary>
        /// Determines whether checklist tags will be out of sync with respect to the base document,
        /// in the event the tags in this section are imported into a newer version of the master.
        /// </summary>
        public bool IsChecklistUpdateNeeded()
        {
            return ProjectSectionDalc.IsChecklistUpdateNeeded(this);
        }

        /// <summary>
        /// Retrieves the section origin, which indicates the source of markup content.
        /// </summary>
        public override SectionOrigin GetOrigin()
        {
            return ProjectSectionDalc.GetOrigin(this);
        }

        /// <summary>
        /// Updates the section tags from the page markup based on which tags are
        /// called off.
        /// </summary>
        public void UpdateChecklistFromBindings()
        {
            ProjectSectionDalc.UpdateProjectTagsFromCalloffs(this);
        }

        /// <summary>
        /// Gets the next paragraph id that should be used for this section.
        /// </summary>
        public string GetNextParagraphId()
        {
            if (this.nextParagraphId == null)
            {
                // Read once from the database and then cached; SetNextParagraphID changes only the
                // cache.
                this.nextParagraphId = ProjectSectionDalc.GetNextParagraphId(this.project.GetId(), this.Id);
            }

            return this.nextParagraphId;
        }

        /// <summary>
        /// Sets the next paragraph id for this section.
        /// </summary>
        /// <param name="id">The next paragraph ID.</param>
        public void SetNextParagraphID(string id)
        {
            this.nextParagraphId = id;
        }

        /// <summary>
        /// Stores the next paragraph id.
        /// </summary>
        public void StoreNextParagraphId()
        {
            // Nothing is written if the ID was never read or set.
            if (this.nextParagraphId != null)
            {
                ProjectSectionDalc.StoreNextParagraphId(this.project.GetId(), this.Id, this.nextParagraphId);
            }
        }

    }
}
