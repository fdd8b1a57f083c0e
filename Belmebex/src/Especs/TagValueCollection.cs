/*
 * Indexes tag values by their Value string, and adding a second item with an existing value
 * throws.
 */
using System.Collections.ObjectModel;

namespace Belmebex.Especs
{
    public class TagValueCollection : KeyedCollection<string, TagValue>
    {
        protected override string GetKeyForItem(TagValue item)
        {
            return item.Value;
        }
    }
}
