namespace Belmebex.Integration.Keynotes
{
  partial class KeynoteBindingAddForm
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
      this.comboBoxSection = new System.Windows.Forms.ComboBox();
      this.labelSection = new System.Windows.Forms.Label();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonCreate = new System.Windows.Forms.Button();
      this.radioButtonAllKeynotes = new System.Windows.Forms.RadioButton();
      this.radioButtonSpecificKeynote = new System.Windows.Forms.RadioButton();
      this.keynoteSelectionControl1 = new Belmebex.Integration.Keynotes.KeynoteSelectionControl();
      this.SuspendLayout();
      // 
      // comboBoxSection
      // 
      this.comboBoxSection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxSection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxSection.FormattingEnabled = true;
      this.comboBoxSection.Location = new System.Drawing.Point(64, 12);
      this.comboBoxSection.Name = "comboBoxSection";
      this.comboBoxSection.Size = new System.Drawing.Size(408, 21);
      this.comboBoxSection.Sorted = true;
      this.comboBoxSection.TabIndex = 1;
      this.comboBoxSection.SelectedIndexChanged += new System.EventHandler(this.comboBoxSection_SelectedIndexChanged);
      // 
      // labelSection
      // 
      this.labelSection.AutoSize = true;
      this.labelSection.Location = new System.Drawing.Point(12, 15);
      this.labelSection.Name = "labelSection";
      this.labelSection.Size = new System.Drawing.Size(46, 13);
      this.labelSection.TabIndex = 0;
      this.labelSection.Text = "&Section:";
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(397, 160);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 6;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonCreate
      // 
      this.buttonCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonCreate.Location = new System.Drawing.Point(316, 160);
      this.buttonCreate.Name = "buttonCreate";
      this.buttonCreate.Size = new System.Drawing.Size(75, 23);
      this.buttonCreate.TabIndex = 5;
      this.buttonCreate.Text = "A&dd";
      this.buttonCreate.UseVisualStyleBackColor = true;
      // 
      // radioButtonAllKeynotes
      // 
      this.radioButtonAllKeynotes.AutoSize = true;
      this.radioButtonAllKeynotes.Location = new System.Drawing.Point(15, 39);
      this.radioButtonAllKeynotes.Name = "radioButtonAllKeynotes";
      this.radioButtonAllKeynotes.Size = new System.Drawing.Size(271, 17);
      this.radioButtonAllKeynotes.TabIndex = 2;
      this.radioButtonAllKeynotes.TabStop = true;
      this.radioButtonAllKeynotes.Text = "&Add bindings for all unbound keynotes in the section";
      this.radioButtonAllKeynotes.UseVisualStyleBackColor = true;
      // 
      // radioButtonSpecificKeynote
      // 
      this.radioButtonSpecificKeynote.AutoSize = true;
      this.radioButtonSpecificKeynote.Location = new System.Drawing.Point(15, 62);
      this.radioButtonSpecificKeynote.Name = "radioButtonSpecificKeynote";
      this.radioButtonSpecificKeynote.Size = new System.Drawing.Size(197, 17);
      this.radioButtonSpecificKeynote.TabIndex = 3;
      this.radioButtonSpecificKeynote.TabStop = true;
      this.radioButtonSpecificKeynote.Text = "Add a binding for a specific &keynote:";
      this.radioButtonSpecificKeynote.UseVisualStyleBackColor = true;
      this.radioButtonSpecificKeynote.CheckedChanged += new System.EventHandler(this.radioButtonSpecificKeynote_CheckedChanged);
      // 
      // keynoteSelectionControl1
      // 
      this.keynoteSelectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.keynoteSelectionControl1.Location = new System.Drawing.Point(15, 85);
      this.keynoteSelectionControl1.Name = "keynoteSelectionControl1";
      this.keynoteSelectionControl1.SelectedKeynote = null;
      this.keynoteSelectionControl1.Size = new System.Drawing.Size(457, 69);
      this.keynoteSelectionControl1.TabIndex = 4;
      // 
      // KeynoteBindingAddForm
      // 
      this.AcceptButton = this.buttonCreate;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(484, 195);
      this.Controls.Add(this.keynoteSelectionControl1);
      this.Controls.Add(this.radioButtonSpecificKeynote);
      this.Controls.Add(this.radioButtonAllKeynotes);
      this.Controls.Add(this.buttonCreate);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.labelSection);
      this.Controls.Add(this.comboBoxSection);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(300, 200);
      this.Name = "KeynoteBindingAddForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Add e-SPECS Keynote Binding";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.KeynoteBindingForm_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ComboBox comboBoxSection;
    private System.Windows.Forms.Label labelSection;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonCreate;
    private System.Windows.Forms.RadioButton radioButtonAllKeynotes;
    private System.Windows.Forms.RadioButton radioButtonSpecificKeynote;
    private KeynoteSelectionControl keynoteSelectionControl1;
  }
}
