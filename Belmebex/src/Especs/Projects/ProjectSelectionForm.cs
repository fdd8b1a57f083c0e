using System;
using System.Drawing;
using System.Windows.Forms;

using Belmebex.Utilities;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Provides a mechanism for selecting an existing project.
    /// </summary>
    public partial class ProjectSelectionForm : Belmebex.Base.Forms.HelpEnabledForm
    {
        /// <summary>
        /// Initializes a new instance of the ProjectSelectionForm class.
        /// </summary>
        public ProjectSelectionForm() : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectSelectionForm class.
        /// </summary>
        /// <param name="initialClient">
        /// The name of the initial client select.
        /// </param>
        public ProjectSelectionForm(string initialClient)
            : this(initialClient, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectSelectionForm class.
        /// </summary>
        /// <param name="initialClient">
        /// The name of the initial client to select.
        /// </param>
        /// <param name="initialProject">
        /// The name of the initial project to select.
        /// </param>
        public ProjectSelectionForm(string initialClient, string initialProject)
        {
            InitializeComponent();
            // The help file is expected in the same directory as the executing assembly.
            this.HelpFilePath = DirectoryGetter.GetExecutingDirectory() + @"\RevitPlug-in.chm";

            // Clients must be filled first, because PopulateProjects reads the selected client.
            // With no matching client, the project list stays empty. PopulateProjects runs after
            // this, so it decides which project ends up selected.
            PopulateClients(initialClient);
            PopulateProjects(initialProject);
        }

        /// <summary>
        /// Gets the selected project.
        /// </summary>
        /// <value>
        /// The selected project, or null if no selection was made.
        /// </value>
        public Project SelectedProject
        {
            get
            {
                Project project = null;

                // After Cancel this returns null even if a row is highlighted, so callers need not
                // check DialogResult themselves.
                if (listBoxProjects.SelectedItem != null && DialogResult != DialogResult.Cancel)
                {
                    project = listBoxProjects.SelectedItem as Project;
                }

                return project;
            }

        }

        /// <summary>
        /// Get a reference to the list of projects
        /// </summary>
        protected ListBox ProjectList
        {
            get
            {
                return listBoxProjects;
            }
        }

        /// <summary>
        /// Make the current project selection, i.e. exit the dialog.
        /// </summary>
        protected void MakeSelection()
        {
            // Setting DialogResult ends a modal ShowDialog; Close also covers the form when shown
            // modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PopulateClients(string initialSelection)
        {
            listBoxClients.Items.Clear();

            foreach (Client c in Clients.GetClients())
            {
                listBoxClients.Items.Add(c);

                // Matching ignores case through ToUpper. If several names match, the last one
                // stays selected. A null initialSelection throws NullReferenceException.
                if (initialSelection.ToUpper() == c.Name.ToUpper())
                {
                    listBoxClients.SelectedItem = c;
                }
            }
        }

        /// <summary>
        /// Make sure we're enabled when the form finishes loading
        /// </summary>
        private void ProjectSelectionForm_Load(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void listBoxClients_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new client discards any previous project choice, so OK stays disabled until a
            // project is picked again.
            PopulateProjects(string.Empty);
            EnableControls();
        }

        private void PopulateProjects(string initialSelection)
        {
            listBoxProjects.Items.Clear();

            if (listBoxClients.SelectedItem != null)
            {
                foreach (Project p in (listBoxClients.SelectedItem as Client).GetProjects())
                {
                    listBoxProjects.Items.Add(p);

                    // Same case-insensitive rule as for clients; a null initialSelection throws
                    // here too.
                    if (initialSelection.ToUpper() == p.GetName().ToUpper())
                    {
                        listBoxProjects.SelectedItem = p;
                    }
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            MakeSelection();
        }

        /// <summary>
        /// Dynamically enable/disable controls as appropriate
        /// </summary>
        private void EnableControls()
        {
            // SelectedProject also checks DialogResult, so OK is enabled only while a project row
            // is selected and the dialog is not cancelled.
            buttonOK.Enabled = SelectedProject != null;
        }

        private void listBoxProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void listBoxProjects_DoubleClick(object sender, EventArgs e)
        {
            // Determine if the user double clicked on a row in the list box. If so we select that item
            Point p = new Point();
            // Cursor.Position is in screen coordinates and must be converted to list box client
            // coordinates before hit-testing.
            p = Cursor.Position;
            p = listBoxProjects.PointToClient(p);
            // A double-click on the empty area below the last item gives NoMatches and does not
            // close the dialog.
            if (listBoxProjects.IndexFromPoint(p) != ListBox.NoMatches)
            {
                this.MakeSelection();
            }
        }

    }
}
