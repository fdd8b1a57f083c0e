using System;

namespace Belmebex.Base.Controls
{
    /// <summary>A user control containing a label and a text box (both optional).</summary>
    public partial class TextEntryControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelEntry;
        private System.Windows.Forms.Button buttonAccept;

        /// <summary>Releases unmanaged resources and optionally release managed resources.</summary>
        /// <param name="disposing">Whether to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>Initializes visual properties of this control.</summary>
        private void InitializeComponent()
        {
            this.labelEntry = new System.Windows.Forms.Label();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.extendedTextBoxEntry = new Belmebex.Base.Controls.ExtendedTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelEntry
            // 
            this.labelEntry.AutoSize = true;
            this.labelEntry.Location = new System.Drawing.Point(3, 8);
            this.labelEntry.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.labelEntry.Name = "labelEntry";
            this.labelEntry.Size = new System.Drawing.Size(36, 13);
            this.labelEntry.TabIndex = 0;
            this.labelEntry.Text = "Label:";
            this.labelEntry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonAccept
            // 
            this.buttonAccept.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonAccept.AutoSize = true;
            this.buttonAccept.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonAccept.Location = new System.Drawing.Point(253, 3);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(51, 21);
            this.buttonAccept.TabIndex = 2;
            this.buttonAccept.Text = "Accept";
            this.buttonAccept.UseVisualStyleBackColor = true;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.labelEntry, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonAccept, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.extendedTextBoxEntry, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(307, 27);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // extendedTextBoxEntry
            // 
            this.extendedTextBoxEntry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.extendedTextBoxEntry.Location = new System.Drawing.Point(45, 5);
            this.extendedTextBoxEntry.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.extendedTextBoxEntry.Name = "extendedTextBoxEntry";
            this.extendedTextBoxEntry.SelectAllOnFocus = true;
            this.extendedTextBoxEntry.Size = new System.Drawing.Size(202, 20);
            this.extendedTextBoxEntry.TabIndex = 1;
            this.extendedTextBoxEntry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.extendedTextBoxEntry_KeyDown);
            this.extendedTextBoxEntry.TextChanged += new System.EventHandler(this.extendedTextBoxEntry_TextChanged);
            // 
            // TextEntryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(110, 27);
            this.Name = "TextEntryControl";
            this.Size = new System.Drawing.Size(307, 27);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ExtendedTextBox extendedTextBoxEntry;
    }
}
