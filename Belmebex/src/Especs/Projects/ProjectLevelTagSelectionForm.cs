/*
 * Dialog that lets the user check or uncheck a project's project-level tags in a tree, then save
 * and apply them. The tree view holds the Project reference; the form's Project property reads it
 * from there and refreshes the title whenever it is set. OK stores and then applies the tags
 * before closing with DialogResult.OK. Cancel closes through the form's CancelButton without
 * storing anything.
 */
using System;
using System.Windows.Forms;
using Belmebex.Base.Forms;

namespace Belmebex.Especs.Projects
{
    public partial class ProjectLevelTagSelectionForm : PersistentForm
    {
        private const string TitlePrefix_Ufgs    = "Project Tailoring Options";
        private const string TitlePrefix_Default = "Project Tags";

        /// <summary>
        /// Ctor.
        /// </summary>
        public ProjectLevelTagSelectionForm( int projectID )
            : this( Projects.GetProject( projectID ) )
        { }

        /// <summary>
        /// Ctor.
        /// </summary>
        public ProjectLevelTagSelectionForm( Project project )
        {
            InitializeComponent();

            // Don't do this until after the form is initialized.
            // projectLevelTagTreeView1 may not be available otherwise.
            this.projectLevelTagTreeView1.Project = project;
            // Runs after the tree has its project, so the title shows the project name, or
            // "Project not set" when project is null.
            SetTitle();
        }

        public string TitlePrefix
        {
            get
            {
                var doc = ( Project == null ) ? null : Project.GetBaseDocument();

                // Base documents with an Id from 800 through 899 inclusive get TitlePrefix_Ufgs;
                // no project, no base document or any other Id gives TitlePrefix_Default.
                if( doc != null && 800 <= doc.Id && doc.Id <= 899 )
                    return TitlePrefix_Ufgs;

                return TitlePrefix_Default;
            }
        }

        private void SetTitle()
        {
            this.Text = String.Format( "{0} - {1}",
                TitlePrefix, ( (Project == null) ? "Project not set" : Project.GetName() ) );
        }

        public Project Project
        {
            get { return projectLevelTagTreeView1.Project; }
            set
            {
                projectLevelTagTreeView1.Project = value;
                SetTitle();
            }
        }

        private void buttonOK_Click( object sender, EventArgs e )
        {
            Cursor = Cursors.WaitCursor;
            // Tags are stored before they are applied, and both calls need Project to be set.
            Project.StoreProjectLevelTags();
            Project.ApplyProjectLevelTags();
            Cursor = Cursors.Default;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonSelectAll_Click( object sender, EventArgs e )
        {
            projectLevelTagTreeView1.CheckAllNodes( true );
        }

        private void buttonUnselectAll_Click( object sender, EventArgs e )
        {
            projectLevelTagTreeView1.CheckAllNodes( false );
        }
    }
}
