/*
 * Section import dialog bound to one project: after designer setup, the constructor copies that
 * project's current sections into the base form's ExistingSections.
 */
using System.Windows.Forms;
using Belmebex.Especs.Projects;

namespace Belmebex.Especs.Projects
{
	public class ProjectSectionImportForm : SectionImportForm
	{
		private System.ComponentModel.IContainer components;

		public ProjectSectionImportForm(Project project)
		{
			InitializeComponent();
			this.Project = project;

			// project must be non-null; its sections are read only once here.
			foreach (var existingSection in this.Project.GetSections())
			{
				this.ExistingSections.Add(existingSection);
			}
		}

		protected Project Project
		{
			get;
			private set;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "ProjectSectionImportForm";
		}
	}
}
