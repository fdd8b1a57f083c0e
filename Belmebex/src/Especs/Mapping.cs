/*
 * Records where a tag is mapped in a document: a paragraph ID, an option set index, an option item
 * index and a set of mapping-type flags. AddType combines flags with bitwise OR and HasType tests
 * them with bitwise AND, so one mapping can hold several kinds at once. Equality and the copy work
 * on those four values, and the tag is kept only in memory.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace Belmebex.Especs
{
    public class Mapping : IEquatable<Mapping>
    {
        #region Constructors (3) 

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; it starts with no tag, -1 for
        /// every position and no type.
        /// </summary>
        public Mapping() : this(null, -1, -1, -1, TagMappingType.None)
        {
        }

        /// <summary>
        /// Paragraph-only mapping, so both option indexes default to 0.
        /// </summary>
        public Mapping(Tag tag, int paragraphID)
            : this(tag, paragraphID, 0, 0, TagMappingType.Paragraph)
        {
        }

        public Mapping(Tag tag, int paragraphID, int optionSetIndex, int optionItemIndex, TagMappingType type)
        {
            this.Tag = tag;
            ParagraphID = paragraphID;
            OptionSetIndex = optionSetIndex;
            OptionItemIndex = optionItemIndex;
            MappingType = type;
        }

        #endregion Constructors 

        #region Properties (5) 

        [XmlAttribute]
        public TagMappingType MappingType
        {
            get;
            set;
        }

        [XmlAttribute]
        public int OptionItemIndex
        {
            get;
            set;
        }

        [XmlAttribute]
        public int OptionSetIndex
        {
            get;
            set;
        }

        [XmlAttribute]
        public int ParagraphID
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from XML and set only by the constructor, so a deserialized mapping has a null
        /// Tag.
        /// </summary>
        [XmlIgnore]
        public Tag Tag
        {
            get;
            private set;
        }

        #endregion Properties 

        #region Methods (5) 

        // Public Methods (5) 

        public virtual bool Equals(Mapping other)
        {
            return this.MappingType == other.MappingType &&
                   this.ParagraphID == other.ParagraphID &&
                   this.OptionSetIndex == other.OptionSetIndex &&
                   this.OptionItemIndex == other.OptionItemIndex;
        }

        public void AddType(TagMappingType type)
        {
            this.MappingType = this.MappingType | type;
        }

        public Mapping GetCopy()
        {
            return new Mapping(this.Tag, this.ParagraphID, this.OptionSetIndex, this.OptionItemIndex, this.MappingType);
        }

        public bool HasType(TagMappingType tagMappingType)
        {
            return (this.MappingType & tagMappingType) > 0;
        }

        public override string ToString()
        {
            return string.Format("MappingType:{0} Paragraph:{1} Option Set:{2} Option Item:{3}",
                this.MappingType, this.ParagraphID, this.OptionSetIndex, this.OptionItemIndex);
        }

        #endregion Methods 
    }
}
