using System.Collections.Generic;

namespace Belmebex.Especs
{
	/// <summary>
	/// The tag mappings of a section grouped by the paragraph they map to.
	/// </summary>
	public class ParagraphIdToMappings : Dictionary<int, List<Mapping>>
	{
	}
}
