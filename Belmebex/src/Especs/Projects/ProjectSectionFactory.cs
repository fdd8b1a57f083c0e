using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Defines a ProjectSectionFactory which may be used for creating empty section
	/// instances by the <see cref="SectionImporter"/>.
	/// </summary>
	public class ProjectSectionFactory : IEspecsSectionFactory
	{
		#region constructors
		/// <summary>
		/// Creates a new ProjectSectionFactory instance.
		/// </summary>
		/// <param name="project">the target project instance for which to create new sections</param>
		public ProjectSectionFactory(Project project)
		{
			this.Project = project;
		}
		#endregion

		#region properties
		/// <summary>
		/// Accesses the target project.
		/// </summary>
		protected Project Project
		{
			get;
			private set;
		}
		#endregion

		#region methods
		/// <summary>
		/// Implements <see cref="IEspecsSectionFactory"/> for <see cref="Project"/>
		/// </summary>
		/// <param name="number">the section number, cannot be null or empty</param>
		/// <param name="name">the section name, cannot be null or empty</param>
		/// <param name="release">unused (project level sections do not have releases)</param>
		/// <param name="revision">unused (project level sections do not have revisions)</param>
		/// <returns>the new section instance</returns>
		public IEspecsSection CreateSection(string number, string name, string release, string revision)
		{
			// The section ID is derived from the display number; release and revision are ignored
			// because project sections have neither.
			long sectionId = Section.GetSectionIdFromDisplayNumber(number);
			string sectionTitle = Section.BuildSectionTitle(number, name);

			BaseDocument docInfo = this.Project.GetBaseDocument();
			int baseDocId = docInfo.Id;

			// New sections take the format of the project's base document.
			return new ProjectSection(this.Project, sectionId, sectionTitle, baseDocId)
				{
					Format = docInfo.GetFormat(),
				};
		}
		#endregion
	}
}
