using System.Drawing;

using Belmebex.Especs;

namespace Belmebex
{
	/// <summary>
	/// A merge field: a named placeholder in project documents whose value comes from the client,
	/// the project, a division or a section, or is a static (custom) value.
	/// </summary>
	public class MergeField
	{
		/// <summary>
		/// Creates an empty field with no ID (-1), no name and no value.
		/// </summary>
		public MergeField()
			: this(-1, string.Empty, MergFieldTypes.MFT_PROJECTBASED)
		{
		}

		/// <summary>
		/// Creates a field with the given ID, name and type.
		/// </summary>
		public MergeField(int id, string name, MergFieldTypes type)
		{
			ID = id;
			Name = name;
			FieldType = type;
			FieldValue = string.Empty;
			TypeAsString = string.Empty;
			Color = Color.Empty;
		}

		/// <summary>
		/// Gets or sets the ID of the field in dbo.MergeFields.
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		/// Gets or sets the field name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets what the field's value is based on.
		/// </summary>
		public MergFieldTypes FieldType { get; set; }

		/// <summary>
		/// Gets or sets the field's value in a project or section.
		/// </summary>
		public string FieldValue { get; set; }

		/// <summary>
		/// Gets or sets the type as shown to the user ("User Defined" or "Static").
		/// </summary>
		public string TypeAsString { get; set; }

		/// <summary>
		/// Gets or sets whether the field is static (a custom field).
		/// </summary>
		public bool IsStatic { get; set; }

		/// <summary>
		/// Gets or sets the display color; only custom fields use it.
		/// </summary>
		public Color Color { get; set; }
	}
}
