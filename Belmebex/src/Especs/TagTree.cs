/*
 * Keys tags by their Id and places each tag under the tag whose id its GetParentTagID returns.
 */
using System.Windows.Forms;
using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    public class TagTree : KeyedTree<int, Tag>
    {
        public TagTree()
            : base()
        {
        }
    	
        public TagTree(TagCollection tags)
            : base(tags,
                    t => t.GetParentTagID(),
                    null)
        {
        }

        public override int GetKeyForItem(Tag item)
        {
            return item.Id;
        }

    }
}
