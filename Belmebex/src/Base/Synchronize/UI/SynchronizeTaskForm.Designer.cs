namespace Belmebex.Base.Synchronize.UI {

    public abstract partial class SynchronizeTaskForm<TKey, TItem> : Belmebex.Base.Forms.PersistentForm  where TItem : ILastModifiedDated {

        #region Properties and Other Members

        private System.ComponentModel.IContainer components;

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {

            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.backgroundWorkerProgressControl1 = new Belmebex.Base.Controls.BackgroundWorkerProgressControl();
            this.backgroundWorkerSync = new System.ComponentModel.BackgroundWorker();
            this.buttonSync = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.toolStripSelections = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonUpToDateItems = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItemShowUpToDateItems = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonOutOfDateItems = new System.Windows.Forms.ToolStripDropDownButton();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectNoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectImportsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectExportsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonConflictItems = new System.Windows.Forms.ToolStripDropDownButton();
            this.takeNewestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.takeNoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStripSelections.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.backgroundWorkerProgressControl1, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(760, 511);
            this.tableLayoutPanel1.TabIndex = 0;
            //
            // backgroundWorkerProgressControl1
            //
            this.backgroundWorkerProgressControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.backgroundWorkerProgressControl1.BackgroundWorker = this.backgroundWorkerSync;
            this.backgroundWorkerProgressControl1.CancelPrompt = "Are you sure you want to cancel?";
            this.backgroundWorkerProgressControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundWorkerProgressControl1.Location = new System.Drawing.Point(3, 203);
            this.backgroundWorkerProgressControl1.Name = "backgroundWorkerProgressControl1";
            this.backgroundWorkerProgressControl1.Size = new System.Drawing.Size(754, 305);
            this.backgroundWorkerProgressControl1.TabIndex = 0;
            this.backgroundWorkerProgressControl1.Visible = false;
            this.backgroundWorkerProgressControl1.WorkCompleteMessage = "Synchronization complete.";
            //
            // backgroundWorkerSync
            //
            this.backgroundWorkerSync.WorkerReportsProgress = true;
            this.backgroundWorkerSync.WorkerSupportsCancellation = true;
            this.backgroundWorkerSync.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerSync_DoWork);
            this.backgroundWorkerSync.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerSync_RunWorkerCompleted);
            //
            // buttonSync
            //
            this.buttonSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSync.Location = new System.Drawing.Point(616, 529);
            this.buttonSync.Name = "buttonSync";
            this.buttonSync.Size = new System.Drawing.Size(75, 23);
            this.buttonSync.TabIndex = 1;
            this.buttonSync.Text = "&Synchronize";
            this.buttonSync.UseVisualStyleBackColor = true;
            this.buttonSync.Click += new System.EventHandler(this.buttonSync_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(697, 529);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            //
            // toolStripSelections
            //
            this.toolStripSelections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.toolStripSelections.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripSelections.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSelections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonUpToDateItems,
            this.toolStripDropDownButtonOutOfDateItems,
            this.toolStripDropDownButtonConflictItems});
            this.toolStripSelections.Location = new System.Drawing.Point(12, 527);
            this.toolStripSelections.Name = "toolStripSelections";
            this.toolStripSelections.Size = new System.Drawing.Size(314, 25);
            this.toolStripSelections.TabIndex = 3;
            this.toolStripSelections.Text = "toolStrip1";
            this.toolStripSelections.Visible = false;
            //
            // toolStripDropDownButtonUpToDateItems
            //
            this.toolStripDropDownButtonUpToDateItems.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemShowUpToDateItems});
            this.toolStripDropDownButtonUpToDateItems.Image = ((System.Drawing.Image)(Belmebex.Properties.Resources.UpToDateColor));
            this.toolStripDropDownButtonUpToDateItems.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonUpToDateItems.Name = "toolStripDropDownButtonUpToDateItems";
            this.toolStripDropDownButtonUpToDateItems.Size = new System.Drawing.Size(99, 22);
            this.toolStripDropDownButtonUpToDateItems.Text = "&Up-To-Date";
            this.toolStripDropDownButtonUpToDateItems.ToolTipText = "Set Visibility of Up-To-Date Items";
            //
            // toolStripMenuItemShowUpToDateItems
            //
            this.toolStripMenuItemShowUpToDateItems.CheckOnClick = true;
            this.toolStripMenuItemShowUpToDateItems.Name = "toolStripMenuItemShowUpToDateItems";
            this.toolStripMenuItemShowUpToDateItems.Size = new System.Drawing.Size(103, 22);
            this.toolStripMenuItemShowUpToDateItems.Text = "&Show";
            this.toolStripMenuItemShowUpToDateItems.CheckedChanged += new System.EventHandler(this.toolStripMenuItemShowUpToDateItems_CheckedChanged);
            //
            // toolStripDropDownButtonOutOfDateItems
            //
            this.toolStripDropDownButtonOutOfDateItems.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.selectNoneToolStripMenuItem,
            this.selectImportsOnlyToolStripMenuItem,
            this.selectExportsOnlyToolStripMenuItem});
            this.toolStripDropDownButtonOutOfDateItems.Image = ((System.Drawing.Image)(Belmebex.Properties.Resources.OutOfDateColor));
            this.toolStripDropDownButtonOutOfDateItems.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonOutOfDateItems.Name = "toolStripDropDownButtonOutOfDateItems";
            this.toolStripDropDownButtonOutOfDateItems.Size = new System.Drawing.Size(103, 22);
            this.toolStripDropDownButtonOutOfDateItems.Text = "&Out-Of-Date";
            this.toolStripDropDownButtonOutOfDateItems.ToolTipText = "Select Out-Of-Date Items";
            //
            // selectAllToolStripMenuItem
            //
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.selectAllToolStripMenuItem.Text = "Select &All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            //
            // selectNoneToolStripMenuItem
            //
            this.selectNoneToolStripMenuItem.Name = "selectNoneToolStripMenuItem";
            this.selectNoneToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.selectNoneToolStripMenuItem.Text = "Select &None";
            this.selectNoneToolStripMenuItem.Click += new System.EventHandler(this.selectNoneToolStripMenuItem_Click);
            //
            // selectImportsOnlyToolStripMenuItem
            //
            this.selectImportsOnlyToolStripMenuItem.Name = "selectImportsOnlyToolStripMenuItem";
            this.selectImportsOnlyToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.selectImportsOnlyToolStripMenuItem.Text = "Select &Imports Only";
            this.selectImportsOnlyToolStripMenuItem.Click += new System.EventHandler(this.selectImportsOnlyToolStripMenuItem_Click);
            //
            // selectExportsOnlyToolStripMenuItem
            //
            this.selectExportsOnlyToolStripMenuItem.Name = "selectExportsOnlyToolStripMenuItem";
            this.selectExportsOnlyToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.selectExportsOnlyToolStripMenuItem.Text = "Select &Exports Only";
            this.selectExportsOnlyToolStripMenuItem.Click += new System.EventHandler(this.selectExportsOnlyToolStripMenuItem_Click);
            //
            // toolStripDropDownButtonConflictItems
            //
            this.toolStripDropDownButtonConflictItems.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.takeNewestToolStripMenuItem,
            this.takeNoneToolStripMenuItem,
            this.importAllToolStripMenuItem,
            this.exportAllToolStripMenuItem});
            this.toolStripDropDownButtonConflictItems.Image = ((System.Drawing.Image)(Belmebex.Properties.Resources.ConflictColor));
            this.toolStripDropDownButtonConflictItems.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonConflictItems.Name = "toolStripDropDownButtonConflictItems";
            this.toolStripDropDownButtonConflictItems.Size = new System.Drawing.Size(78, 22);
            this.toolStripDropDownButtonConflictItems.Text = "&Conflict";
            this.toolStripDropDownButtonConflictItems.ToolTipText = "Resolve Conflict Items";
            //
            // takeNewestToolStripMenuItem
            //
            this.takeNewestToolStripMenuItem.Name = "takeNewestToolStripMenuItem";
            this.takeNewestToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.takeNewestToolStripMenuItem.Text = "Take &Newest";
            this.takeNewestToolStripMenuItem.Click += new System.EventHandler(this.takeNewestToolStripMenuItem_Click);
            //
            // takeNoneToolStripMenuItem
            //
            this.takeNoneToolStripMenuItem.Name = "takeNoneToolStripMenuItem";
            this.takeNoneToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.takeNoneToolStripMenuItem.Text = "Take N&one";
            this.takeNoneToolStripMenuItem.Click += new System.EventHandler(this.takeNoneToolStripMenuItem_Click);
            //
            // importAllToolStripMenuItem
            //
            this.importAllToolStripMenuItem.Name = "importAllToolStripMenuItem";
            this.importAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.importAllToolStripMenuItem.Text = "&Import All";
            this.importAllToolStripMenuItem.Click += new System.EventHandler(this.importAllToolStripMenuItem_Click);
            //
            // exportAllToolStripMenuItem
            //
            this.exportAllToolStripMenuItem.Name = "exportAllToolStripMenuItem";
            this.exportAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportAllToolStripMenuItem.Text = "&Export All";
            this.exportAllToolStripMenuItem.Click += new System.EventHandler(this.exportAllToolStripMenuItem_Click);
            //
            // SynchronizeTaskForm
            //
            this.AcceptButton = this.buttonSync;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(784, 564);
            this.Controls.Add(this.toolStripSelections);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSync);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "SynchronizeTaskForm";
            this.ShowIcon = false;
            this.Text = "Synchronize";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.toolStripSelections.ResumeLayout(false);
            this.toolStripSelections.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button buttonSync;
        private System.Windows.Forms.Button buttonCancel;
        private Belmebex.Base.Controls.BackgroundWorkerProgressControl backgroundWorkerProgressControl1;
        protected System.ComponentModel.BackgroundWorker backgroundWorkerSync;
        private System.Windows.Forms.ToolStrip toolStripSelections;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonUpToDateItems;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemShowUpToDateItems;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonOutOfDateItems;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectNoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectImportsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectExportsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonConflictItems;
        private System.Windows.Forms.ToolStripMenuItem takeNewestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem takeNoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAllToolStripMenuItem;
    }
}
