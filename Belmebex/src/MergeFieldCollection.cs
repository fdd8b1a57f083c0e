using System.Collections.Generic;

namespace Belmebex
{
	/// <summary>
	/// The merge fields of a project, with their values.
	/// </summary>
	public class MergeFieldCollection
	{
		public MergeFieldCollection()
		{
			MergeFields = new List<MergeField>();
		}

		/// <summary>
		/// Gets the fields, in the order they were added.
		/// </summary>
		public List<MergeField> MergeFields { get; private set; }

		/// <summary>
		/// Returns the first field with the given name, or null when there is none. Names are
		/// compared exactly.
		/// </summary>
		public MergeField GetFieldByName(string name)
		{
			return MergeFields.Find(field => field.Name == name);
		}
	}
}
