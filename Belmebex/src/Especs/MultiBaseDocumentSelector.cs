using Belmebex.Base.Controls;

namespace Belmebex.Especs
{
	/// <summary>
	/// Lets the user check one or more of the base documents on the server.
	/// </summary>
	public class MultiBaseDocumentSelector : MultiItemSelector
	{
		/// <summary>
		/// Lists every base document, in the order BaseDocuments keeps them.
		/// </summary>
		protected override void LoadItems()
		{
			SetItems(BaseDocuments.GetBaseDocuments());
		}
	}
}
