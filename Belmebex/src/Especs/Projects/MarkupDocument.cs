using System;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Represents a markup document.
    /// </summary>
    public class MarkupDocument
    {
        string content;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkupDocument" /> class.
        /// </summary>
        /// <param name="projectSection">The project section that contains this markup document.</param>
        public MarkupDocument(ProjectSection projectSection)
        {
            // A new document defaults to the current Windows user and local time and is not
            // archived. An archived one needs Date and Archiver set before content is loaded.
            Section = projectSection;
            IsModified = false;
            Author = Environment.UserName;
            Date = DateTime.Now;
            IsArchived = false;
            Archiver = string.Empty;
        }

        /// <summary>
        /// Gets the <see cref="ProjectSection" /> that contains this markup document.
        /// </summary>
        public ProjectSection Section { get; private set; }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the archiver.
        /// </summary>
        public string Archiver { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this markup document is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this markup document is archived; otherwise, <c>false</c>.
        /// </value>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this Markup Document is modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this document is modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsModified { get; set; }

        /// <summary>
        /// Updates this instance in the database.
        /// </summary>
        public void Update()
        {
            // Nothing is written until content has been loaded or set and IsModified is true.
            // SetContent does not set IsModified, so callers must set it.
            if (content == null || !IsModified)
            {
                return;
            }

            MarkupDocumentDalc.StoreMarkup(this);
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <returns></returns>
        public string GetContent()
        {
            // Content is read from the database once and then cached; a null result from the
            // database is retried on the next call.
            if (content == null)
            {
                if (IsArchived)
                {
                    // Archived copies are looked up by section, project, Date and Archiver, so
                    // changing Date or Archiver after loading does not reload the content.
                    content = MarkupDocumentDalc.GetArchivedMarkupContent(this.Section.Id, this.Section.Project.GetId(), this.Date, this.Archiver);
                }
                else
                {
                    content = MarkupDocumentDalc.GetMarkupContent(this.Section.Id, this.Section.Project.GetId());
                }
            }

            return content;
        }

        /// <summary>
        /// Sets the content.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetContent(string value)
        {
            // This replaces the cached content only; Update writes it only when IsModified is also
            // true.
            content = value;
        }
    }
}
