using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    ///<summary>A control for selecting one or more items from a list.</summary>
	public partial class MultiItemSelector
	{
        private IContainer components;
        private CheckedListBox checkedListBox1;
        private Button buttonSelectAll;
        private Button buttonClearAll;

        /// <summary>Releases unmanaged resources and optionally release managed resources.</summary>
        /// <param name="disposing">Whether to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>Initializes visual properties of this control.</summary>
        private void InitializeComponent()
        {
            checkedListBox1 = new CheckedListBox();
            buttonSelectAll = new Button();
            buttonClearAll = new Button();
            SuspendLayout();
            ////
            //// checkedListBox1
            ////
            checkedListBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            checkedListBox1.CheckOnClick = true;
            checkedListBox1.FormattingEnabled = true;
            checkedListBox1.Location = new System.Drawing.Point(3, 3);
            checkedListBox1.Name = "checkedListBox1";
            checkedListBox1.Size = new System.Drawing.Size(294, 139);
            checkedListBox1.TabIndex = 0;
            ////
            //// buttonSelectAll
            ////
            buttonSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            buttonSelectAll.Location = new System.Drawing.Point(0, 155);
            buttonSelectAll.Name = "buttonSelectAll";
            buttonSelectAll.Size = new System.Drawing.Size(75, 23);
            buttonSelectAll.TabIndex = 1;
            buttonSelectAll.Text = "&Select All";
            buttonSelectAll.UseVisualStyleBackColor = true;
            buttonSelectAll.Click += new EventHandler(buttonSelectAll_Click);
            ////
            //// buttonClearAll
            ////
            buttonClearAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            buttonClearAll.Location = new System.Drawing.Point(81, 155);
            buttonClearAll.Name = "buttonClearAll";
            buttonClearAll.Size = new System.Drawing.Size(75, 23);
            buttonClearAll.TabIndex = 2;
            buttonClearAll.Text = "&Clear All";
            buttonClearAll.UseVisualStyleBackColor = true;
            buttonClearAll.Click += new EventHandler(buttonClearAll_Click);
            ////
            //// MultiItemSelector
            ////
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(buttonClearAll);
            Controls.Add(buttonSelectAll);
            Controls.Add(checkedListBox1);
            Name = "MultiItemSelector";
            Size = new System.Drawing.Size(300, 181);
            ResumeLayout(false);
        }
	}
}
