/*
 * Lists document masters in a checkable grid and records, for each master, which of its sections
 * are chosen. SetBaseDocuments rebuilds the bound DataTable from the collection. After a reset
 * binding, OnDataBindingComplete adds the Sections link column and fills each row's "selected of
 * total" count. Checking a row selects the default sections and unchecking drops them. Clicking
 * the Sections link opens a chooser dialog whose result replaces the selection and sets the row's
 * check to match. Rows carry no document reference and are mapped back through the Master Name
 * cell, so the dictionary and the grid rows meet only through that lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base.Controls;
using Belmebex.Base.Commands;
using Belmebex.ErrorHandling;

namespace Belmebex.Especs
{
    public class BaseDocumentSelectionGridView : CheckableReportGridView
    {
        #region Fields

        protected const string ColumnName_Checked = "Checked";
        protected const string ColumnName_MasterName = "Master Name";
        protected const string ColumnName_MasterVersion = "Master Version";
        protected const string ColumnName_Sections = "Sections";

        private const string CheckBaseDocToolTip = "Check to include this document master.";

        protected const string CellText_NoVersion = "";

        /// <summary>
        /// Keyed by document, not by row index. A missing key is shown as 0 selected sections in
        /// the Sections cell.
        /// </summary>
        private Dictionary<BaseDocument, SectionCollection> selectedSectionsByBaseDocument
            = new Dictionary<BaseDocument, SectionCollection>();

        #endregion

        /// <summary>
        /// Both constructors run the designer setup and then Init, so the check-cell tooltip is set
        /// whichever one is used.
        /// </summary>
        public BaseDocumentSelectionGridView()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            CheckedCellTooltip = CheckBaseDocToolTip;
        }

        public BaseDocumentSelectionGridView(System.ComponentModel.IContainer container) : base(container)
        {
            InitializeComponent();
            Init();
        }

        #region Properties

        public BaseDocumentCollection BaseDocuments { get; protected set; }

        /// <summary>
        /// True when at least one checked row resolves to a document whose IsMasterSpec is set.
        /// </summary>
        public bool AreAnyMasterSpecBaseDocumentsChecked
        {
            get
            {
                return this.Rows.Cast<DataGridViewRow>().
                    Any(row => this.IsRowChecked(row) &&
                        this.GetRowBaseDocument(row.Index).IsMasterSpec);
            }
        }

        protected IDictionary<BaseDocument, SectionCollection> CheckedSectionsByBaseDocument
        {
            get { return selectedSectionsByBaseDocument; }
        }

        #endregion Properties

        /// <summary>
        /// Old selections are cleared first because they belong to the previous collection. A null
        /// collection binds an empty table that still has the three columns. If binding throws, the
        /// error is reported and a fresh empty table is bound instead.
        /// </summary>
        public void SetBaseDocuments(BaseDocumentCollection baseDocuments)
        {
            selectedSectionsByBaseDocument.Clear();

            this.BaseDocuments = baseDocuments;

            var tbl = this.GetNewTable();

            if (this.BaseDocuments != null)
            {
                foreach (BaseDocument baseDocument in this.BaseDocuments)
                {
                    this.AddMasterRow(tbl, baseDocument);
                }
            }

            try
            {
                this.DataSource = tbl;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
                this.DataSource = this.GetNewTable();
            }
        }

        /// <summary>
        /// Documents come back in the order GetCheckedRows yields the rows, each resolved from its
        /// row's Master Name cell.
        /// </summary>
        public virtual BaseDocumentCollection GetCheckedBaseDocuments()
        {
            var ret = new BaseDocumentCollection();

            foreach (var baseDocRow in this.GetCheckedRows())
            {
                BaseDocument baseDoc = GetRowBaseDocument(baseDocRow.Index);
                ret.Add(baseDoc);
            }

            return ret;
        }

        /// <summary>
        /// Only a Reset, such as the one caused by assigning DataSource, adds the unbound Sections
        /// column and refreshes every row's count. Other list changes leave the columns as they
        /// are.
        /// </summary>
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
            {
                this.AddAdditionalColumns();
                this.FitColumns();
            }

            base.OnDataBindingComplete(e);
        }

        /// <summary>
        /// Checking replaces any earlier choice with the default sections, so a selection made in
        /// the dialog is lost after an uncheck and recheck. Example: a master with 12 non-deleted
        /// sections shows "12 of 12" when checked and "0 of 12" when unchecked.
        /// </summary>
        protected override void OnAfterRowCheck(AfterRowCheckEventArgs e)
        {
            BaseDocument baseDoc = GetRowBaseDocument(e.Row.Index);
            if (baseDoc == null)
            {
                return;
            }

            if (e.Check)
            {
                this.selectedSectionsByBaseDocument[baseDoc] = GetDefaultSelectedSections(baseDoc);
            }
            else
            {
                this.selectedSectionsByBaseDocument.Remove(baseDoc);
            }

            this.UpdateSectionCountCellText(e.Row.Index);
            
            base.OnAfterRowCheck(e);
        }

        /// <summary>
        /// The default is every non-deleted section. Subclasses can override this to start a newly
        /// checked row with fewer.
        /// </summary>
        protected virtual SectionCollection GetDefaultSelectedSections(BaseDocument baseDoc)
        {
            return baseDoc.GetSections(excludeDeleted: true);
        }

        /// <summary>
        /// The Contains check stops repeated resets from adding a second Sections column. Turning
        /// off TrackVisitedState and fixing the color keeps links looking the same after they are
        /// clicked.
        /// </summary>
        protected virtual void AddAdditionalColumns()
        {
            if (!this.Columns.Contains(ColumnName_Sections))
            {
                var col = new DataGridViewLinkColumn();
                col.Name = ColumnName_Sections;
                this.Columns.Add(col);
                col.TrackVisitedState = false;
                col.LinkColor = System.Drawing.Color.Blue;
            }

            foreach (DataGridViewRow row in Rows)
            {
                this.UpdateSectionCountCellText(row.Index);
            }
        }

        /// <summary>
        /// The document is found again from the Master Name cell text through TryGetBaseDocument.
        /// The result is whatever that call leaves in its out parameter.
        /// </summary>
        protected BaseDocument GetRowBaseDocument(int rowIndex)
        {
            string masterName = (string)this[ColumnName_MasterName, rowIndex].Value;
            BaseDocument doc;
            this.BaseDocuments.TryGetBaseDocument(masterName, out doc);
            return doc;
        }

        /// <summary>
        /// Inaccessible masters get no row, so row indices need not match positions in the
        /// collection. New rows start unchecked, and an empty or null version is shown as
        /// CellText_NoVersion.
        /// </summary>
        protected virtual void AddMasterRow(DataTable table, BaseDocument baseDocument)
        {
            if (!baseDocument.IsAccessible())
            {
                return;
            }

            var row = table.NewRow();
            row[ColumnName_Checked] = false;
            row[ColumnName_MasterName] = baseDocument.Name;
            string docVersion = baseDocument.GetVersion();
            row[ColumnName_MasterVersion] = String.IsNullOrEmpty(docVersion) ? CellText_NoVersion : docVersion;

            table.Rows.Add(row);
        }

        /// <summary>
        /// The total counts only non-deleted sections. Example: 3 chosen out of 12 non-deleted
        /// sections shows "3 of 12".
        /// </summary>
        protected virtual void UpdateSectionCountCellText(int rowIndex)
        {
            BaseDocument baseDocument = GetRowBaseDocument(rowIndex);

            SectionCollection allSections = baseDocument.GetSections(excludeDeleted: true);
            int selectedSectionsCount = 
                this.selectedSectionsByBaseDocument.ContainsKey(baseDocument) ?
                this.selectedSectionsByBaseDocument[baseDocument].Count :
                0;
            int totalSectionsCount = allSections.Count;

            string sectionCountCellText = 
                String.Format("{0} of {1}", selectedSectionsCount, totalSectionsCount);

            this[ColumnName_Sections, rowIndex].Value = sectionCountCellText;
        }

        /// <summary>
        /// Only three columns are bound. The Sections column is added to the grid after binding,
        /// not to this table.
        /// </summary>
        protected virtual DataTable GetNewTable()
        {
            var table = new DataTable("e-SPECS Document Masters")
            {
                Columns = 
                {
                    { ColumnName_Checked, typeof(bool) },
                    { ColumnName_MasterName, typeof(String) },
                    { ColumnName_MasterVersion, typeof(String) },
                }
            };

            return table;
        }

        /// <summary>
        /// RowIndex &gt;= 0 leaves out header clicks, and only clicks in the Sections column open
        /// the chooser. The base handler runs in every case.
        /// </summary>
        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 &&
                e.ColumnIndex == this.Columns[ColumnName_Sections].Index)
            {
                BaseDocument baseDocument = GetRowBaseDocument(e.RowIndex);
    
                SelectSections(baseDocument, e.RowIndex);
            }

            base.OnCellContentClick(e);
        }

        /// <summary>
        /// The dialog is pre-checked with the current selection when one exists. Cancel changes
        /// nothing. On OK, an empty choice removes the entry and unchecks the row, showing for
        /// example "0 of 12". Any other choice is stored and checks the row.
        /// </summary>
        private void SelectSections(BaseDocument baseDocument, int baseDocumentRowIndex)
        {
            SectionSelectionGridForm sectionSelectionForm = GetSectionSelectionGridForm(baseDocument);

            if (selectedSectionsByBaseDocument.ContainsKey(baseDocument))
            {
                sectionSelectionForm.SetCheckedSections(selectedSectionsByBaseDocument[baseDocument]);
            }

            if (sectionSelectionForm.ShowDialog() == DialogResult.OK)
            {
                bool masterChecked = false;

                SectionCollection checkedSections = sectionSelectionForm.GetCheckedSections();
                if (checkedSections.Count == 0)
                {
                    selectedSectionsByBaseDocument.Remove(baseDocument);
                }
                else
                {
                    selectedSectionsByBaseDocument[baseDocument] = checkedSections;
                    masterChecked = true;
                }

                this.UpdateSectionCountCellText(baseDocumentRowIndex);
                this[ColumnName_Checked, baseDocumentRowIndex].Value = masterChecked;
            }
        }

        /// <summary>
        /// The chooser lists the master's non-deleted sections and names the master in its title.
        /// Subclasses can override this to supply a different form.
        /// </summary>
        protected virtual SectionSelectionGridForm GetSectionSelectionGridForm(BaseDocument baseDocument)
        {
            var sectionSelectionForm = new SectionSelectionGridForm()
            {
                Text = String.Format("Select sections from [{0}]", baseDocument.Name),
            };

            sectionSelectionForm.SetSections(baseDocument.GetSections(excludeDeleted: true));

            return sectionSelectionForm;
        }

        #region Form Designer code

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // baseDocumentSelectionGridView
            // 
            this.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Form Designer code
    }
}
