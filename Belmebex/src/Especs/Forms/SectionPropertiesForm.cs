/*
 * Shows a section's number, short title, release and revision in a dialog. Unless the dialog is
 * read-only, pressing OK writes the edited release and revision back to that same section object.
 * Setting Section refills all four boxes. IsReadOnly locks only the release and revision boxes,
 * because number and name are read-only from the designer. Release and revision text is trimmed
 * when each box validates.
 */
using System;
using System.Windows.Forms;
using Belmebex.Base.Forms;

namespace Belmebex.Especs.Forms
{
    /// <summary>
    /// A form to display/edit properties.
    /// </summary>
    public class SectionPropertiesForm : PersistentForm
    {
        /// <summary>
        /// This constructor has no section and leaves the form editable, so every box starts empty.
        /// </summary>
        public SectionPropertiesForm()
            : this(null, false)
        {
        }


        /// <summary>
        /// InitializeComponent must run first, because the Section and IsReadOnly setters write to
        /// the text boxes it creates.
        /// </summary>
        public SectionPropertiesForm(Section section, bool readOnly)
        {
            InitializeComponent();

            Section = section;
            IsReadOnly = readOnly;
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;

                textBoxRelease.ReadOnly =
                textBoxRevision.ReadOnly = isReadOnly;
            }
        }

        /// <summary>
        /// The <see cref="Section"/> whose properties we want to display.
        /// </summary>
        protected Section Section
        {
            get { return section; }
            set
            {
                section = value;

                UpdateRevisionText();
            }
        }

        /// <summary>
        /// This is protected virtual so a subclass can fill more fields. A null section clears
        /// every box. The name tooltip repeats the title, so a title longer than the borderless box
        /// can still be read.
        /// </summary>
        protected virtual void UpdateRevisionText()
        {
            textBoxNumber.Text = section == null ? string.Empty : section.GetDisplayNumber();

            textBoxName.Text = section == null ? string.Empty : section.GetShortTitle();
            toolTip1.SetToolTip(textBoxName, textBoxName.Text);

            textBoxRelease.Text = section == null ? string.Empty : section.GetMajorVersion();
            textBoxRevision.Text = section == null ? string.Empty : section.GetMinorVersion();
        }

        private void textBoxRelease_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //spaces get trimmed
            textBoxRelease.Text = textBoxRelease.Text.Trim();
        }

        private void textBoxRevision_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //spaces get trimmed
            textBoxRevision.Text = textBoxRevision.Text.Trim();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A read-only dialog or a null section still closes with OK but changes nothing.
            // Otherwise both versions are written, even if only one was edited.
            if (!IsReadOnly && section != null)
            {
                section.SetMajorVersion(textBoxRelease.Text);
                section.SetMinorVersion(textBoxRevision.Text);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelRelease = new System.Windows.Forms.Label();
            this.textBoxRelease = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxRevision = new System.Windows.Forms.TextBox();
            this.textBoxNumber = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelNumber = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelSeparator1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelRelease
            // 
            this.labelRelease.AutoSize = true;
            this.labelRelease.Location = new System.Drawing.Point(10, 80);
            this.labelRelease.Name = "labelRelease";
            this.labelRelease.Size = new System.Drawing.Size(49, 13);
            this.labelRelease.TabIndex = 0;
            this.labelRelease.Text = "&Release:";
            // 
            // textBoxRelease
            // 
            this.textBoxRelease.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRelease.Location = new System.Drawing.Point(65, 77);
            this.textBoxRelease.MaxLength = 16;
            this.textBoxRelease.Name = "textBoxRelease";
            this.textBoxRelease.Size = new System.Drawing.Size(315, 20);
            this.textBoxRelease.TabIndex = 1;
            this.textBoxRelease.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxRelease_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Re&vision:";
            // 
            // textBoxRevision
            // 
            this.textBoxRevision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRevision.Location = new System.Drawing.Point(65, 103);
            this.textBoxRevision.MaxLength = 16;
            this.textBoxRevision.Name = "textBoxRevision";
            this.textBoxRevision.Size = new System.Drawing.Size(315, 20);
            this.textBoxRevision.TabIndex = 3;
            this.textBoxRevision.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxRevision_Validating);
            // 
            // textBoxNumber
            // 
            this.textBoxNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxNumber.Location = new System.Drawing.Point(65, 15);
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.ReadOnly = true;
            this.textBoxNumber.Size = new System.Drawing.Size(315, 13);
            this.textBoxNumber.TabIndex = 7;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(224, 133);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(305, 133);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxName.Location = new System.Drawing.Point(65, 41);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(315, 13);
            this.textBoxName.TabIndex = 9;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(21, 41);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 8;
            this.labelName.Text = "Name:";
            // 
            // labelNumber
            // 
            this.labelNumber.AutoSize = true;
            this.labelNumber.Location = new System.Drawing.Point(12, 15);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Size = new System.Drawing.Size(47, 13);
            this.labelNumber.TabIndex = 6;
            this.labelNumber.Text = "Number:";
            // 
            // labelSeparator1
            // 
            this.labelSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSeparator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator1.Location = new System.Drawing.Point(12, 65);
            this.labelSeparator1.Name = "labelSeparator1";
            this.labelSeparator1.Size = new System.Drawing.Size(369, 2);
            this.labelSeparator1.TabIndex = 10;
            // 
            // SectionPropertiesForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(392, 168);
            this.Controls.Add(this.labelSeparator1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelNumber);
            this.Controls.Add(this.labelRelease);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxRevision);
            this.Controls.Add(this.textBoxRelease);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.textBoxNumber);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(408, 207);
            this.Name = "SectionPropertiesForm";
            this.ShowIcon = false;
            this.Text = "Section Properties";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These are the backing fields for IsReadOnly and Section. The section is changed in place
        /// on OK and is not copied.
        /// </summary>
        private bool isReadOnly;
        private Section section;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelRelease;
        private System.Windows.Forms.TextBox textBoxRelease;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxNumber;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelNumber;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// These controls are protected so a subclass can reach the buttons and the revision box.
        /// </summary>
        protected System.Windows.Forms.Button buttonOK;
        protected System.Windows.Forms.Button buttonCancel;
        protected System.Windows.Forms.TextBox textBoxRevision;
        private System.Windows.Forms.Label labelSeparator1;
    }
}
