namespace Belmebex.Integration.Assemblies {
    partial class AssemblyToSectionAssociationForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.checkedListBoxSections = new System.Windows.Forms.CheckedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonAddAssembly = new System.Windows.Forms.Button();
            this.buttonRemoveAssembly = new System.Windows.Forms.Button();
            this.CheckedlistBoxAssemblies = new System.Windows.Forms.CheckedListBox();
            this.checkBoxShowBoundSections = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkedListBoxSections
            // 
            this.checkedListBoxSections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxSections.CheckOnClick = true;
            this.checkedListBoxSections.FormattingEnabled = true;
            this.checkedListBoxSections.Location = new System.Drawing.Point(373, 30);
            this.checkedListBoxSections.Name = "checkedListBoxSections";
            this.checkedListBoxSections.Size = new System.Drawing.Size(249, 304);
            this.checkedListBoxSections.TabIndex = 3;
            this.checkedListBoxSections.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxSections_SelectedIndexChanged);
            this.checkedListBoxSections.KeyUp += new System.Windows.Forms.KeyEventHandler(this.checkedListBoxSections_KeyUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Assembly Descriptions:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(370, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Project Sections:";
            // 
            // buttonAddAssembly
            // 
            this.buttonAddAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddAssembly.Location = new System.Drawing.Point(124, 290);
            this.buttonAddAssembly.Name = "buttonAddAssembly";
            this.buttonAddAssembly.Size = new System.Drawing.Size(115, 23);
            this.buttonAddAssembly.TabIndex = 1;
            this.buttonAddAssembly.Text = "Add Assembly...";
            this.buttonAddAssembly.UseVisualStyleBackColor = true;
            this.buttonAddAssembly.Click += new System.EventHandler(this.buttonAddAssembly_Click);
            // 
            // buttonRemoveAssembly
            // 
            this.buttonRemoveAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemoveAssembly.Location = new System.Drawing.Point(245, 290);
            this.buttonRemoveAssembly.Name = "buttonRemoveAssembly";
            this.buttonRemoveAssembly.Size = new System.Drawing.Size(122, 23);
            this.buttonRemoveAssembly.TabIndex = 2;
            this.buttonRemoveAssembly.Text = "Remove Assembly";
            this.buttonRemoveAssembly.UseVisualStyleBackColor = true;
            this.buttonRemoveAssembly.Click += new System.EventHandler(this.buttonRemoveAssembly_Click);
            // 
            // CheckedlistBoxAssemblies
            // 
            this.CheckedlistBoxAssemblies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.CheckedlistBoxAssemblies.FormattingEnabled = true;
            this.CheckedlistBoxAssemblies.Location = new System.Drawing.Point(5, 30);
            this.CheckedlistBoxAssemblies.Name = "CheckedlistBoxAssemblies";
            this.CheckedlistBoxAssemblies.Size = new System.Drawing.Size(362, 259);
            this.CheckedlistBoxAssemblies.Sorted = true;
            this.CheckedlistBoxAssemblies.TabIndex = 0;
            this.CheckedlistBoxAssemblies.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckedlistBoxAssemblies_ItemCheck);
            this.CheckedlistBoxAssemblies.SelectedIndexChanged += new System.EventHandler(this.CheckedlistBoxAssemblies_SelectedIndexChanged);
            // 
            // checkBoxShowBoundSections
            // 
            this.checkBoxShowBoundSections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxShowBoundSections.AutoSize = true;
            this.checkBoxShowBoundSections.Checked = true;
            this.checkBoxShowBoundSections.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowBoundSections.Location = new System.Drawing.Point(373, 335);
            this.checkBoxShowBoundSections.Name = "checkBoxShowBoundSections";
            this.checkBoxShowBoundSections.Size = new System.Drawing.Size(131, 17);
            this.checkBoxShowBoundSections.TabIndex = 6;
            this.checkBoxShowBoundSections.Text = "Show Bound Sections";
            this.checkBoxShowBoundSections.UseVisualStyleBackColor = true;
            this.checkBoxShowBoundSections.CheckedChanged += new System.EventHandler(this.checkBoxShowBoundSections_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.checkBoxShowBoundSections);
            this.groupBox1.Controls.Add(this.CheckedlistBoxAssemblies);
            this.groupBox1.Controls.Add(this.buttonRemoveAssembly);
            this.groupBox1.Controls.Add(this.buttonAddAssembly);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.checkedListBoxSections);
            this.groupBox1.Location = new System.Drawing.Point(7, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(630, 360);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.buttonImport);
            this.groupBox2.Controls.Add(this.buttonExport);
            this.groupBox2.Controls.Add(this.buttonClose);
            this.groupBox2.Location = new System.Drawing.Point(10, 382);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(626, 46);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            // 
            // buttonImport
            // 
            this.buttonImport.Location = new System.Drawing.Point(87, 17);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(75, 23);
            this.buttonImport.TabIndex = 7;
            this.buttonImport.Text = "Import...";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Location = new System.Drawing.Point(6, 17);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(75, 23);
            this.buttonExport.TabIndex = 6;
            this.buttonExport.Text = "Export...";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(544, 17);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "Done";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // AssemblyToSectionAssociationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(641, 442);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(657, 480);
            this.Name = "AssemblyToSectionAssociationForm";
            this.ShowIcon = false;
            this.Text = "Assembly To Section Associations";
            this.Load += new System.EventHandler(this.AssemblyToSectionAssociation_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxSections;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonAddAssembly;
        private System.Windows.Forms.Button buttonRemoveAssembly;
        private System.Windows.Forms.CheckedListBox CheckedlistBoxAssemblies;
        private System.Windows.Forms.CheckBox checkBoxShowBoundSections;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
