using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Belmebex.Base;
using Belmebex.Base.Collections;

namespace Belmebex.Especs {
	/// <summary>
	/// Base class for tag instances in eSpecs. <seealso cref="BaseDocumentTag"/>
	/// </summary>
	[XmlInclude(typeof(BaseDocumentTag))]
	public abstract class Tag : IEquatable<Tag>, ITreeData, IComparable, ISelectable, INotifyPropertyChanged, ITag
	{
		#region Constants

		/// <summary>
		/// The tag "first post section" always has this ID because it is the tag that ends the first section.
		/// </summary>
		public const int DefaultFirstPostSectionTagId = 11;

		/// <summary>
		/// The tag "parent tag" always has this ID because it is necessary to define some default work result parenting
		/// </summary>
		public const int DefaultParentTagId = 3;

		/// <summary>
		/// The tag "section" always has this ID because it is necessary to add section for default work results
		/// </summary>
		public const int DefaultSectionTagId = 4;

		public const string DefaultTagExtendedValuePrefix = "*DEFAULT-TAG";
		
		#endregion

		/// <summary>
		/// The header value for manufacturer tags we want to get rid of
		/// </summary>
		public static readonly List<string> ManufacturerHeaderTagValues = new List<string>
		{
			@"MANUFACTURERS"
		};

		public const string ProductsHeaderTagValue = @"PART 2 - PRODUCTS";

		/// <summary>
		/// An ordinary work result tag begins with "PART 2" but not with "PART 2 - PRODUCTS" because that is a header instead of an ordinary work result.
		/// </summary>
		public const string ProductsRootStart = @"PART 2";

		public const int MaximumTagValueLength = 255;

		/// <summary>
		/// Characters that can be trimmed from the beginning and the end of a tag's value, for creating a "trimmed" tag value that is easier to search in Find and Replace.
		/// </summary>
		public static readonly char[] TagValueTrimCharacters = { ':', '.' };

		/// <summary>
		/// Leaves the tag with no collection and an Id of -1 until they are assigned.
		/// </summary>
		internal Tag() : this(null, -1) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="collection">The collection containing the tag</param>
		/// <param name="tagID">Tag ID</param>
		internal Tag(TagCollection collection, int tagID)
		{
			Collection = collection;
			Id = tagID;
			Order = 0;
			Selected = false;
			// GetRequisiteID reports "-1" until this is assigned.
			RequiredTagID = -1;
		}

		#region Properties

		/// <summary>
		/// The collection containing this tag
		/// </summary>
		[XmlIgnore]
		public TagCollection Collection { get; internal set; }

		/// <summary>
		/// An extended value used for certain purposes
		/// </summary>
		[XmlAttribute]
		public string ExtendedValue { get; set; }

		/// <summary>
		/// The Tag ID
		/// </summary>
		[XmlAttribute]
		public virtual int Id { get; set; }

		/// <summary>
		/// A value indicating whether this tag is a manufacturer's header tag that should be removed from specifications
		/// 
		/// This primarily manifests in eSpecs that have tags distinctly meant for manufacturer submittal
		/// </summary>
		public bool IsManufacturersHeaderTag
		{
			get
			{
				// This is a case-sensitive substring match, so any value containing
				// "MANUFACTURERS" qualifies, such as "2.2 MANUFACTURERS". Value must not be null
				// here.
				return ManufacturerHeaderTagValues.Any(s => Value.Contains(s));
			}
		}

		/// <summary>
		/// Tag Note
		/// </summary>
		[XmlAttribute]
		public string Note { get; set; }

		/// <summary>
		/// The order of the tag
		/// </summary>
		int orderValue;
		[XmlAttribute]
		public int Order
		{
			get { return orderValue; }
			set
			{
				// Assigning the current order raises no event.
				int originalOrderValue = orderValue;
				orderValue = value;
				if (originalOrderValue != orderValue)
				{
					OnPropertyChanged(new PropertyChangedEventArgs("Order"));
				}
			}
		}

		/// <summary>
		/// The Required tag ID
		/// </summary>
		[XmlAttribute]
		public int RequiredTagID { get; set; }

		/// <summary>
		/// The section containing this tag
		/// </summary>
		public virtual Section Section
		{
			// Collection is null after the parameterless constructor until something assigns it,
			// and reading Section before then throws.
			get { return Collection.Section; }
		}

		/// <summary>
		/// Selected state
		/// </summary>
		[XmlAttribute]
		public virtual bool Selected { get; set; }

		/// <summary>
		/// Tag Type
		/// </summary>
		TagType tagTypeValue;
		[XmlAttribute]
		public TagType TagType
		{
			get { return tagTypeValue; }
			set
			{
				// Assigning the current type, including through AddType with a flag already
				// present, raises no event.
				TagType originalTagTypeValue = tagTypeValue;
				tagTypeValue = value;
				if (originalTagTypeValue != tagTypeValue)
				{
					OnPropertyChanged(new PropertyChangedEventArgs("TagType"));
				}
			}
		}

