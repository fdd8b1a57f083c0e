namespace Belmebex.Integration.Keynotes
{
  partial class KeynoteBindingChangeKeyForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.keynoteSelectionControl1 = new Belmebex.Integration.Keynotes.KeynoteSelectionControl();
      this.buttonSelect = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // keynoteSelectionControl1
      // 
      this.keynoteSelectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.keynoteSelectionControl1.Location = new System.Drawing.Point(12, 12);
      this.keynoteSelectionControl1.Name = "keynoteSelectionControl1";
      this.keynoteSelectionControl1.SelectedKeynote = null;
      this.keynoteSelectionControl1.Size = new System.Drawing.Size(460, 112);
      this.keynoteSelectionControl1.TabIndex = 0;
      // 
      // buttonSelect
      // 
      this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonSelect.Location = new System.Drawing.Point(266, 130);
      this.buttonSelect.Name = "buttonSelect";
      this.buttonSelect.Size = new System.Drawing.Size(125, 23);
      this.buttonSelect.TabIndex = 1;
      this.buttonSelect.Text = "Change To Selected";
      this.buttonSelect.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(397, 130);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // KeynoteBindingChangeKeyForm
      // 
      this.AcceptButton = this.buttonSelect;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(484, 165);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonSelect);
      this.Controls.Add(this.keynoteSelectionControl1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(300, 150);
      this.Name = "KeynoteBindingChangeKeyForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Change Binding Key";
      this.ResumeLayout(false);

    }

    #endregion

    private KeynoteSelectionControl keynoteSelectionControl1;
    private System.Windows.Forms.Button buttonSelect;
    private System.Windows.Forms.Button buttonCancel;
  }
}
