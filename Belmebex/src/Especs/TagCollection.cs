/*
 * Holds a section's tags twice: a List in insertion order, which drives enumeration, indexing and
 * equality, and a SortedList keyed by tag Id for direct lookup. Add and the Remove overloads keep
 * both in step and raise TagAdded and TagRemoved. Parent-child links are not stored. Each tree
 * query rebuilds a map from parent id to children by scanning all tags, and ancestor walks follow
 * parent ids through the Id index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Belmebex.Base.Collections;


namespace Belmebex.Especs
{
    [XmlInclude(typeof(BaseDocumentTag))]
    public class TagCollection : IEnumerable<Tag>, IEnumerable<ITreeData>, IEquatable<TagCollection>
    {
        /// <summary>
        /// Fixed parent ids. Section reference tags (named after a section's short title, like the
        /// default tag) hang under References; a section's own checklist tags hang under User, the
        /// section tag.
        /// </summary>
        public enum TagParent
        {
            References = Tag.DefaultParentTagId,
            User = Tag.DefaultSectionTagId
        }

        public event EventHandler<TagEventArgs> TagAdded;
        public event EventHandler<TagEventArgs> TagRemoved;

        /// <summary>
        /// The list keeps insertion order, while tagsById serves Id lookup and Count.
        /// </summary>
        private List<Tag> tags;
        private SortedList<int, Tag> tagsById;

        public TagCollection()
            : this(null)
        { }

        /// <summary>
        /// A null section is allowed, and the parameterless constructor passes one.
        /// </summary>
        public TagCollection(Section section)
        {
            this.Section = section;
            this.tags = new List<Tag>();
            this.tagsById = new SortedList<int,Tag>();
        }

        public virtual int Count
        {
            get { return this.tagsById.Count; }
        }

        public virtual Section Section
        {
            get;
            internal set;
        }

        public virtual Tag this[int index]
        {
            get { return this.tags[index]; }
        }

        /// <summary>
        /// A duplicate Id makes SortedList.Add throw ArgumentException, and in that case no
        /// TagAdded event is raised.
        /// </summary>
        public virtual void Add(Tag tag)
        {
            this.tags.Add(tag);
            this.tagsById.Add(tag.Id, tag);

            OnTagAdded(new TagEventArgs(tag));
        }

        /// <summary>
        /// Each tag is cloned and pointed at this collection, so the source tags keep their own
        /// collection. GetCopy, by contrast, shares instances.
        /// </summary>
        public virtual void AddRange(IEnumerable<Tag> list)
        {
            foreach (Tag tag in list)
            {
                Tag clone = tag.GetCopy();
                clone.Collection = this;
                this.Add(clone);
            }
        }

        public virtual void Clear()
        {
            this.tags.Clear();
            this.tagsById.Clear();
        }

        public virtual bool ContainsTag(Tag tag)
        {
            return this.tagsById.ContainsKey(tag.Id);
        }

        public virtual bool ContainsTag(int tagID)
        {
            return this.tagsById.ContainsKey(tagID);
        }

        /// <summary>
        /// Compares position by position in insertion order, so the same tags in a different order
        /// are unequal. other must not be null.
        /// </summary>
        public bool Equals(TagCollection other)
        {
            if (Count != other.Count)
                return false;

            for (int i = 0; i < this.tags.Count; i++)
            {
                if (!this.tags[i].Equals(other.tags[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the full parent map on every call. The result holds the same instances in
        /// insertion order, with no event handlers attached.
        /// </summary>
        public virtual TagCollection GetChildTags(int tagId)
        {
            TagCollection children = new TagCollection(this.Section);
            List<Tag> grandchildren;
            if (GetTagsByParentId().TryGetValue(tagId, out grandchildren))
            {
                foreach (Tag child in grandchildren)
                {
                    children.Add(child);
                }
            }
            return children;
        }

        /// <summary>
        /// Follows first children downward. If tag 5 has children 7 then 9, and 7 has only child
        /// 12, which has none, the result is 12. Returns null when tagId has no children.
        /// </summary>
        public Tag GetDeepestFirstChildDescendant(int tagId)
        {
            TagCollection children = GetChildTags(tagId);
            if (children.Count == 0)
                return null;

            Tag tag = children[0];
            children = GetChildTags(tag.Id);
            //goes to the first grand child in the 
            //set of direct children of tag
            while (children.Count > 0)
            {
                tag = children[0];
                children = GetChildTags(tag.Id);
            }
            return tag;
        }

        /// <summary>
        /// Walks parent ids until one is not in this collection, inserting each ancestor at the
        /// front. The list therefore runs from the outermost ancestor to the direct parent. The
        /// walk stops only at a missing id, so parent links must not form a cycle.
        /// </summary>
        public List<Tag> GetTagAncestors(Tag tag)
        {
            List<Tag> ancestors = new List<Tag>();

            Tag ancestor;
            for (int tagId = tag.GetParentTagID(); this.TryGetTag(tagId, out ancestor); tagId = ancestor.GetParentTagID())
            {
                ancestors.Insert(0, ancestor);
            }

            return ancestors;
        }

        /// <summary>
        /// Makes a shallow copy: the same Tag objects are added without changing their Collection,
        /// and no event subscribers carry over.
        /// </summary>
        public virtual TagCollection GetCopy()
        {
            TagCollection clone = new TagCollection(this.Section);

            foreach (Tag tag in this.tags)
            {
                clone.Add(tag);
            }

            return clone;
        }

        /// <summary>
        /// Skips tags flagged Requisite and mappings with a negative ParagraphID. Mappings for one
        /// paragraph stay in tag order.
        /// </summary>
        public ParagraphIdToMappings GetMappingsByParagraphId()
        {
            ParagraphIdToMappings mappingsByParagraphId = new ParagraphIdToMappings();

            foreach (Tag tag in this.tags)
            {
                if ((tag.TagType & TagType.Requisite) == 0)
                {
                    foreach (Mapping mapping in tag.GetMappings())
                    {
                        int paragraphId = mapping.ParagraphID;
                        if (paragraphId >= 0)
                        {
                            List<Mapping> mappingList;
                            if (!mappingsByParagraphId.TryGetValue(paragraphId, out mappingList))
                            {
                                mappingList = new List<Mapping>();
                                mappingsByParagraphId.Add(paragraphId, mappingList);
                            }

                            mappingList.Add(mapping);
                        }
                    }
                }
            }

            return mappingsByParagraphId;
        }

        public Tag GetTagByID(int tagID)
        {
            return this.tagsById[tagID];
        }

        /// <summary>
        /// Checks only ancestors, so a tag whose own value is that heading does not count.
        /// </summary>
        public bool IsProductTag(Tag tag)
        {
            return GetTagAncestors(tag).Any(t => t.Value.Equals("PART 2 - PRODUCTS", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// With ancestors A, B, C and startingDepth 1, tag T gives "B &gt; C &gt; T". A
        /// startingDepth at or above the ancestor count yields just "T".
        /// </summary>
        public string GetTagPath(Tag tag, int startingDepth)
        {
            StringBuilder path = new StringBuilder();

            foreach (Tag ancestor in GetTagAncestors(tag).Skip(startingDepth))
            {
                if (path.Length > 0)
                    path.Append(" > ");

                path.Append(ancestor.Value);
            }

            if (path.Length > 0)
                path.Append(" > ");

            path.Append(tag.Value);

            return path.ToString();
        }

        /// <summary>
        /// Groups each tag under its parent id, even when no tag in the collection has that id.
        /// </summary>
        public TagsByParentId GetTagsByParentId()
        {
            TagsByParentId tagsByParentId = new TagsByParentId();
            foreach (Tag tag in this)
            {
                int parentTagId = tag.GetParentTagID();
                List<Tag> children;
                if (tagsByParentId.TryGetValue(parentTagId, out children))
                {
                    children.Add(tag);
                }
                else
                {
                    children = new List<Tag> { tag };
                    tagsByParentId[parentTagId] = children;
                }
            }
            return tagsByParentId;
        }

        /// <summary>
        /// Returns true and raises TagRemoved only when the tag leaves both the list, which is
        /// searched via Equals, and the Id index.
        /// </summary>
        public virtual bool Remove(Tag tag)
        {
            if (this.tags.Remove(tag) && this.tagsById.Remove(tag.Id))
            {
                OnTagRemoved(new TagEventArgs(tag));
                return true;
            }

            return false;
        }

        public virtual bool Remove(int tagID)
        {
            Tag tag;
            if (this.tagsById.TryGetValue(tagID, out tag))
            {
                return this.Remove(tag);
            }

            return false;
        }

        /// <summary>
        /// index is a list position, and removal then goes by that tag's Id.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            int tagId = this[index].Id;

            this.Remove(tagId);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("TagCollection:");

            foreach (Tag tag in this)
            {
                builder.Append(tag.ToString());
            }

            return builder.ToString();
        }

        public virtual bool TryGetTag(int tagID, out Tag tag)
        {
            return this.tagsById.TryGetValue(tagID, out tag);
        }

        public virtual bool TryGetTagHavingValue(string value, out Tag tag)
        {
            bool success = false;
            tag = null;

            foreach (Tag aTag in this.tags)
            {
                if (aTag.GetValue().Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    success = true;
                    tag = aTag;
                    break;
                }
            }

            return success;
        }

        public virtual bool TryGetTagStartingWith(string startsWith, out Tag tag)
        {
            bool success = false;
            tag = null;
            // Only the prefix is upper-cased. Tag values are compared as stored with
            // culture-sensitive StartsWith, so only values starting with the upper-case form
            // match.
            string normalized = startsWith.ToUpper();

            foreach (Tag aTag in this.tags)
            {
                if (aTag.GetValue().StartsWith(normalized))
                {
                    success = true;
                    tag = aTag;
                    break;
                }
            }

            return success;
        }

        protected virtual void OnTagAdded(TagEventArgs e)
        {
            if (TagAdded != null)
                TagAdded(this, e);
        }

        protected virtual void OnTagRemoved(TagEventArgs e)
        {
            if (TagRemoved != null)
                TagRemoved(this, e);
        }

        /// <summary>
        /// Returns a deferred query ordered by parent id, then Order. OrderBy is stable, so ties
        /// keep insertion order.
        /// </summary>
        public IEnumerable<Tag> GetParentOrderedEnumerator()
        {
            return this.tags.OrderBy(tag => tag.GetParentTagID()).ThenBy(tag => tag.Order);
        }

        #region IEnumerable<Tag> Members
        public IEnumerator<Tag> GetEnumerator()
        {
            return this.tags.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<ITreeData> Members

        /// <summary>
        /// Hands back the Tag enumerator through interface covariance.
        /// </summary>
        IEnumerator<ITreeData> IEnumerable<ITreeData>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
