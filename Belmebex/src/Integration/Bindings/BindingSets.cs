/*
 * Factory that builds a new BindingSet from a document ID and client on every call; nothing is
 * cached.
 */
using Belmebex.Integration.Bindings.Dalc;
using Belmebex.Especs;
using Belmebex.ErrorHandling;

namespace Belmebex.Integration.Bindings
{
	public static class BindingSets
	{
		public static BindingSet GetBindingSet(int docId, string client)
		{
			BindingSet bSet = new BindingSet(docId, client);
			return bSet;
		}
	}
}
