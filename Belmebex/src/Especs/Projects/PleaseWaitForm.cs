using System.Windows.Forms;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Displays a modal please wait message and is designed for background pdf and more sub-processes which are in
	/// progress.
	/// </summary>
	public partial class PleaseWaitForm : Form
	{
		#region constructors
		/// <summary>
		/// Constructs a new <c>PleaseWaitForm</c>.
		/// </summary>
		public PleaseWaitForm()
		{
			// Meant to be shown modally while a background job runs; closing it is left to the
			// caller.
			InitializeComponent();
		}
		#endregion
	}
}
