namespace Belmebex.Especs {
    partial class StartupScreenCtrl {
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupScreenCtrl));
            this.panelMain = new System.Windows.Forms.Panel();
            this.textBoxVersionsAltText = new System.Windows.Forms.TextBox();
            this.pictureBoxUnderMaintenance = new System.Windows.Forms.PictureBox();
            this.groupBoxProjects = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel_Projects = new System.Windows.Forms.FlowLayoutPanel();
            this.button_Project1 = new System.Windows.Forms.Button();
            this.button_Project2 = new System.Windows.Forms.Button();
            this.button_Project3 = new System.Windows.Forms.Button();
            this.button_Project4 = new System.Windows.Forms.Button();
            this.button_Project5 = new System.Windows.Forms.Button();
            this.webBrowserVersions = new System.Windows.Forms.WebBrowser();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUnderMaintenance)).BeginInit();
            this.groupBoxProjects.SuspendLayout();
            this.flowLayoutPanel_Projects.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.AutoSize = true;
            this.panelMain.BackColor = System.Drawing.Color.White;
            this.panelMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelMain.BackgroundImage")));
            this.panelMain.Controls.Add(this.textBoxVersionsAltText);
            this.panelMain.Controls.Add(this.pictureBoxUnderMaintenance);
            this.panelMain.Controls.Add(this.groupBoxProjects);
            this.panelMain.Controls.Add(this.webBrowserVersions);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelMain.MinimumSize = new System.Drawing.Size(800, 492);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(984, 754);
            this.panelMain.TabIndex = 1;
            this.panelMain.Paint += new System.Windows.Forms.PaintEventHandler(this.panelMain_Paint);
            // 
            // textBoxVersionsAltText
            // 
            this.textBoxVersionsAltText.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.textBoxVersionsAltText.BackColor = System.Drawing.Color.White;
            this.textBoxVersionsAltText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxVersionsAltText.Enabled = false;
            this.textBoxVersionsAltText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVersionsAltText.Location = new System.Drawing.Point(112, 388);
            this.textBoxVersionsAltText.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textBoxVersionsAltText.Multiline = true;
            this.textBoxVersionsAltText.Name = "textBoxVersionsAltText";
            this.textBoxVersionsAltText.ReadOnly = true;
            this.textBoxVersionsAltText.Size = new System.Drawing.Size(741, 62);
            this.textBoxVersionsAltText.TabIndex = 20;
            this.textBoxVersionsAltText.Text = "We are currently updating our start page server information.  This will not affect" +
    " the operations of your e-SPECS application.";
            this.textBoxVersionsAltText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxVersionsAltText.Visible = false;
            // 
            // pictureBoxUnderMaintenance
            // 
            this.pictureBoxUnderMaintenance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBoxUnderMaintenance.BackColor = System.Drawing.Color.White;
            this.pictureBoxUnderMaintenance.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxUnderMaintenance.Image")));
            this.pictureBoxUnderMaintenance.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxUnderMaintenance.InitialImage")));
            this.pictureBoxUnderMaintenance.Location = new System.Drawing.Point(7, 128);
            this.pictureBoxUnderMaintenance.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBoxUnderMaintenance.Name = "pictureBoxUnderMaintenance";
            this.pictureBoxUnderMaintenance.Size = new System.Drawing.Size(971, 252);
            this.pictureBoxUnderMaintenance.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxUnderMaintenance.TabIndex = 21;
            this.pictureBoxUnderMaintenance.TabStop = false;
            this.pictureBoxUnderMaintenance.Visible = false;
            // 
            // groupBoxProjects
            // 
            this.groupBoxProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProjects.BackColor = System.Drawing.Color.White;
            this.groupBoxProjects.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxProjects.BackgroundImage")));
            this.groupBoxProjects.Controls.Add(this.flowLayoutPanel_Projects);
            this.groupBoxProjects.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.groupBoxProjects.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxProjects.ForeColor = System.Drawing.Color.White;
            this.groupBoxProjects.Location = new System.Drawing.Point(4, 592);
            this.groupBoxProjects.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxProjects.Name = "groupBoxProjects";
            this.groupBoxProjects.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxProjects.Size = new System.Drawing.Size(971, 159);
            this.groupBoxProjects.TabIndex = 15;
            this.groupBoxProjects.TabStop = false;
            this.groupBoxProjects.Text = "Recent Projects:";
            this.groupBoxProjects.UseCompatibleTextRendering = true;
            // 
            // flowLayoutPanel_Projects
            // 
            this.flowLayoutPanel_Projects.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel_Projects.Controls.Add(this.button_Project1);
            this.flowLayoutPanel_Projects.Controls.Add(this.button_Project2);
            this.flowLayoutPanel_Projects.Controls.Add(this.button_Project3);
            this.flowLayoutPanel_Projects.Controls.Add(this.button_Project4);
            this.flowLayoutPanel_Projects.Controls.Add(this.button_Project5);
            this.flowLayoutPanel_Projects.Location = new System.Drawing.Point(8, 23);
            this.flowLayoutPanel_Projects.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.flowLayoutPanel_Projects.Name = "flowLayoutPanel_Projects";
            this.flowLayoutPanel_Projects.Size = new System.Drawing.Size(955, 128);
            this.flowLayoutPanel_Projects.TabIndex = 1;
            // 
            // button_Project1
            // 
            this.button_Project1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_Project1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Project1.BackgroundImage")));
            this.button_Project1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_Project1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Project1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Project1.ForeColor = System.Drawing.Color.White;
            this.button_Project1.Location = new System.Drawing.Point(4, 4);
            this.button_Project1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button_Project1.MaximumSize = new System.Drawing.Size(133, 123);
            this.button_Project1.MinimumSize = new System.Drawing.Size(133, 123);
            this.button_Project1.Name = "button_Project1";
            this.button_Project1.Size = new System.Drawing.Size(133, 123);
            this.button_Project1.TabIndex = 1;
            this.button_Project1.TabStop = false;
            this.button_Project1.Text = "Project1";
            this.button_Project1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Project1.UseMnemonic = false;
            this.button_Project1.UseVisualStyleBackColor = true;
            this.button_Project1.Click += new System.EventHandler(this.button_Project1_Click);
            // 
            // button_Project2
            // 
            this.button_Project2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_Project2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Project2.BackgroundImage")));
            this.button_Project2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_Project2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Project2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Project2.ForeColor = System.Drawing.Color.White;
            this.button_Project2.Location = new System.Drawing.Point(145, 4);
            this.button_Project2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button_Project2.MaximumSize = new System.Drawing.Size(133, 123);
            this.button_Project2.MinimumSize = new System.Drawing.Size(133, 123);
            this.button_Project2.Name = "button_Project2";
            this.button_Project2.Size = new System.Drawing.Size(133, 123);
            this.button_Project2.TabIndex = 1;
            this.button_Project2.TabStop = false;
            this.button_Project2.Text = "Project1";
            this.button_Project2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Project2.UseMnemonic = false;
            this.button_Project2.UseVisualStyleBackColor = true;
            this.button_Project2.Click += new System.EventHandler(this.button_Project2_Click);
            // 
            // button_Project3
            // 
            this.button_Project3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_Project3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Project3.BackgroundImage")));
            this.button_Project3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_Project3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Project3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Project3.ForeColor = System.Drawing.Color.White;
            this.button_Project3.Location = new System.Drawing.Point(286, 4);
            this.button_Project3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button_Project3.MaximumSize = new System.Drawing.Size(133, 123);
            this.button_Project3.MinimumSize = new System.Drawing.Size(133, 123);
            this.button_Project3.Name = "button_Project3";
            this.button_Project3.Size = new System.Drawing.Size(133, 123);
            this.button_Project3.TabIndex = 1;
            this.button_Project3.TabStop = false;
            this.button_Project3.Text = "Project1";
            this.button_Project3.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Project3.UseMnemonic = false;
            this.button_Project3.UseVisualStyleBackColor = true;
            this.button_Project3.Click += new System.EventHandler(this.button_Project3_Click);
            // 
            // button_Project4
            // 
            this.button_Project4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_Project4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Project4.BackgroundImage")));
            this.button_Project4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_Project4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Project4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Project4.ForeColor = System.Drawing.Color.White;
            this.button_Project4.Location = new System.Drawing.Point(427, 4);
            this.button_Project4.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button_Project4.MaximumSize = new System.Drawing.Size(133, 123);
            this.button_Project4.MinimumSize = new System.Drawing.Size(133, 123);
            this.button_Project4.Name = "button_Project4";
            this.button_Project4.Size = new System.Drawing.Size(133, 123);
            this.button_Project4.TabIndex = 1;
            this.button_Project4.TabStop = false;
            this.button_Project4.Text = "Project1";
            this.button_Project4.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Project4.UseMnemonic = false;
            this.button_Project4.UseVisualStyleBackColor = true;
            this.button_Project4.Click += new System.EventHandler(this.button_Project4_Click);
            // 
            // button_Project5
            // 
            this.button_Project5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_Project5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Project5.BackgroundImage")));
            this.button_Project5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_Project5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button_Project5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Project5.ForeColor = System.Drawing.Color.White;
            this.button_Project5.Location = new System.Drawing.Point(568, 4);
            this.button_Project5.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.button_Project5.MaximumSize = new System.Drawing.Size(133, 123);
            this.button_Project5.MinimumSize = new System.Drawing.Size(133, 123);
            this.button_Project5.Name = "button_Project5";
            this.button_Project5.Size = new System.Drawing.Size(133, 123);
            this.button_Project5.TabIndex = 1;
            this.button_Project5.TabStop = false;
            this.button_Project5.Text = "Project1";
            this.button_Project5.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Project5.UseMnemonic = false;
            this.button_Project5.UseVisualStyleBackColor = true;
            this.button_Project5.Click += new System.EventHandler(this.button_Project5_Click);
            // 
            // webBrowserVersions
            // 
            this.webBrowserVersions.AllowWebBrowserDrop = false;
            this.webBrowserVersions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowserVersions.IsWebBrowserContextMenuEnabled = false;
            this.webBrowserVersions.Location = new System.Drawing.Point(0, 0);
            this.webBrowserVersions.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowserVersions.Name = "webBrowserVersions";
            this.webBrowserVersions.ScriptErrorsSuppressed = true;
            this.webBrowserVersions.Size = new System.Drawing.Size(984, 588);
            this.webBrowserVersions.TabIndex = 0;
            this.webBrowserVersions.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowserVersions.Visible = false;
            this.webBrowserVersions.WebBrowserShortcutsEnabled = false;
            this.webBrowserVersions.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserVersions_DocumentCompleted);
            // 
            // StartupScreenCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.panelMain);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MinimumSize = new System.Drawing.Size(800, 492);
            this.Name = "StartupScreenCtrl";
            this.Size = new System.Drawing.Size(984, 754);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUnderMaintenance)).EndInit();
            this.groupBoxProjects.ResumeLayout(false);
            this.flowLayoutPanel_Projects.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.WebBrowser webBrowserVersions;
        private System.Windows.Forms.GroupBox groupBoxProjects;
        private System.Windows.Forms.TextBox textBoxVersionsAltText;
        private System.Windows.Forms.PictureBox pictureBoxUnderMaintenance;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Projects;
        private System.Windows.Forms.Button button_Project1;
        private System.Windows.Forms.Button button_Project2;
        private System.Windows.Forms.Button button_Project3;
        private System.Windows.Forms.Button button_Project4;
        private System.Windows.Forms.Button button_Project5;
    }
}
