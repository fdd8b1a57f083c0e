using System;
using System.Linq;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Represents project section markup as a first class entity unto itself, but
	/// still takes advantage of all section behaviors already defined.
	/// </summary>
	public class ProjectSectionMarkup : ProjectSection
	{
		/// <summary>
		/// Cached markup; null means it has not been loaded yet.
		/// </summary>
		private String content;

		/// <summary>
		/// Constructs a new <c>ProjectSectionMarkup</c>.
		/// </summary>
		/// <param name="section">project section for which to create markup</param>
		public ProjectSectionMarkup(ProjectSection section) :
			base(section.Project, section.Id, section.GetTitle(), section.GetBaseDocumentID())
		{
			this.Date = DateTime.Now;
			this.IsArchived = false;
			this.Archiver = String.Empty;
		}

		/// <summary>
		/// Gets or sets the date associated with this section markup.
		/// </summary>
		public DateTime Date 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Gets or sets the name of the user responsibe for saving this markup.
		/// </summary>
		public String Archiver 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Gets or sets whether or not this markup is archived.
		/// </summary>
		public Boolean IsArchived 
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Overrides <see cref="ProjectSection.GetContent"/>, which caches markup from section content.
		/// </summary>
		/// <returns>the string containing markup for this project section</returns>
		public override String GetContent()
		{
			// Loaded once per instance. Changing IsArchived, Date or Archiver after the first call
			// does not reload the content.
			if (this.content == null)
			{
				if (IsArchived)
				{
					// Archived markup is looked up by Date and Archiver as well, so both must
					// match the stored archive entry.
					this.content = MarkupDocumentDalc.GetArchivedMarkupContent(this.Id, this.Project.GetId(), this.Date, this.Archiver);
				}
				else
				{
					this.content =  MarkupDocumentDalc.GetMarkupContent(this.Id, this.Project.GetId());
				}
			}
			return this.content;
		}
	}
}
