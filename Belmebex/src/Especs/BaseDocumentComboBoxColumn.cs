using System.Windows.Forms;

namespace Belmebex.Especs
{
	/// <summary>
	/// A combo box column listing the names of the base documents of one MasterFormat, optionally
	/// led by "(None)".
	/// </summary>
	public class BaseDocumentComboBoxColumn : DataGridViewComboBoxColumn
	{
		private const string NoneItem = "(None)";

		public BaseDocumentComboBoxColumn(MasterFormat masterFormat, bool includeNone)
		{
			if (includeNone)
			{
				this.Items.Add(NoneItem);
			}

			foreach (BaseDocument baseDocument in BaseDocuments.GetBaseDocuments())
			{
				if (baseDocument.GetFormat() == masterFormat)
				{
					this.Items.Add(baseDocument.GetName());
				}
			}
		}
	}
}
