/*
 * A read-only text box with a "..." button that lets the user pick a base document through a
 * selection dialog. The text box's text is the only stored state. BaseDocumentName writes a name
 * there only when BaseDocuments.GetBaseDocument resolves it, and clears the box otherwise.
 * BaseDocument is looked up again from that name on each read. BaseDocumentChanged fires only when
 * the text actually changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Belmebex.ErrorHandling;


namespace Belmebex.Especs
{
    /// <summary>
    /// Makes BaseDocumentChanged the event the designer wires up when the control is
    /// double-clicked.
    /// </summary>
    [DefaultEvent("BaseDocumentChanged")]
    public class BaseDocumentSelector : UserControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;	// required by the Win Designer
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonBrowse;

        #endregion

        public BaseDocumentSelector()
        {
            InitializeComponent();
        }

        [
        Category("Data"),
        Description("Occurs when the selected base document changes.")
        ]
        public event EventHandler BaseDocumentChanged;


        #region Private Methods

        #region Event Handlers
        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The dialog is seeded with the current document, and a result is applied only on
                // OK.
                BaseDocumentSelectionForm dlg = new BaseDocumentSelectionForm(this.BaseDocument);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Goes through the BaseDocument setter, then BaseDocumentName, so
                    // BaseDocumentChanged is raised only if the resolved name differs.
                    this.BaseDocument = dlg.SelectedLibrary;
                }
            }
            catch (System.Exception ex)
            {
                // Errors from the dialog or from the assignment are reported, not rethrown.
                ErrorReporter.ReportError(ex);
            }
            // Outside the try, so the cursor is restored on both the success path and the error
            // path.
            this.Cursor = Cursors.Default;
        }
        #endregion

        #endregion //Private Methods

        #region Protected Methods
        /// <summary>
        /// Called only from the BaseDocumentName setter, after the text has been updated.
        /// </summary>
        protected virtual void OnBaseDocumentChanged()
        {
            if (this.BaseDocumentChanged != null)
            {
                this.BaseDocumentChanged( this, new EventArgs() );
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Designer Stuff
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(3, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(260, 20);
            this.textBox1.TabIndex = 0;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Location = new System.Drawing.Point(269, 1);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(28, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // BaseDocumentSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBox1);
            this.Name = "BaseDocumentSelector";
            this.Size = new System.Drawing.Size(300, 26);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Properties
        [Browsable(false)]
        public BaseDocument BaseDocument
        {
            get 
            {
                try
                {
                    // Any failure during lookup yields null, so readers see "no document" instead
                    // of an exception.
                    return BaseDocuments.GetBaseDocument(this.BaseDocumentName);
                }
                catch
                {
                    return null;
                }
            }
            set 
            {
                // A null document maps to an empty name, which clears the text box.
                this.BaseDocumentName = value == null ? String.Empty : value.GetName();
            }
        }

        [
        Category("Data"),
        Description("Name of selected base document.")
        ]
        public string BaseDocumentName
        {
            get { return this.textBox1.Text; }
            set 
            {
                // Kept so the event fires only on a real change.
                string oldName = this.textBox1.Text;
                if (String.IsNullOrEmpty(value) )
                {
                    this.textBox1.Text = String.Empty;
                }
                else
                {
                    BaseDocument doc = BaseDocuments.GetBaseDocument(value);
                    // An unresolvable name clears the text. For example, setting "X" while "A" is
                    // shown makes the text empty, which differs from "A", so the event fires.
                    if (doc == null)
                    {
                        this.textBox1.Text = String.Empty;
                    }
                    else
                    {
                        this.textBox1.Text = value;
                    }
                }
                // Setting "A" while "A" is already shown raises nothing, and neither does clearing
                // an already empty box.
                if (!this.textBox1.Text.Equals(oldName))
                {
                    OnBaseDocumentChanged();
                }
                
            }
        }
        #endregion //Properties
    }
}
