using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belmebex.Especs.Dalc;
using Belmebex.Especs.Projects.Dalc;

using Belmebex.Integration.Assemblies;
using Belmebex.Integration.Bindings;
using Belmebex.Integration.Keynotes;
using Belmebex.Integration.SectionRefresh;

namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Project fields are filled lazily: id -1 or an empty name, number, client or base document
    /// makes the getters reload the whole record through Refresh.
    /// </summary>
    public class Project : IComparable<Project>, IEquatable<Project>
    {
        BaseDocument baseDoc;
        string clientName;
        ProjectKeynoteSet keynotes;
        ConsoleKeynoteSet consoleKeynotes;
        int id;
        string name;
        string projectNumber;
        ProjectParameters projectParameters;

        // Constructors
        internal Project()
            : this(-1)
        {
        }

        internal Project(string projectName)
            : this(-1, string.Empty, projectName, string.Empty)
        {
        }

        internal Project(int projectId)
            : this(projectId, string.Empty, string.Empty, string.Empty)
        {
        }

        // Master constructor - data comes straight from DB
        internal Project(int projectId, string client, string projectName, string projectNumber)
        {
            this.id = projectId;
            this.clientName = client;
            this.name = projectName;
            Number = projectNumber;
        }

        #region Public Methods

        /// <summary>
        /// Gets whether any of the required project parameters are missing and will prevent
        /// export from working.
        /// </summary>
        /// <returns>true when any required values are missing; otherwise false.</returns>
        public bool AreAnyRequiredValuesMissing
        {
            get
            {
                ProjectParameters pp = this.ProjectParameters;
                // Missing means a blank number, country or state, or any of the three enumerations
                // still Undefined; export is blocked if any one of these holds.
                return String.IsNullOrWhiteSpace(this.Number) ||
                    pp.BuildingType == BuildingType.Undefined || pp.LeedLevel == LeedLevel.Undefined ||
                     pp.ConstructionBudget == ConstructionBudget.Undefined ||
                     String.IsNullOrWhiteSpace(pp.ProjectCountry) || String.IsNullOrWhiteSpace(pp.ProjectState);
            }
        }

        /// <summary>
        /// Gets the Project name.
        /// </summary>
        public string Name
        {
            get { return GetName(); }
        }

        /// <summary>
        /// Gets or sets the project number.
        /// </summary>
        public string Number
        {
            get
            {
                if (string.IsNullOrEmpty(projectNumber))
                {
                    // Reading the number can reach the database, and if the project has no number
                    // stored, every read reloads again.
                    Refresh();
                }
                return projectNumber;
            }
            set { projectNumber = value; }
        }

        public ProjectLevelTagCollection ProjectLevelTags { get; set; }

        public ProjectParameters ProjectParameters
        {
            get { return GetProjectParameters(); }
            set { projectParameters = value; }
        }

        public virtual void ChangeClient(string newClientName)
        {
            ProjectDalc.ChangeProjectClient(GetId(), newClientName);

            clientName = newClientName;
        }

        /// <summary>
        /// Checks a section back in, removing it's checkout flag.
        /// </summary>
        /// <param name="sectionId">
        /// ID of the section to check back in.
        /// </param>
        public void CheckInSection(long sectionId, SectionCheckoutType checkoutType)
        {
            ProjectSectionDalc.CheckInSection(GetId(), sectionId, checkoutType);
        }

        public int GetId()
        {
            // An id of -1 or an empty name reloads the record, so Projects created by name get
            // their id on first use.
            if (this.NeedLoadProperties())
            {
                this.Refresh();
            }
            return id;
        }

        /// <summary>
        /// Gets the project keynote set.
        /// </summary>
        /// <returns>The keynote set.</returns>
        public virtual ProjectKeynoteSet GetKeynotes()
        {
            if (keynotes == null)
            {
                keynotes = new ProjectKeynoteSet(this);
            }
            return keynotes;
        }



        /// <summary>
        /// Gets the project console keynote set.
        /// </summary>
        /// <returns>The keynote set.</returns>
        public ConsoleKeynoteSet GetConsoleKeynotes()
        {
            if (consoleKeynotes == null)
            {
                this.consoleKeynotes = new ConsoleKeynoteSet(this);
            }
            return this.consoleKeynotes;
        }

        /// <summary>
        /// Gets the Project name.
        /// </summary>
        /// <returns>The Project name.</returns>
        public virtual string GetName()
        {
            // Only an exactly empty name reloads; a null name is returned as it is.
            if (string .Empty == name)
            {
                Refresh();
            }

            return name;
        }

        /// <summary>
        /// Gets the client name.
        /// </summary>
        /// <returns>The client name.</returns>
        public string GetClientName()
        {
            if (clientName == string.Empty)
            {
                Refresh();
            }
            return clientName;
        }

        public virtual BaseDocument GetBaseDocument()
        {
            if (this.baseDoc == null)
            {
                Refresh();
            }

            return this.baseDoc;
        }

        public string GetBindingClientName()
        {
            if (GetUsesClientBindings())
            {
                return GetClientName();
            }
            else
            {
                return GetDefaultBindingClientName();
            }
        }

        string GetDefaultBindingClientName()
        {
            return "SYSTEM";
        }

        public bool GetUsesClientBindings()
        {
            return ProjectParameters.UsesProjectGroupBindings;
        }

        public ProjectSection GetSection(long secId)
        {
            return ProjectSectionDalc.GetSection(secId, this);
        }

        /// <summary>
        /// Gets the collection of sections in this project.
        /// </summary>
        /// <returns>The collection of sections.</returns>
        public virtual SectionCollection GetSections()
        {
            return ProjectSectionDalc.GetSections(this);
        }

        public virtual int GetStyleSheetID()
        {
            return ProjectParameters.StyleGuideId;
        }

        public virtual IStyleSheet GetStyleSheet()
        {
            return Belmebex.Especs.Dalc.StyleSheetDalc.GetStyleSheet(GetStyleSheetID());
        }

        public SectionCollection GetAssociatedSections(string assemblyCode)
        {
            return ProjectSectionDalc.GetAssociatedSections(this, assemblyCode);
        }

        /// <summary>
        /// Gets the associated job from the project properties.
        /// </summary>
        public string GetAssociatedSpecsIntactJob()
        {
            return ProjectDalc.GetAssociatedSpecsIntactJob(GetId());
        }

        /// <summary>
        /// Sets the associated job from the project properties.
        /// </summary>
        public void SetAssociatedSpecsIntactJob(string jobName)
        {
            ProjectDalc.SetAssociatedSpecsIntactJob(GetId(), jobName);
        }				

        /// <summary>
        /// Get a list of all assemblies associated with any sections in this project.
        /// </summary>
        /// <returns>A sorted dictionary, keyed by their CSI construction specifications code, of all assemblies associated with any section in
        /// this project, giving a sorted list of section Ids associated with each assembly.</returns>
        public Dictionary<string, List<string>> GetAllAssociatedSections()
        {
            return ProjectSectionDalc.GetAllSectionAssociations(this);
        }
        /// <summary>
        /// Searches for a project level tag in the current project
        /// </summary>
        /// <returns>True if contains PLTs otherwise false.</returns>
        public bool HasProjectLevelTags()
        {
            return ProjectDalc.DoesProjectHaveProjectLevelTags(GetId());
        }

        internal void Refresh()
        {
            // Name and id go in by ref so that the lookup can use whichever one is known; number,
            // client and base document are always overwritten.
            ProjectDalc.GetProjectInfo(ref name, out projectNumber, ref id, out clientName, out baseDoc);
        }

        public override string ToString()
        {
            return GetName();
        }

        #endregion

        #region Project List Methods

        /// <summary>
        /// Inserts a section from the specified base document into this project.
        /// </summary>
        /// <param name="sectionID">
        /// The section id of the section in the base document to import.
        /// </param>
        /// <param name="baseDocument">
        /// Section will be copied out of this base document and inserted into the project.
        /// </param>
        /// <param name="authorName">
        /// The name that will be automatically populated in the checked out column.
        /// </param>
        /// <param name="selectedTagIDs">
        /// The IDs of tags to slect in the section after it is inserted.
        /// </param>
        public void InsertSectionFromBaseDocument(long sectionID, BaseDocument baseDocument, string authorName = null,
            System.Collections.Generic.ICollection<int> selectedTagIDs = null)
        {
            ProjectDalc.AddSectionFromBaseDocument(GetId(), sectionID, baseDocument.Id, baseDocument.GetDbName(), authorName, selectedTagIDs);
        }

        /// <summary>
        /// This will apply Local Tags to the Project
        /// </summary>
        public void ApplyProjectLevelTags()
        {
            ProjectDalc.ApplyProjectLevelTags(this.GetId());
        }

        /// <summary>
        /// Remove the section for the given id
        /// </summary>
        /// <param name="sectionID"></param>
        public void RemoveSection(long sectionID)
        {
            ProjectDalc.RemoveSection(GetId(), sectionID);
        }

        public AssemblyCollection GetAssemblies()
        {
            return ProjectDalc.GetAssemblies(GetId());

        }

        public void DeleteAssemblies()
        {
            ProjectDalc.DeleteAssemblies(GetId());
        }

        public BindingSet GetBindingSet()
        {
            int baseDocId = GetBaseDocument().Id;
            // This matches GetBindingClientName and must stay in step with it, otherwise bindings
            // are looked up under a different client.
            string clientName = GetUsesClientBindings() ? GetClientName() : "SYSTEM";

            return BindingSets.GetBindingSet(baseDocId, clientName);
        }

        public ProjectFileCollection GetProjectFiles()
        {
            return ProjectFileDalc.GetProjectFiles(this);
        }

        /// <summary>
        /// Method to return project-level tags from the database to the Project objects' ProjectLevelTags val
        /// </summary>
        public ProjectLevelTagCollection GetProjectLevelTags()
        {
            if (this.ProjectLevelTags == null)
            {
                // GetId is used, so a project whose id is still -1 is reloaded before the query.
                this.ProjectLevelTags = ProjectDalc.GetProjectLevelTags(this.GetId());
            }

            return this.ProjectLevelTags;
        }

        /// <summary>
        /// Method to store current Project Level Tags in the collection to the database
        /// </summary>
        public void StoreProjectLevelTags()
        {
            if (this.ProjectLevelTags != null)
            {
                // Nothing is written when the tags were never loaded or set.
                ProjectDalc.StoreProjectLevelTags(this.GetId(), this.ProjectLevelTags);
            }
        }

        public void StoreProjectFile(ProjectFile file)
        {
            ProjectFileDalc.StoreProjectFile(this, file);
        }

        public void RemoveProjectFile(ProjectFile file)
        {
            ProjectFileDalc.RemoveProjectFile(this, file);
        }

        #endregion

        /// <summary>
        /// Display the List of ProjectFiles and files associations.  Process is handed off to the ProjectFileListForm.
        /// </summary>
        public void DisplayProjectFileList()
        {
            ProjectFileCollection fileColl = GetProjectFiles();

            ProjectFileListForm fileListForm = new ProjectFileListForm();
            fileListForm.FileList = fileColl.Projectfiles;
            fileListForm.CurrentProject = this;

            if (fileListForm.ShowDialog() == DialogResult.OK)
            {
                foreach (ProjectFile file in fileListForm.FileList)
                {
                    // Associations are loaded before each file is shown, because the form list
                    // holds files without their assembly links.
                    GetFileAssociations(file);
                    file.Show();
                }
            }
        }

        /// <summary>
        /// Display the List of ProjectFiles and files associations.  Process is handed off to the ProjectFileListForm.
        /// </summary>
        public void DisplayProjectFiles(Assembly selectedAssembly)
        {
            string assemblyDesc = selectedAssembly.GetBindingValue();

            ProjectFileCollection fileColl = GetProjectFiles();
            DialogResult resultDialog;

            List<ProjectFile> projectFilesList = new List<ProjectFile>();
            foreach (ProjectFile projectFile in fileColl)
            {
                GetFileAssociations(projectFile);
                // Find returns null when nothing matches, so a file is kept only if some assembly
                // description equals the chosen one, ignoring case.
                if (!string.IsNullOrEmpty(projectFile.AssemblyList.Find((assemblyDescription) =>
                    { return assemblyDescription.Equals(assemblyDesc, StringComparison.InvariantCultureIgnoreCase); })))
                {
                    projectFilesList.Add(projectFile);
                }
            }

            ProjectFileListForm fileListForm = new ProjectFileListForm();
            fileListForm.FileList = projectFilesList;
            fileListForm.CurrentProject = this;
            resultDialog = fileListForm.ShowDialog();

            if (resultDialog == DialogResult.OK)
            {
                foreach (ProjectFile file in projectFilesList)
                {
                    file.Show();
                }
            }
        }

        public void GetFileAssociations(ProjectFile file)
        {
            ProjectFileDalc.GetFileAssociations(this, file);
        }
   
        public void SetFileAssociations(ProjectFile file)
        {
            ProjectFileDalc.SetFileAssociations(this, file);
        }

        public void GetSectionAssociations(ref AssemblyCollection col)
        {
            ProjectFileDalc.GetSectionAssociations(this, ref col);
        }

        public virtual SectionNumberSpacing GetSectionNumberSpacing()
        {
            return ProjectParameters.SectionNumberFormat;
        }

        /// <summary>
        /// This is a method that write consigned property flags into the project database.
        /// It reads the property flags in the bindings database and write those properties into the project database.
        /// It goes through all sections and check the sections class types and divisions numbers.
        /// </summary>
        /// <param name="includeAssemblies">A flag indicates whether the assemblies will be included in the calloffs or not</param>
        public void SetCalloffsFromBindings(bool includeAssemblies)
        {
            BindingSet bindingSet = GetBindingSet();

            ProjectDalc.SetCalloffsFromBindings(this.GetId(), bindingSet.BaseDocumentId, bindingSet.ClientName, includeAssemblies);
        }

        /// <summary>
        /// Pulls back a list of sections for the CLSrefresh dialog.  The function
        /// only show sections that have a valid reference in this project with
        /// references in the current base document for this project.
        /// </summary>
        public CalloffSectionCollection GetCalloffSections()
        {
            BindingSet bindingSet = GetBindingSet();
            return ProjectDalc.GetCalloffSections(this.GetId(), bindingSet.BaseDocumentId, bindingSet.ClientName);
        }

        #region Project Notes

        public ProjectNoteCollection GetProjectNotes()
        {
            return ProjectNoteDalc.GetProjectNotes(this);
        }

        public void AddProjectNote(ProjectNote note)
        {
            ProjectNoteDalc.AddProjectNote(this, note);
        }

        public void UpdateProjectNote(ProjectNote note)
        {
            ProjectNoteDalc.UpdateProjectNote(this, note);
        }

        public void DeleteProjectNote(int noteID)
        {
            ProjectNoteDalc.RemoveProjectNote(noteID);
        }

        #endregion

        /// <summary>
        /// Obtains a SectionCollection containing markup reports for sections in the project.
        /// </summary>
        /// <returns></returns>
        public SectionCollection GetProjectMarkups()
        {
            return ProjectSectionDalc.GetMarkups(this);
        }

        /// <summary>
        /// Imports a section from a base document into the current project.
        /// </summary>
        /// <param name="section">The base document section to import into the project.</param>
        /// <param name="styleFlag">The default style of section to import (BaseDocument or Editor).</param>
        public virtual void ImportSection(Section section, string styleFlag)
        {
            String sectionID = section.Id.ToString();
            String name = section.GetTitle();
            String blob = section.GetContent();

            // Remove runs first so the import replaces an existing copy of the section instead of
            // adding a duplicate row.
            RemoveSection(section.Id);
            InsertSection(sectionID, "0", name);
            InsertSectionData(sectionID, styleFlag, blob);
            // Tags are stored only after the section row and its content exist in the project.
            section.StoreTags();

            ProjectSectionDalc.UpdateSectionEditHistory(this.GetId(), section.Id, "IMPORT SAVE");
        }

        /// <summary>
        /// Create the basic entries in the database to allow a section to be imported into this project
        /// </summary>
        /// <param name="sectionID"></param>
        /// <param name="DocType"></param>
        /// <param name="Name"></param>
        public void InsertSection(String sectionID, String DocType, String Name)
        {
            // GetId loads the record when needed; GetBaseDocument may still trigger a Refresh.
            ProjectDalc.InsertSection(this.GetId(), this.GetBaseDocument().Id, sectionID, DocType, Name);
        }

        public void InsertSectionData(String sectionID, String styleFlag, String rtf)
        {
            ProjectDalc.InsertSectionData(this.GetId(), sectionID, this.GetBaseDocument().Id.ToString(), styleFlag, rtf);
        }

        public void InsertSectionAssociation(string sectionID, string assembly)
        {
            ProjectSectionDalc.InsertSectionAssociation(this, sectionID, assembly);
        }

        public void RemoveSectionAssociations()
        {
            ProjectSectionDalc.RemoveSectionAssociation(this);
        }

        public virtual void Rename(string newName)
        {
            if (String.IsNullOrEmpty(newName))
            {
                // Null and empty both throw ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException("newName", "Project name cannot be null or empty.");
            }
            // The rename goes by the current name, so the database rename must succeed before the
            // cached name changes.
            ProjectDalc.RenameProject(this.Name, newName);
            this.name = newName;
        }

        bool NeedLoadProperties()
        {
            return (this.id == -1) || string.IsNullOrEmpty(this.name);
        }

        /// <summary>
        /// Store this project's parameters to the database.
        /// </summary>
        public virtual void StoreParameters()
        {
            ProjectDalc.UpdateProjectParameters(this.GetId(), this.Number, this.ProjectParameters);
        }

        public void UpdateSectionDataRaw(string sectionID, byte[] blob)
        {
            ProjectDalc.UpdateSectionDataRaw(GetId(), sectionID, blob);
        }

        /// <summary>
        /// Get the project's parameters, exid, leed level, etc.  If the project parameters are not already saved locally, then
        /// go to the database for them.
        /// </summary>
        /// <returns></returns>
        public ProjectParameters GetProjectParameters()
        {
            if (this.projectParameters == null)
            {
                // The empty parameter object is cached before it is filled, so if the load throws,
                // later calls get the unfilled object.
                this.projectParameters = new ProjectParameters();
                ProjectDalc.GetProjectParameters(GetId(), projectParameters);
            }
            return this.projectParameters;
        }


        /// <summary>
        /// Gets the collecton of user-defined merge fields for this project.
        /// </summary>
        /// <returns>The collection of fields and their default values.</returns>
        public MergeFieldCollection GetCustomMergeFields()
        {
            return ProjectDalc.GetCustomMergeFields(this.GetId());
        }

        public void AddCustomMergeField(MergeField field)
        {
            ProjectDalc.AddCustomMergeField(this.GetId(), field);
        }

        /// <summary>
        /// Gets the collecton of user-defined merge fields and their values for this project.
        /// </summary>
        /// <returns>The collection of fields and their values.</returns>
        public MergeFieldCollection GetCustomMergeFieldValues()
        {
            return ProjectDalc.GetCustomMergeFieldValues(this.GetId());
        }

        public void DeleteCustomMergeField(int fieldID)
        {
            ProjectDalc.DeleteCustomMergeFieldValue(this.GetId(), fieldID);
        }

        public void AddProjectCustomMergeFieldValue(long sectionID, MergeField field)
        {
            // Merge field values are keyed by the section's SQLID, not by the section id passed
            // in.
            ProjectSection ps = GetSection(sectionID);
            ProjectDalc.AddProjectCustomMergeFieldValue(this.GetId(), ps.SQLID, field);
        }

        /// <summary>
        /// Populates a MergeField object with the project-specific value for the specified section.
        /// </summary>
        /// <param name="field">MergeField will contain the project-specific value for the specified section.</param>
        public void GetProjectCustomMergeFieldValue(MergeField field)
        {
            MergeField fieldValue = GetCustomMergeFieldValues().GetFieldByName(field.Name);
            // When the project has no value with this name, the field keeps its current value.
            if (fieldValue != null)
            {
                field.FieldValue = fieldValue.FieldValue;
            }
        }

        public void DeleteProjectCustomMergeFieldValue(long sectionID, int fieldID)
        {
            ProjectSection ps = GetSection(sectionID);
            ProjectDalc.DeleteProjectCustomMergeFieldValue(this.GetId(), ps.SQLID, fieldID);
        }

        /// <summary>
        /// Checks out the specified section, optionally assigning response to a specific author.
        /// </summary>
        /// <param name="sectionId">
        /// The SQLID of the section to check out.
        /// </param>
        /// <param name="author">
        /// The name of the author taking this action.
        /// </param>
        /// <param name="checkoutType">The type of checkout being requested.</param>
        /// <returns>
        /// The result of the checkout attempt.
        /// </returns>
        public SectionCheckoutResult TryCheckoutSection(long sectionId,
            SectionCheckoutType checkoutType, string author)
        {
            if (String.IsNullOrEmpty(author))
            {
                // An empty author falls back to the Windows user name of the current process.
                author = Environment.UserName;
            }

            return ProjectSectionDalc.TryCheckOutSection(GetId(), sectionId,
                author, checkoutType);
        }

        #region IComparable<Project> Members

        /// <summary>
        /// Compares this project to another project by name.
        /// </summary>
        /// <param name="other">Project to compare this one to.</param>
        /// <returns></returns>
        public int CompareTo(Project other)
        {
            // Compares names by ordinal case, while Equals ignores case, so two projects can be
            // equal yet not compare as 0.
            return GetName().CompareTo(other.GetName());
        }

        #endregion

        #region IEquatable<Project> Members

        public bool Equals(Project other)
        {
            // Equality is by name only, ignoring case; a null other throws NullReferenceException.
            return GetName().ToUpper() == other.GetName().ToUpper();
        }

        #endregion

        public int GetSectionCount()
        {
            return ProjectDalc.GetSectionCount(GetId());
        }

        internal List<string> GetCheckoutAuthors(SectionCheckoutType checkoutType)
        {
            return ProjectDalc.GetCheckoutAuthors(GetId(), checkoutType);
        }

        internal void AdjustExportedAssemblies()
        {
            var bindingSet = GetBindingSet();
            ProjectDalc.AdjustExportedAssemblies(this.GetId(), bindingSet.BaseDocumentId, bindingSet.ClientName);
        }

        public string GetCheckoutAuthor()
        {
            return ProjectDalc.GetCheckoutAuthor(GetId());
        }

        #region project manuals

        public void StoreProjectManualFromFile(string fileName)
        {
            // The whole file is read as text with the default encoding and stored as the manual
            // content.
            string RTF = System.IO.File.ReadAllText(fileName);
            ProjectDalc.StoreProjectManual(GetId(), RTF);
        }
        #endregion
    }
}
