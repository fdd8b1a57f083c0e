/*
 * Describes one tag value and how many sections and tags use it, shaped as flat tree data. The
 * value doubles as its id, and it has an empty parent and no requisite.
 */
using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    public class TagValue : ITreeData
    {
        public TagValue(string value, int sectionCount, int tagCount)
        {
            Value = value;
            SectionCount = sectionCount;
            TagCount = tagCount;
        }

        public string Value { get; private set; }
        public int SectionCount { get; private set; }
        public int TagCount { get; private set; }

        public override string ToString()
        {
            // For example, the arguments "Draft", 3, 5 display as "Draft (3 sections, 5 tags)".
            return string.Format("{0} ({1} sections, {2} tags)", Value, SectionCount, TagCount);
        }

        #region Implementation of ITreeData

        public string GetID()
        {
            return Value;
        }

        /// <summary>
        /// This method is virtual, so a subclass can place values under a parent.
        /// </summary>
        public virtual string GetParentID()
        {
            return string.Empty;
        }

        public RequisiteType GetRequisiteType()
        {
            return RequisiteType.None;
        }

        public string GetRequisiteID()
        {
            return string.Empty;
        }

        #endregion
    }
}
