/*
 * Wizard step whose body is a selector supplied by the subclass, docked to fill the panel, and
 * which fails validation when fewer items are checked than MinimumItemCount.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Belmebex.Base.Controls
{
	public abstract class MultiItemSelectionStepPanel : WizardStepPanel
	{
		protected abstract MultiItemSelector GetSelector();

		public MultiItemSelectionStepPanel()
			: base()
		{
			// GetSelector is virtual and runs here, before any subclass constructor body, so
			// overrides cannot rely on their own constructor-set fields.
			Selector = GetSelector();
			Selector.Dock = DockStyle.Fill;
			Controls.Add(Selector);
			MinimumItemCount = 0;
		}

		public void SaveSelection()
		{
			Selector.SaveSettings();
		}

		public int MinimumItemCount { get; set; }
		public MultiItemSelector Selector { get; private set; }

		public override bool ValidateInput(ref string invalidInputMessage)
		{
			if (Selector.CheckedItems.Count < MinimumItemCount) invalidInputMessage =
				MinimumItemCount == 1 ? "Please select at least one item." : string.Format("Please select at least {0} items.", MinimumItemCount);
			// Success depends on the message, so a message already set by the caller also fails.
			return string.IsNullOrEmpty(invalidInputMessage);
		}
	}
}
