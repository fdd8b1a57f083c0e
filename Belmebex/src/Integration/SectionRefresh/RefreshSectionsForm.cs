using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.Base.Forms;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;

namespace Belmebex.Integration.SectionRefresh
{

    /// <summary>
    /// A dialog for checking and refreshing sections in a project.
    /// </summary>
    public class RefreshSectionsForm : DataGridViewForm
    {
        #region Constants

        /// <summary>
        /// These names are both DataTable column names and grid headers; StatusColumnName and
        /// GetSectionFromRow look columns up by them.
        /// </summary>
        private const string ColumnName_Checked = "Checked";
        private const string ColumnName_SectionTitle = "Section Title";
        private const string ColumnName_SectionBaseDocument = "Base Document";
        private const string ColumnName_Origin = "Origin";
        private const string ColumnName_Saved = "Saved";
        private const string ColumnName_Status = "BIM Status";
        private const string ColumnName_Action = "Refresh Action";
        private const string ColumnName_SectionID = "Section ID";
        private const string ColumnName_SectionBaseDocumentID = "Base Document ID";

        #endregion

        #region Fields

        private RefreshSectionCollection sections;
        private bool includeAssemblies;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates the RefreshSectionsForm.
        /// </summary>
        /// <param name="projectID">Project ID.</param>
        /// <param name="includeAssemblies">True to include sections displayed in the Assemblies view; false to exclude assembly sections.</param>
        public RefreshSectionsForm(int projectID, bool includeAssemblies)
            : this(Projects.GetProject(projectID), includeAssemblies)
        {
        }

        /// <summary>
        /// Instantiates the RefreshSectionsForm.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="includeAssemblies">True to include sections displayed in the Assemblies view; false to exclude assembly sections.</param>
        public RefreshSectionsForm(Project project, bool includeAssemblies)
        {
            InitializeComponent();
            // set project
            Project = project;
            this.includeAssemblies = includeAssemblies;
            // set readonly grid properties
            DataGridView.StatusColumnName = ColumnName_Status;
            // Handlers are attached before data loads so colouring, check vetoes and the
            // first-bind auto-check all apply to the first binding.
            DataGridView.RowStatusInfoNeeded += DataGridView_RowStatusInfoNeeded;
            DataGridView.AutoLoadSettings = false;
            DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridView.BeforeRowCheck += DataGridView_RowCheck;
            DataGridView.DataBindingComplete += DataGridView_DataBindingComplete;
            // Set true so the base form requires at least one checked row before applying.
            RequireSelection = true;
            // set report message if no content is displayed
            EmptyReportMessage = "All project sections are valid; no refresh is necessary.";
        }

        #endregion

        #region Publics

        public bool DisableBindingInheritance { get; set; }

        /// <summary>
        /// Gets the project tied to this form.
        /// </summary>
        public Project Project { get; private set; }

        /// <summary>
        /// Gets the sections being handled by the form.
        /// </summary>
        /// <returns>All the RefreshSections in the form.</returns>
        public RefreshSectionCollection GetSections()
        {
            return sections;
        }

        #endregion

        #region Overridables

