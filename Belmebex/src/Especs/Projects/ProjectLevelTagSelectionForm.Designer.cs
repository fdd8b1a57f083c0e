namespace Belmebex.Especs.Projects 
{
    partial class ProjectLevelTagSelectionForm 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) 
        {
            if( disposing && ( components != null ) ) 
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            this.projectLevelTagTreeView1 = new Belmebex.Especs.Projects.ProjectLevelTagTreeView( this.components );
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelProjectTags = new System.Windows.Forms.Label();
            this.buttonUnselectAll = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // projectLevelTagTreeView1
            // 
            this.projectLevelTagTreeView1.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
            | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right );
            this.projectLevelTagTreeView1.AutoExpandRootNodes = false;
            this.projectLevelTagTreeView1.CascadeKeys = System.Windows.Forms.Keys.Shift;
            this.projectLevelTagTreeView1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.projectLevelTagTreeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.projectLevelTagTreeView1.EnableDragDrop = false;
            this.projectLevelTagTreeView1.EnforceHierarchy = true;
            this.projectLevelTagTreeView1.Filter = null;
            this.projectLevelTagTreeView1.ImageIndex = 0;
            this.projectLevelTagTreeView1.Location = new System.Drawing.Point( 12, 31 );
            this.projectLevelTagTreeView1.Name = "projectLevelTagTreeView1";
            this.projectLevelTagTreeView1.Project = null;
            this.projectLevelTagTreeView1.SelectedImageIndex = 0;
            this.projectLevelTagTreeView1.ShowLines = false;
            this.projectLevelTagTreeView1.Size = new System.Drawing.Size( 326, 243 );
            this.projectLevelTagTreeView1.Sorted = true;
            this.projectLevelTagTreeView1.TabIndex = 1;
            this.projectLevelTagTreeView1.UserCanCheckNodes = true;
            this.projectLevelTagTreeView1.UserCanModifyNodes = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) );
            this.buttonOK.Location = new System.Drawing.Point( 176, 280 );
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size( 75, 23 );
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler( this.buttonOK_Click );
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) );
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point( 257, 280 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size( 75, 23 );
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelProjectTags
            // 
            this.labelProjectTags.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) );
            this.labelProjectTags.Location = new System.Drawing.Point( 12, 9 );
            this.labelProjectTags.Name = "labelProjectTags";
            this.labelProjectTags.Size = new System.Drawing.Size( 329, 19 );
            this.labelProjectTags.TabIndex = 0;
            this.labelProjectTags.Text = "Select the options to apply to all current and future sections.";
            // 
            // buttonUnselectAll
            // 
            this.buttonUnselectAll.Anchor = ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) );
            this.buttonUnselectAll.Location = new System.Drawing.Point( 93, 280 );
            this.buttonUnselectAll.Name = "buttonUnselectAll";
            this.buttonUnselectAll.Size = new System.Drawing.Size( 75, 23 );
            this.buttonUnselectAll.TabIndex = 3;
            this.buttonUnselectAll.Text = "&Unselect All";
            this.buttonUnselectAll.UseVisualStyleBackColor = true;
            this.buttonUnselectAll.Click += new System.EventHandler( this.buttonUnselectAll_Click );
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) );
            this.buttonSelectAll.Location = new System.Drawing.Point( 12, 280 );
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size( 75, 23 );
            this.buttonSelectAll.TabIndex = 2;
            this.buttonSelectAll.Text = "&Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler( this.buttonSelectAll_Click );
            // 
            // ProjectLevelTagSelectionForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size( 344, 315 );
            this.Controls.Add( this.projectLevelTagTreeView1 );
            this.Controls.Add( this.buttonUnselectAll );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonSelectAll );
            this.Controls.Add( this.labelProjectTags );
            this.Controls.Add( this.buttonOK );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size( 360, 354 );
            this.Name = "ProjectLevelTagSelectionForm";
            this.ShowIcon = false;
            this.Text = TitlePrefix_Default;
            this.ResumeLayout( false );

        }

        #endregion

        private ProjectLevelTagTreeView projectLevelTagTreeView1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelProjectTags;
        private System.Windows.Forms.Button buttonUnselectAll;
        private System.Windows.Forms.Button buttonSelectAll;

    }
}
