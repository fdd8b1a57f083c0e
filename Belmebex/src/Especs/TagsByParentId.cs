using System.Collections.Generic;
using System.Linq;

namespace Belmebex.Especs
{
	public class TagsByParentId : Dictionary<int, List<Tag>>
	{
		#region ( Internal Methods )

		/// <summary>
		/// Both the lists and the tags in them are new objects made by Tag.GetCopy. Editing the
		/// copy leaves this dictionary untouched. An empty dictionary gives an empty copy.
		/// </summary>
		internal TagsByParentId GetDeepCopy()
		{
			TagsByParentId copy = new TagsByParentId();

			// Go through each parent id
			foreach (KeyValuePair<int, List<Tag>> kvp in this)
			{
				// Copy each tag
				List<Tag> thisTags = new List<Tag>();
				thisTags.AddRange(kvp.Value.Select(t => { return t.GetCopy(); }));

				// Add to current copy
				copy[kvp.Key] = thisTags;
			}

			return copy;
		}

		#endregion
	}
}