        protected override object LoadData(System.ComponentModel.BackgroundWorker bw)
        {
            // update exported assemblies
            bw.ReportProgress(0, "Checking exported assemblies...");
            // Assembly exports are adjusted before calloffs are set from bindings, because
            // SetCalloffsFromBindings runs after it in this order.
            if (!DisableBindingInheritance)
            {
                Project.AdjustExportedAssemblies();
            }
            // determine bound sections for each unbound base document section
            bw.ReportProgress(10, "Determining bound sections...");
            Project.SetCalloffsFromBindings(includeAssemblies);
            // use RefreshSection objects in the table instead of directly show SectionData,
            // since the content display is not important. Better performance that way.
            sections = new RefreshSectionCollection();
            // get project sections
            bw.ReportProgress(30, "Loading project sections...");
            SectionCollection projectSections = Project.GetSections();
            int count = projectSections.Count;
            int sectionIndex = 0;
            foreach (ProjectSection section in projectSections)
            {
                // Maps the section loop onto the 30–80 progress band, for example index 5 of 10
                // gives 50%, 50% of 50 is 25, so overall 55.
                int progress = NumberUtilities.GetPercentage(sectionIndex, count);
                int overallprogress = 30 + NumberUtilities.GetPercentOf(progress, 50);
                string progressMsg = "Checking " + section.GetTitle() + "...";
                bw.ReportProgress(overallprogress, progressMsg);
                sections.Add(new RefreshSection(section));
                sectionIndex++;
            }
            // get bound sections
            bw.ReportProgress(80, "Loading bound sections...");
            foreach (CalloffSection calloff in Project.GetCalloffSections())
            {
                // Skips calloffs whose id and base document already match a project section, so
                // each pair appears once in the collection.
                if (!sections.ContainsSection(calloff.Id, calloff.BaseDoc.Id))
                {
                    // A calloff whose base document or base document section cannot be found is
                    // left out instead of failing the load.
                    try
                    {
                        sections.Add(new RefreshSection(calloff));
                    }
                    catch (BaseDocumentNotFoundException)
                    {
                        // invalid calloff because bd doesn't exist for this tag; skip it
                    }
                    catch (BaseDocumentSectionNotFoundException)
                    {
                        // invalid calloff because bd section doesn't exist; skip it
                    }
                }
            }
            // add sections to datatable
            bw.ReportProgress(85, "Populating table...");
            DataTable table = GetDataForDisplay();
            // indicate loading is complete
            bw.ReportProgress(90, "Updating display...");
            // return the table for binding
            return table;
        }

        /// <summary>
        /// Only rows needing action are shown; sections imported from a file never appear, even if
        /// invalid.
        /// </summary>
        private DataTable GetDataForDisplay()
        {
            // table to display the section records to be imported
            DataTable table = GetNewTable();

            // fill with data
            foreach (RefreshSection section in sections)
            {
                // hide valid sections
                if (section.SectionOrigin != SectionOrigin.ImportedFromFile &&
                    section.Status != RefreshSectionBimStatus.Valid)
                {
                    AddSectionRow(table, section);
                }
            }

            return table;
        }

        private static DataTable GetNewTable()
        {
            DataTable table = new DataTable("Sections")
            {
                Columns =
                    {
                        { ColumnName_Checked, typeof(bool) },
                        { ColumnName_SectionTitle, typeof(string) },
                        { ColumnName_SectionBaseDocument, typeof(string) },
                        { ColumnName_Origin, typeof(string) },
                        { ColumnName_Saved, typeof(string) },
                        { ColumnName_Status, typeof(string) },
                        { ColumnName_Action, typeof(string) },
                    }
            };
            // The id columns stay hidden and are used only to map a grid row back to its
            // RefreshSection.
            table.Columns.Add(ColumnName_SectionID, typeof(long)).ExtendedProperties["Visible"] = false;
            table.Columns.Add(ColumnName_SectionBaseDocumentID, typeof(int)).ExtendedProperties["Visible"] = false;
            return table;
        }

        private static void AddSectionRow(DataTable table, RefreshSection section)
        {
            DataRow row = table.NewRow();
            // Rows start unchecked; DataBindingComplete checks them all on the first binding, one
            // by one through the check veto.
            row[ColumnName_Checked] = false;
            row[ColumnName_SectionTitle] = section.SectionTitle;
            row[ColumnName_SectionBaseDocument] = section.BaseDocumentName;
            row[ColumnName_Origin] = section.SectionOriginDisplay;
            row[ColumnName_Saved] = section.IsSavedDisplay;
            row[ColumnName_Status] = section.StatusDisplay;
            row[ColumnName_Action] = section.RefreshActionDisplay;
            row[ColumnName_SectionID] = section.Id;
            row[ColumnName_SectionBaseDocumentID] = section.BaseDocumentID;
            table.Rows.Add(row);
        }

