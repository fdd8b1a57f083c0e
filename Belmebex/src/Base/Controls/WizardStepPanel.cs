using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
	/// <summary>
	/// One step of a wizard. The wizard shows the step's title and instructions above it and asks
	/// the step to validate its input before moving on.
	/// </summary>
	public class WizardStepPanel : UserControl
	{
		/// <summary>
		/// Gets or sets the step's title.
		/// </summary>
		[Category("Appearance")]
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets the instructions shown for the step.
		/// </summary>
		[Category("Appearance")]
		public string Instructions { get; set; }

		/// <summary>
		/// Checks the step's input. Subclasses with input override this.
		/// </summary>
		/// <param name="invalidInputMessage">Set to a message describing the problem when the input
		/// is invalid.</param>
		/// <returns>True when the input is valid; this base step has no input, so it is.</returns>
		public virtual bool ValidateInput(ref string invalidInputMessage)
		{
			return true;
		}
	}
}
