/*
 * Step panel that asks for a new master's name and accepts it only if it matches the name pattern
 * and no base document with that name exists. ValidateInput runs the base check first; the
 * existence check runs only when that passes, and it sets its own message.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Belmebex.Base;
using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
	/// <summary>
	/// Class that uses a <see cref="TextEntryStepPanel"/> to prompt the 
	/// user to enter the name of a new master for a <see cref="ConfigurationDialog"/>.
	/// </summary>
	public class NewMasterStepPanel : TextEntryStepPanel
	{
        public NewMasterStepPanel()
		{
			InitializeComponent();

            // For example, "Main Spec-2" passes, but a single character fails, because the pattern
            // needs at least two characters that start and end with a letter or digit.
            TextValidationPattern = "^[a-zA-Z0-9]([a-zA-Z0-9]| |\\-)*[a-zA-Z0-9]$";
		}

	    /// <inheritdoc />
	    public override bool ValidateInput(ref string invalidInputMessage)
	    {
	        if (base.ValidateInput(ref invalidInputMessage))
	        {
                if (BaseDocuments.DoesBaseDocumentExist(Text))
                {
                    invalidInputMessage = $"Base document \"{Text}\" already exists.";
                    return false;
                }
                return true;
            }
            return false;
	    }

	    #region Base Class Overrides

	    /// <inheritdoc />
	    protected override void Dispose(bool disposing)
        {
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	    #endregion

        #region Instance Data
		
        private IContainer components;

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // NewMasterStepPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            base.EntryLabel = "&Master name:";
            base.EntryName = "base document name";
            base.Instructions = "Enter a name for the new document master.";
            this.Name = "NewMasterStepPanel";
            base.Title = "Enter Master Name";
            this.ResumeLayout(false);
		}
		#endregion
	}
}
