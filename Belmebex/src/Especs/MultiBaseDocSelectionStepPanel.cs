using Belmebex.Base;
using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
	/// <summary>
	/// Class to display base documents for selection, for use in a <see cref="ConfigurationDialog"/>.
	/// </summary>
	public class MultiBaseDocSelectionStepPanel : MultiItemSelectionStepPanel
	{
	    /// <summary>
		/// Instantiate a new object of this class.
		/// </summary>
		public MultiBaseDocSelectionStepPanel()
		{
		}

	    /// <inheritdoc />
	    protected override MultiItemSelector GetSelector()
	    {
	        // Supplies the base-document selector that the base panel shows for multiple
	        // selection.
	        return new MultiBaseDocumentSelector();
	    }
	}
}