        private bool CanCheckSection(RefreshSection section)
        {
            string reasonWhyNot = string.Empty;
            return CanCheckSection(section, out reasonWhyNot);
        }

        private bool CanCheckSection(RefreshSection section, out string reasonWhyNot)
        {
            // Removal is allowed only for unsaved sections not imported from a file or inserted by
            // hand.
            if (section.RefreshAction == RefreshSectionAction.RemoveSection)
            {
                if (section.SectionOrigin == SectionOrigin.ImportedFromFile)
                {
                    reasonWhyNot = "Sections imported from a file must be removed manually.";
                    return false;
                }
                else if (section.SectionOrigin == SectionOrigin.InsertedFromMaster)
                {
                    reasonWhyNot = "Sections inserted manually from a base document must be removed manually.";
                    return false;
                }
                else if (section.IsSaved == RefreshSectionSavedStatus.Saved)
                {
                    reasonWhyNot = "Saved sections must be removed manually.";
                    return false;
                }
            }
            else if (section.RefreshAction == RefreshSectionAction.AddSection)
            {
                // make sure this section's number doesn't conflict with another section in the project
                // or another one selected to be added
                Dictionary<int /*basedocid*/, Section> existingSections = null;
                // Sections share a number across base documents, so all entries with this id are
                // examined for a clash.
                bool foundExisting = sections.TryGetSectionsByID(
                    section.Id,
                    out existingSections);
                // A clash occurs with a different base document's section that stays in the
                // project, or that is also selected for adding; the first row checked wins.
                if (foundExisting)
                {
                    // look through the sections already in the project to see if any would conflict
                    foreach (RefreshSection s in existingSections.Values)
                    {
                        // if the one already in the project is from a different base document...
                        if (s.BaseDocumentID != section.BaseDocumentID)
                        {
                            // if the section is already in the project...
                            if (s.IsInProject)
                            {
                                // if the section is not selected to be removed...
                                if (!(s.Selected &&
                                    s.RefreshAction == RefreshSectionAction.RemoveSection))
                                {
                                    // then there will be a conflict
                                    reasonWhyNot =
                                        "Cannot add this section because another section having the same number is already in the project.";
                                    return false;
                                }
                            }
                            // otherwise if the section is selected to be added...
                            else if (s.Selected &&
                                s.RefreshAction == RefreshSectionAction.AddSection)
                            {
                                // then there will be a conflict
                                reasonWhyNot =
                                    "Cannot add this section because another section having the same number is selected to be added. To add this section instead, unselect the other one first.";
                                return false;
                            }
                        }
                    }
                }
            }
            else if (section.RefreshAction == RefreshSectionAction.UpdateSectionChecklist)
            {
                string deniedAuthor;
                // Looks up the live project section by id, since the wrapper holds no checkout
                // data; a checkout by another author blocks the update.
                if (((ProjectSection)(Project.GetSections()[section.Id])).IsCheckedOutByDifferentAuthor(
                        SectionCheckoutType.Content, out deniedAuthor))
                {
                    reasonWhyNot = string.Format("Cannot update this section because it is currently checked out by {0}.",
                        deniedAuthor);
                    return false;
                }
            }

            reasonWhyNot = string.Empty;
            return true;
        }

        protected override void ApplyChanges(BackgroundWorker bw)
        {
            // The count is taken before processing; Process does not change Selected, so it
            // matches the loop below.
            int totalSections = sections.SelectedSectionCount;
            int currentSection = 0;
            foreach (RefreshSection section in sections.SelectedSections)
            {
                string progressMsg = string.Empty;
                if (section.RefreshAction == RefreshSectionAction.AddSection)
                {
                    progressMsg = "Adding " + section.SectionTitle + "...";
                }
                else if (section.RefreshAction == RefreshSectionAction.RemoveSection)
                {
                    progressMsg = "Removing " + section.SectionTitle + "...";
                }
                else if (section.RefreshAction == RefreshSectionAction.UpdateSectionChecklist)
                {
                    progressMsg = "Updating " + section.SectionTitle + "...";
                }
                // Progress is reported before each section is processed, so the last report is
                // below 100, e.g. index 4 of 5 gives 80.
                bw.ReportProgress(NumberUtilities.GetPercentage(currentSection, totalSections), progressMsg);
                section.Process();
                currentSection++;
            }
        }

