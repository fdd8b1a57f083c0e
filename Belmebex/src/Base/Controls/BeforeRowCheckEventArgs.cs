/*
 * Event data raised before a grid row's check state changes. Handlers see the requested state and
 * where the change came from, and can set Cancel to stop it.
 */
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    public class BeforeRowCheckEventArgs : DataGridViewRowEventArgs
    {
        /// <summary>
        /// This shorter form records the change as coming from the user.
        /// </summary>
        public BeforeRowCheckEventArgs(DataGridViewRow row, bool check) : this(row, check, true)
        {
        }

        public BeforeRowCheckEventArgs(DataGridViewRow row, bool check, bool checkCameFromUser) : base(row)
        {
            this.Cancel = false;
            this.Check = check;
            this.CheckCameFromUser = checkCameFromUser;
        }

        /// <summary>
        /// Starts false and stays false unless a handler sets it.
        /// </summary>
        public bool Cancel { get; set; }

        public bool CheckCameFromUser { get; private set; }

        public bool Check { get; private set; }
    }
}
