using System.Linq;
using System.Windows.Forms;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Extension methods for Windows Forms controls.
    /// </summary>
    public static class WinFormsExtensions
    {
        /// <summary>
        /// True when at least one item of the collection is available (would be shown).
        /// </summary>
        public static bool AnyItemsAvailable(this ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().Any(item => item.Available);
        }

        /// <summary>
        /// The nearest form among the control's parents, or null when the control sits on no form.
        /// </summary>
        public static Form GetParentForm(this Control control)
        {
            Control parent = control.Parent;

            while (parent != null && !(parent is Form))
            {
                parent = parent.Parent;
            }

            return (Form) parent;
        }
    }
}
