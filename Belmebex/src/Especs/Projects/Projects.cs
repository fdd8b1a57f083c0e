using System.Collections.Generic;
using Belmebex.ErrorHandling;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Object wrapper class for encapsulating interaction with the old procedural
    /// interface for the project methods.
    /// </summary>
    public static class Projects
    {
        /// <summary>
        /// Get the associated project object by name, without checking if the project exists.  If
        /// the project does not exist, a null will be returned.
        /// </summary>
        /// <param name="projectName"></param>
        public static Project GetProject(string projectName)
        {
            // The project is loaded at once so that a missing name shows up here as null instead
            // of failing later on first use.
            Project p = new Project(projectName);
            try
            {
                p.Refresh();
            }
            catch (Belmebex.ErrorHandling.ProjectNotFoundException)
            {
                // Only ProjectNotFoundException is turned into null; any other database error
                // still propagates.
                return null;
            }
            return p;
        }

        /// <summary>
        /// Get the associated project object by id without checking if the project exists.
        /// If the project does not exist, a null will be returned.
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static Project GetProject(int projectId)
        {
            Project p = new Project(projectId);
            try
            {
                // With an id and an empty name, NeedLoadProperties stays true until Refresh fills
                // the name.
                p.Refresh();
            }
            catch (Belmebex.ErrorHandling.ProjectNotFoundException)
            {
                return null;
            }
            return p;
        }

        /// <summary>
        /// Get the collection of all projects.
        /// </summary>
        /// <returns></returns>
        public static ProjectCollection GetProjects()
        {
            return ProjectDalc.GetProjects();
        }

        /// <summary>
        /// Get the collection of projects for the given client.
        /// </summary>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public static ProjectCollection GetProjects(string clientName)
        {
            return ProjectDalc.GetProjects(clientName);
        }

        /// <summary>
        /// Display a form for choosing a project
        /// </summary>
        /// <returns></returns>
        public static Project ChooseProject()
        {
            ProjectSelectionForm selectionForm = new ProjectSelectionForm();
            // The dialog result is ignored; whether the user cancelled can only be told from what
            // SelectedProject holds.
            selectionForm.ShowDialog();

            return selectionForm.SelectedProject;
        }

        /// <summary>
        /// Display a form for choosing a project using the set initial selection
        /// </summary>
        /// <param name="initialSelection"></param>
        /// <returns></returns>
        public static Project ChooseProject(Project initialSelection)
        {
            // A null initial project opens the dialog with no preselection instead of throwing.
            ProjectSelectionForm selectionForm = (initialSelection == null)
                ? new ProjectSelectionForm()
                : new ProjectSelectionForm(initialSelection.GetClientName(), initialSelection.GetName());

            selectionForm.ShowDialog();

            return selectionForm.SelectedProject;
        }

        /// <summary>
        /// Display project selection based on a given client
        /// </summary>
        /// <param name="initialClient"></param>
        /// <returns></returns>
        public static Project ChooseProject(Client initialClient)
        {
            ProjectSelectionForm selectionForm = new ProjectSelectionForm(initialClient.Name);
            selectionForm.ShowDialog();

            return selectionForm.SelectedProject;
        }

        /// <summary>
        /// Remove a project from the database.
        /// </summary>
        /// <param name="projectId">Id of project to delete.</param>
        public static void DeleteProject(int projectId)
        {
            ProjectDalc.DeleteProject(projectId);
        }

        /// <summary>
        /// Create a project from the given parameters
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNumber"></param>
        /// <param name="clientName"></param>
        /// <param name="baseDocumentId"></param>
        /// <param name="projectParams"></param>
        public static Project CreateProject(string projectName, string projectNumber, string clientName, int baseDocumentId, ProjectParameters projectParams)
        {
            return ProjectDalc.CreateProject(projectName, projectNumber, clientName, baseDocumentId, projectParams);
        }

        /// <summary>
        /// Copies a project with the new name and new project number.
        /// </summary>
        /// <param name="projectId">Id of project to get.</param>
        /// <param name="newProjectName">Name for new project.</param>
        /// <param name="newProjectNumber">Project number for new project.</param>
        /// <param name="copySections">whether to copy sections</param>
        /// <param name="copyMarkup">whether to copy markup sections</param>
        /// <param name="copyManual">whether to copy manual</param>
        /// <param name="copyNotes">whether to copy notes</param>
        /// <param name="copyFiles">whether to copy fiels</param>
        public static void CopyProject(int projectId, string newProjectName, string newProjectNumber, bool copySections,
            bool copyMarkup, bool copyManual, bool copyNotes, bool copyFiles)
        {
            ProjectDalc.CopyProject(projectId, newProjectName, newProjectNumber, copySections,
                copyMarkup, copyManual, copyNotes, copyFiles);
        }

        public static int GetAllProjectSectionCount()
        {
            return ProjectDalc.GetAllProjectSectionCount();
        }

        public static List<string> GetTemplateProjectsCompatibleWith(string projectName, MasterFormat projectFormat)
        {
            return ProjectDalc.GetTemplateProjectsCompatibleWith(projectName, projectFormat);
        }

        public static List<string> GetReferenceProjectsCompatibleWith(string projectName, MasterFormat projectFormat)
        {
            return ProjectDalc.GetReferenceProjectsCompatibleWith(projectName, projectFormat);
        }

        public static int GetProjectIntProperty(int projectID, string propname)
        {
            string returnVal = ProjectDalc.GetProjectProperty(projectID, propname);

            // empty return value then return default value of -1.
            if (returnVal == string.Empty)
            {
                // An empty property gives -1; other text goes through OurConvert.ToInt and is not
                // checked here.
                return -1;
            }

            return Belmebex.Utilities.OurConvert.ToInt(returnVal);
        }

        public static string GetProjectStringProperty(int projectID, string propname)
        {
            return ProjectDalc.GetProjectProperty(projectID, propname);
        }

        /// <summary>
        /// Returns the value of a property
        /// </summary>
        public static bool GetProjectBoolProperty(int projectID, string propname)
        {
            string value = ProjectDalc.GetProjectProperty(projectID, propname);

            // Only "" and "0" mean false, so any other stored text, such as "false", reads as
            // true.
            if (value == "" || value == "0")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static void SetProjectProperty(int projectID, string propname, string value)
        {
            ProjectDalc.SetProjectProperty(projectID, propname, value);
        }

    }
}
