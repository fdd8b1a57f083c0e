namespace Belmebex.VersionControl.Forms
{
    partial class SubmissionPreviewForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubmissionPreviewForm));
            this.ternPreviewView = new SubSystems.TE.Tern();
            this.toolStripMenu = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripComboBoxStyles = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonModify = new System.Windows.Forms.ToolStripButton();
            this.toolStripMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ternPreviewView
            // 
            this.ternPreviewView.BorderMargin = true;
            this.ternPreviewView.Command = 0;
            this.ternPreviewView.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.ternPreviewView.Data = "";
            this.ternPreviewView.DictPath = "";
            this.ternPreviewView.DoClassCleanup = false;
            this.ternPreviewView.DocxData = null;
            this.ternPreviewView.FittedView = false;
            this.ternPreviewView.HorzScrollBar = false;
            this.ternPreviewView.HtmlAddOnKey = "";
            this.ternPreviewView.InServer = false;
            this.ternPreviewView.InWebPage = false;
            this.ternPreviewView.Location = new System.Drawing.Point(0, 28);
            this.ternPreviewView.Name = "ternPreviewView";
            this.ternPreviewView.PageMode = true;
            this.ternPreviewView.PrintViewMode = true;
            this.ternPreviewView.ReadOnlyMode = false;
            this.ternPreviewView.RTFOutput = true;
            this.ternPreviewView.ShowRuler = true;
            this.ternPreviewView.ShowStatusBar = false;
            this.ternPreviewView.ShowToolBar = false;
            this.ternPreviewView.ShowVertRuler = false;
            this.ternPreviewView.Size = new System.Drawing.Size(816, 462);
            this.ternPreviewView.SpellTimeDllFolder = "";
            this.ternPreviewView.SpellTimeKey = "";
            this.ternPreviewView.TabIndex = 0;
            this.ternPreviewView.TernKey = "YOUR-TERN-KEY";
            this.ternPreviewView.UseWindow = true;
            this.ternPreviewView.VertScrollBar = true;
            this.ternPreviewView.WordWrap = true;
            this.ternPreviewView.TabStopChanged += new System.EventHandler(this.ternPreviewView_TabStopChanged);
            this.ternPreviewView.TextChanged += new System.EventHandler(this.ternPreviewView_TextChanged_1);
            this.ternPreviewView.Click += new System.EventHandler(this.ternPreviewView_Click);
            this.ternPreviewView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ternPreviewView_PreviewKeyDown);
            // 
            // toolStripMenu
            // 
            this.toolStripMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSave,
            this.toolStripComboBoxStyles,
            this.toolStripButtonModify});
            this.toolStripMenu.Location = new System.Drawing.Point(0, 0);
            this.toolStripMenu.Name = "toolStripMenu";
            this.toolStripMenu.Size = new System.Drawing.Size(816, 25);
            this.toolStripMenu.TabIndex = 1;
            this.toolStripMenu.Text = "toolStrip1";
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSave.Image")));
            this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSave.ToolTipText = "Save Changes";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripComboBoxStyles
            // 
            this.toolStripComboBoxStyles.Enabled = false;
            this.toolStripComboBoxStyles.Name = "toolStripComboBoxStyles";
            this.toolStripComboBoxStyles.Size = new System.Drawing.Size(150, 25);
            this.toolStripComboBoxStyles.ToolTipText = "Style List";
            this.toolStripComboBoxStyles.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxStyles_SelectedIndexChanged);
            // 
            // toolStripButtonModify
            // 
            this.toolStripButtonModify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonModify.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonModify.Image")));
            this.toolStripButtonModify.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModify.Name = "toolStripButtonModify";
            this.toolStripButtonModify.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonModify.ToolTipText = "Edit Style";
            this.toolStripButtonModify.Click += new System.EventHandler(this.toolStripButtonModify_Click);
            // 
            // SubmissionPreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(816, 490);
            this.Controls.Add(this.toolStripMenu);
            this.Controls.Add(this.ternPreviewView);
            this.Name = "SubmissionPreviewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "e-SPECS TOC Template Preview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SubmissionPreviewForm_FormClosing);
            this.Load += new System.EventHandler(this.SubmissionPreviewForm_Load);
            this.toolStripMenu.ResumeLayout(false);
            this.toolStripMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private SubSystems.TE.Tern ternPreviewView;
        private System.Windows.Forms.ToolStrip toolStripMenu;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ToolStripButton toolStripButtonModify;
        public System.Windows.Forms.ToolStripComboBox toolStripComboBoxStyles;
    }
}