		/// <summary>
		/// Tag value
		/// </summary>
		[XmlAttribute]
		public string Value
		{
			get
			{
				return GetValue();
			}
			set
			{
				// Before and after values are both read through GetValue, so the event fires only
				// when the value seen by readers changes. If SetValue normalizes the input to the
				// current value, nothing is raised. The comparison is by string content.
				string originalValue = Value;
				SetValue(value);
				if (originalValue != Value)
				{
					OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				}
			}
		}
		#endregion

		#region Functions

		/// <summary>
		/// Adds a tag type to the Tag type flags
		/// </summary>
		/// <param name="type">The specific type you are adding</param>
		public void AddType(TagType type)
		{
			TagType |= type;
		}

		/// <summary>
		/// Equality operator
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public virtual bool Equals(Tag other)
		{
			// Two tags are equal when they share an Id within the same section; Order, Value and
			// TagType are ignored. Both tags need a Collection, and other must not be null.
			return Id == other.Id && Section.Equals(other.Section);
		}

		/// <summary>
		/// Get tag ID.
		/// </summary>
		public int GetTagID()
		{
			return Id;
		}

		/// <summary>
		/// Flag checker for tag types
		/// </summary>
		/// <param name="type">Tag type</param>
		/// <returns>Has the given type</returns>
		public bool  HasType(TagType type)
		{
			// This is true when any of the given flags is set, not all of them. For example,
			// HasType(TagType.And | TagType.Not) is true when only Not is set.
			return (TagType & type) > 0;
		}

		/// <summary>
		/// Add other tags to Required tags.
		/// </summary>
		/// <param name="newMappings">List of tags to add.</param>
		public virtual void SetMappings(MappingCollection newMappings)
		{
			// The base type ignores new mappings; only overriding types keep them.
			return;
		}

		/// <summary>
		/// Returns Tag Value.
		/// </summary>
		/// <returns>Tag Value</returns>
		public override string ToString()
		{
			return GetValue();
		}

		#endregion

		#region Abstract Members

		/// <summary>
		/// Get a copy of this tag.
		/// </summary>
		/// <returns>Copy of Tag</returns>
		public abstract Tag GetCopy();

		/// <summary>
		/// Get list of other tags that are either 'requried',
		///  'optional', or 'mutually-exclusive'.
		/// </summary>
		/// <returns></returns>
		public abstract MappingCollection GetMappings();

		/// <summary>
		/// Get Parent Tag ID.
		/// </summary>
		/// <returns>Parent Tag ID</returns>
		public abstract int GetParentTagID();

		/// <summary>
		/// Gets tag value
		/// </summary>
		/// <returns></returns>
		public abstract string GetValue();

		/// <summary>
		/// Sets tag value
		/// </summary>
		public abstract void SetValue(string value);

		/// <summary>
		/// Get Parent ID.
		/// </summary>
		/// <returns>Parent ID</returns>
		public abstract string GetParentID();

		#endregion

		#region ITreeData Members

		/// <summary>
		/// Get ID.
		/// </summary>
		/// <returns></returns>
		public virtual string GetID()
		{
			return Id.ToString();
		}

		#endregion

		#region IRequisiteTreeData Members

		/// <summary>
		/// Get required ID.
		/// </summary>
		/// <returns>Requisite ID</returns>
		public string GetRequisiteID()
		{
			return RequiredTagID.ToString();
		}

		/// <summary>
		/// Get requisite type
		/// </summary>
		/// <returns>Requisite type</returns>
		public RequisiteType GetRequisiteType()
		{
			RequisiteType returnValue = RequisiteType.None;

			// And takes precedence over Or: with both flags set, only LogicalAnd is reported. Not
			// is added alongside either one.
			if ((TagType & TagType.LogicalAndRequisite) > 0)
			{
				returnValue |= RequisiteType.LogicalAnd;
			}
			else if ((TagType & TagType.LogicalOrRequisite) > 0)
			{
				returnValue |= RequisiteType.LogicalOr;
			}

			if ((TagType & TagType.LogicalNotRequisite) > 0)
			{
				returnValue |= RequisiteType.LogicalNot;
			}

			return returnValue;
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Compare Tags
		/// </summary>
		/// <param name="obj">Object being compared to Tag</param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// A null argument also fails this check, so it throws instead of sorting first.
			if (!(obj is Tag))
			{
				throw new ArgumentException(@"Tried comparing a Tag to an object that is not a Tag.");
			}

			Tag tag = (Tag)obj;
			// Tags with equal Order compare as equal regardless of Id, so sorts do not order them
			// further.
			return Order.CompareTo(tag.Order);
		}

		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		/// <param name="args">Event Arguments</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}
		#endregion
	}
}