        #endregion // Overridables

        #region Auto-generated event handlers

        /// <summary>
        /// Event handler used to determine the colors and clickability of each row.
        /// </summary>
        protected void DataGridView_RowStatusInfoNeeded(object sender,
            RowStatusInfoNeededEventArgs e)
        {
            // Rows are never clickable; the assignment for Invalid rows below repeats this value.
            e.IsClickable = false;
            DataRowView row = e.Row.DataBoundItem as DataRowView;
            RefreshSection section = GetSectionFromRow(row);
            if (section == null)
            {
                return;
            }
            RefreshSectionBimStatus status = section.Status;
            if (status == RefreshSectionBimStatus.New)
            {
                e.RowColor = Color.PaleGreen;
            }
            else if (status == RefreshSectionBimStatus.UpdateNeeded)
            {
                e.RowColor = Color.PaleGoldenrod;
            }
            else if (status == RefreshSectionBimStatus.Invalid)
            {
                e.RowColor = Color.LightPink;
                e.IsClickable = false;
            }
        }

        /// <summary>
        /// Event handler for row check events.
        /// </summary>
        protected void DataGridView_RowCheck(object sender,
            BeforeRowCheckEventArgs e)
        {
            DataRowView row = e.Row.DataBoundItem as DataRowView;
            RefreshSection section = GetSectionFromRow(row);
            // cancel operation if unable to find section in collection
            if (section == null)
            {
                // A row with no matching section cannot be checked, since nothing would record the
                // choice.
                e.Cancel = true;
                return;
            }
            // check for conflicts if adding or updating
            if (!e.Check)
            {
                // no checks required if unchecking
                return;
            }
            string reasonWhyNot = string.Empty;
            if (!CanCheckSection(section, out reasonWhyNot))
            {
                // Reasons are shown only for checks the user made; silent vetoes during CheckAll
                // avoid a flood of messages.
                if (!string.IsNullOrEmpty(reasonWhyNot) && e.CheckCameFromUser)
                {
                    ErrorReporter.ShowMessage(reasonWhyNot);
                }
                e.Cancel = true;
            }
        }

        private RefreshSection GetSectionFromRow(DataRowView row)
        {
            DataRow dr = row.Row;
            // The unboxing casts must match the column types declared in GetNewTable, long and
            // int; any other type throws.
            long sectionId = (long)dr[ColumnName_SectionID];
            int baseDocId = (int)dr[ColumnName_SectionBaseDocumentID];

            return sections[sectionId, baseDocId] as RefreshSection;
        }

        /// <summary>
        /// Event handler used to automatically check all the rows in the datatable when it is first bound.
        /// </summary>
        private void DataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // only automatically check rows when the data is first bound
            if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset &&
                DataGridView.IsFirstDataBinding)
            {
                DataGridView.CheckAll(true);
            }
        }

        /// <summary>
        /// Event handler for row check events after the check has been processed.
        /// </summary>
        protected override void DataGridView_AfterRowCheck(object sender,
            AfterRowCheckEventArgs e)
        {
            base.DataGridView_AfterRowCheck(sender, e);
            // try to update binding in underlying collection
            DataRowView row = e.Row.DataBoundItem as DataRowView;
            RefreshSection section = GetSectionFromRow(row);
            if (section != null)
            {
                // Keeps the collection's Selected flag in step with the grid; ApplyChanges and the
                // conflict checks read this flag.
                section.Selected = e.Check;
            }
        }

        #endregion

        #region Designer-generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // RefreshSectionsForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "RefreshSectionsForm";
            this.Text = "Refresh Sections";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
