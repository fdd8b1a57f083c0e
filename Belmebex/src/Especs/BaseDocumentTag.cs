/*
 * Represents a base document tag that adds a parent tag id, a text value and its own collection of
 * mappings to the id and owning collection kept by Tag. GetCopy rebuilds every field and recreates
 * each mapping so that it refers to the copy rather than the source. The Mappings and ParentId
 * properties expose the same state as the Get and Set methods, for XML serialization.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace Belmebex.Especs
{
	public class BaseDocumentTag : Tag
	{
		#region Fields
		private int parentId;
		private string text;
		private MappingCollection mappings;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor to initialize the object with default values
		/// for Key properties.
		/// </summary>
		public BaseDocumentTag()
			: this(null, -1, -1, TagType.None, -1, string.Empty, string.Empty, string.Empty)
		{
		}

		public BaseDocumentTag(TagCollection collection, int tagId, int parentTagId, TagType tagType, int order, string tagText, string extendedTagText, string tagNote)
			: base(collection, tagId)
		{
			this.parentId = parentTagId;
			this.TagType = tagType;
			this.text = tagText;
			this.Order = order;
			this.ExtendedValue = extendedTagText;
			this.Note = tagNote;
			this.mappings = new MappingCollection();
		}
		#endregion

		#region Properties
		#endregion

		#region Public Methods
		public override MappingCollection GetMappings()
		{
			return mappings;
		}

		public override Tag GetCopy()
		{
			// The copy shares the source's owning collection but gets a fresh mapping collection
			// from the constructor. The loop then adds new Mapping objects bound to the copy, so
			// editing the copy's mappings leaves the source's untouched.
			BaseDocumentTag tag = new BaseDocumentTag(this.Collection, this.Id, parentId, this.TagType, this.Order, text, this.ExtendedValue, this.Note);
			foreach (Mapping mapping in mappings) {
				tag.GetMappings().Add(new Mapping(tag, mapping.ParagraphID, mapping.OptionSetIndex, mapping.OptionItemIndex, mapping.MappingType));
			}
			return tag;
		}

		public override int GetParentTagID()
		{
			return parentId;
		}
		
		public override string GetParentID()
		{
			// unusual case - the tag with id 4 has no parent id
			if (Id != DefaultSectionTagId) {
				return parentId.ToString();
			} else {
				return string.Empty;
			}
		}

		public override string GetValue()
		{
			return text;
		}

		public override void SetValue(string value)
		{
			text = value;
		}
		#endregion

		#region XmlSerialize Properties
		public MappingCollection Mappings
		{
			get { return GetMappings(); }
			set { mappings = value; }
		}

		public override void SetMappings(MappingCollection newMappings)
		{
			// The old collection is emptied before it is replaced, so any other holder of that
			// instance sees it become empty.
			if (mappings != null) {
				mappings.Clear();
			}
			mappings = newMappings;
		}

		[XmlAttribute]
		public int ParentId
		{
			get { return parentId; }
			set { parentId = value; }
		}
		#endregion

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			string header = string.Format("Base Document Tag (Type:{0} ID:{1} ParentID:{2} Value:{3})", this.TagType, this.Id, parentId, text);
			builder.AppendLine(header);
			builder.Append(GetMappings().ToString());
			return builder.ToString();
		}	
	}
}
