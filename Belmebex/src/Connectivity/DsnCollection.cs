using System.Collections.ObjectModel;

namespace Belmebex.Connectivity
{
	// Represents a collection of DSNs.
	public class DsnCollection : KeyedCollection<string, Dsn>
	{
		// Instantiates a new collection of DSNs.
		public DsnCollection()
		{ }

		// Returns the name of an item.
		protected override string GetKeyForItem( Dsn item )
		{
			// Keyed by name, so KeyedCollection.Add throws on a second DSN with the same name.
			return item.Name;
		}
	}
}
