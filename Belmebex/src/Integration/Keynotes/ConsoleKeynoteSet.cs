using Belmebex.Especs.Projects;
using Belmebex.Integration.Keynotes.Dalc;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Read-only view of a project's keynotes for the CAD console. Only the selected keynotes
	/// stored with the project are loaded; sections are not checked out, and no keynote can be
	/// changed through this set.
	/// </summary>
	public class ConsoleKeynoteSet : ProjectKeynoteSet
	{
		/// <summary>
		/// Creates the console view of the given project's keynotes.
		/// </summary>
		/// <param name="project">The project.</param>
		public ConsoleKeynoteSet(Project project)
			: base(project)
		{
		}

		/// <summary>
		/// Always false: the console only shows keynotes.
		/// </summary>
		public override bool CanModifyKeynotes(long sectionID, out string message)
		{
			message = "The keynotes shown in the console are read-only.";
			return false;
		}

		/// <summary>
		/// Loads the selected keynotes stored for the section. Unlike the project set, this takes
		/// no checkout and never generates keynotes from the master, so a section without stored
		/// keynotes stays empty.
		/// </summary>
		/// <param name="sectionId">The section ID; -2 for the annotations.</param>
		protected override void LoadKeynotesForSection(long sectionId)
		{
			ProjectKeynoteDalc.GetProjectKeynotes(this, sectionId, true);
		}
	}
}
