using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    /// <summary>A control that displays a horizontal line.</summary>
	public partial class Separator
	{
        private IContainer components;
        private Label labelSeparator;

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
            labelSeparator = new Label();
            SuspendLayout();
            ////
            //// labelSeparator
            ////
            labelSeparator.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelSeparator.BorderStyle = BorderStyle.Fixed3D;
            labelSeparator.Location = new System.Drawing.Point(0, 0);
            labelSeparator.Name = "labelSeparator";
            labelSeparator.Size = new System.Drawing.Size(147, 2);
            labelSeparator.TabIndex = 0;
            ////
            //// Separator
            ////
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(labelSeparator);
            Name = "Separator";
            Size = new System.Drawing.Size(150, 2);
            ResumeLayout(false);
        }
	}
}
