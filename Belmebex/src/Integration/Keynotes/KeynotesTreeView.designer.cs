namespace Belmebex.Integration.Keynotes
{
    partial class KeynotesTreeView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripSection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemRefreshSectionKeynotes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAfterRefresh = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemChangeSection = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemResetSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAfterResetSelection = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparatorAfterNormalizeModifiersSection = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemRegenerateKeynotes = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripSuffix = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemNormalizeModifiers = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripKeynote = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemCopyKeynote = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEditKeynote = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDeleteKeynote = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripRoot = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemResetSelectionRoot = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItemNormalizeModifiersSection = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripSection.SuspendLayout();
            this.contextMenuStripSuffix.SuspendLayout();
            this.contextMenuStripKeynote.SuspendLayout();
            this.contextMenuStripRoot.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMenuItemNormalizeModifiersSection
            // 
            toolStripMenuItemNormalizeModifiersSection.Name = "toolStripMenuItemNormalizeModifiersSection";
            toolStripMenuItemNormalizeModifiersSection.Size = new System.Drawing.Size(184, 22);
            toolStripMenuItemNormalizeModifiersSection.Text = "Re&number Keynotes";
            toolStripMenuItemNormalizeModifiersSection.Click += new System.EventHandler(this.toolStripMenuItemNormalizeModifiersSection_Click);
            // 
            // contextMenuStripSection
            // 
            this.contextMenuStripSection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemRefreshSectionKeynotes,
            this.toolStripSeparatorAfterRefresh,
            this.toolStripMenuItemChangeSection,
            this.toolStripMenuItemResetSelection,
            this.toolStripSeparatorAfterResetSelection,
            toolStripMenuItemNormalizeModifiersSection,
            this.toolStripSeparatorAfterNormalizeModifiersSection,
            this.toolStripMenuItemRegenerateKeynotes});
            this.contextMenuStripSection.Name = "contextMenuStripSection";
            this.contextMenuStripSection.Size = new System.Drawing.Size(185, 132);
            this.contextMenuStripSection.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSection_Opening);
            // 
            // toolStripMenuItemRefreshSectionKeynotes
            // 
            this.toolStripMenuItemRefreshSectionKeynotes.Name = "toolStripMenuItemRefreshSectionKeynotes";
            this.toolStripMenuItemRefreshSectionKeynotes.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItemRefreshSectionKeynotes.Text = "&Refresh";
            this.toolStripMenuItemRefreshSectionKeynotes.Click += new System.EventHandler(this.toolStripMenuItemRefreshSectionKeynotes_Click);
            // 
            // toolStripSeparatorAfterRefresh
            // 
            this.toolStripSeparatorAfterRefresh.Name = "toolStripSeparatorAfterRefresh";
            this.toolStripSeparatorAfterRefresh.Size = new System.Drawing.Size(181, 6);
            // 
            // toolStripMenuItemChangeSection
            // 
            this.toolStripMenuItemChangeSection.Name = "toolStripMenuItemChangeSection";
            this.toolStripMenuItemChangeSection.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItemChangeSection.Text = "&Change Section...";
            this.toolStripMenuItemChangeSection.Click += new System.EventHandler(this.toolStripMenuItemChangeSection_Click);
            // 
            // toolStripMenuItemResetSelection
            // 
            this.toolStripMenuItemResetSelection.Name = "toolStripMenuItemResetSelection";
            this.toolStripMenuItemResetSelection.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItemResetSelection.Text = "R&eset Selection";
            this.toolStripMenuItemResetSelection.Click += new System.EventHandler(this.toolStripMenuItemResetSelection_Click);
            // 
            // toolStripSeparatorAfterResetSelection
            // 
            this.toolStripSeparatorAfterResetSelection.Name = "toolStripSeparatorAfterResetSelection";
            this.toolStripSeparatorAfterResetSelection.Size = new System.Drawing.Size(181, 6);
            // 
            // toolStripSeparatorAfterNormalizeModifiersSection
            // 
            this.toolStripSeparatorAfterNormalizeModifiersSection.Name = "toolStripSeparatorAfterNormalizeModifiersSection";
            this.toolStripSeparatorAfterNormalizeModifiersSection.Size = new System.Drawing.Size(181, 6);
            // 
            // toolStripMenuItemRegenerateKeynotes
            // 
            this.toolStripMenuItemRegenerateKeynotes.Name = "toolStripMenuItemRegenerateKeynotes";
            this.toolStripMenuItemRegenerateKeynotes.Size = new System.Drawing.Size(184, 22);
            this.toolStripMenuItemRegenerateKeynotes.Text = "Re&generate Keynotes";
            this.toolStripMenuItemRegenerateKeynotes.Click += new System.EventHandler(this.toolStripMenuItemRegenerateKeynotes_Click);
            // 
            // contextMenuStripSuffix
            // 
            this.contextMenuStripSuffix.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemNormalizeModifiers});
            this.contextMenuStripSuffix.Name = "contextMenuStripSuffix";
            this.contextMenuStripSuffix.Size = new System.Drawing.Size(181, 26);
            this.contextMenuStripSuffix.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSuffix_Opening);
            // 
            // toolStripMenuItemNormalizeModifiers
            // 
            this.toolStripMenuItemNormalizeModifiers.Name = "toolStripMenuItemNormalizeModifiers";
            this.toolStripMenuItemNormalizeModifiers.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItemNormalizeModifiers.Text = "Renumber Keynotes";
            this.toolStripMenuItemNormalizeModifiers.Click += new System.EventHandler(this.toolStripMenuItemNormalizeModifiers_Click);
            // 
            // contextMenuStripKeynote
            // 
            this.contextMenuStripKeynote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCopyKeynote,
            this.toolStripMenuItemEditKeynote,
            this.toolStripMenuItemDeleteKeynote});
            this.contextMenuStripKeynote.Name = "contextMenuStripKeynote";
            this.contextMenuStripKeynote.Size = new System.Drawing.Size(118, 70);
            this.contextMenuStripKeynote.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripKeynote_Opening);
            // 
            // toolStripMenuItemCopyKeynote
            // 
            this.toolStripMenuItemCopyKeynote.Name = "toolStripMenuItemCopyKeynote";
            this.toolStripMenuItemCopyKeynote.Size = new System.Drawing.Size(117, 22);
            this.toolStripMenuItemCopyKeynote.Text = "Copy...";
            this.toolStripMenuItemCopyKeynote.Click += new System.EventHandler(this.toolStripMenuItemCopyKeynote_Click);
            // 
            // toolStripMenuItemEditKeynote
            // 
            this.toolStripMenuItemEditKeynote.Name = "toolStripMenuItemEditKeynote";
            this.toolStripMenuItemEditKeynote.Size = new System.Drawing.Size(117, 22);
            this.toolStripMenuItemEditKeynote.Text = "Edit...";
            this.toolStripMenuItemEditKeynote.Click += new System.EventHandler(this.toolStripMenuItemEditKeynote_Click);
            // 
            // toolStripMenuItemDeleteKeynote
            // 
            this.toolStripMenuItemDeleteKeynote.Name = "toolStripMenuItemDeleteKeynote";
            this.toolStripMenuItemDeleteKeynote.Size = new System.Drawing.Size(117, 22);
            this.toolStripMenuItemDeleteKeynote.Text = "Remove";
            this.toolStripMenuItemDeleteKeynote.Click += new System.EventHandler(this.toolStripMenuItemDeleteKeynote_Click);
            // 
            // contextMenuStripRoot
            // 
            this.contextMenuStripRoot.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemResetSelectionRoot});
            this.contextMenuStripRoot.Name = "contextMenuStripRoot";
            this.contextMenuStripRoot.Size = new System.Drawing.Size(154, 26);
            this.contextMenuStripRoot.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripRoot_Opening);
            // 
            // toolStripMenuItemResetSelectionRoot
            // 
            this.toolStripMenuItemResetSelectionRoot.Name = "toolStripMenuItemResetSelectionRoot";
            this.toolStripMenuItemResetSelectionRoot.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItemResetSelectionRoot.Text = "&Reset Selection";
            this.toolStripMenuItemResetSelectionRoot.Click += new System.EventHandler(this.toolStripMenuItemResetSelectionRoot_Click);
            // 
            // KeynotesTreeView
            // 
            this.AllowDrop = true;
            this.CheckBoxes = true;
            this.contextMenuStripSection.ResumeLayout(false);
            this.contextMenuStripSuffix.ResumeLayout(false);
            this.contextMenuStripKeynote.ResumeLayout(false);
            this.contextMenuStripRoot.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStripSection;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemResetSelection;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSuffix;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemNormalizeModifiers;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripKeynote;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCopyKeynote;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEditKeynote;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDeleteKeynote;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterResetSelection;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterNormalizeModifiersSection;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRegenerateKeynotes;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemChangeSection;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRoot;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemResetSelectionRoot;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRefreshSectionKeynotes;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterRefresh;
    }
}
