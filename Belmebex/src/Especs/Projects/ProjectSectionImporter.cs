namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// An importer which is used to import project level sections.
	/// </summary>
	public class ProjectSectionImporter : IEspecsSectionImporter
	{
		private Project project;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="project">A <see cref="Project"/></param>
		public ProjectSectionImporter(Project project)
		{
			this.project = project;
		}
		/// <summary>
		/// Imports the given section.
		/// </summary>
		/// <param name="section">A <see cref="IEspecsSection"/>.</param>
		public void ImportSection(IEspecsSection section)
		{
			// The cast requires the given section to be a Section; any other IEspecsSection throws
			// InvalidCastException.
			this.project.ImportSection((Section)section, section.StyleFlag.ToString());
		}
	}
}
