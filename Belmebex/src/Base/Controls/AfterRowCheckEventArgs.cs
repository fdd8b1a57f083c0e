/*
 * Event data raised after a grid row's check state changes. It carries the new check state and
 * whether a user made the change.
 */
using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    public class AfterRowCheckEventArgs : DataGridViewRowEventArgs
    {
        public AfterRowCheckEventArgs(DataGridViewRow row, bool check, bool checkCameFromUser)
            : base(row)
        {
            this.Check = check;
            this.CheckCameFromUser = checkCameFromUser;
        }

        /// <summary>
        /// This shorter form records the change as user-made.
        /// </summary>
        public AfterRowCheckEventArgs(DataGridViewRow row, bool check) : this(row, check, true)
        {
        }

        public bool Check { get; private set; }

        public bool CheckCameFromUser { get; private set; }
    }
}
