/*
 * Represents a tag bound to a section through a binding key, whose text and parent id are read
 * lazily from the base document's tag data. A parent id of -1 and null text mark values not yet
 * loaded. Refresh fills both, and LoadParentId keeps any text already present.
 */
using System;
using Belmebex.Especs;
using Belmebex.Integration.Bindings.Dalc;

namespace Belmebex.Integration.Bindings
{
    public class BoundTag : Tag
    {
        public BindingKey BindingKey { get; private set; }

        private int parentId = -1;
        private string text;

        internal BoundTag(TagCollection collection, int tagId, BindingKey key)
            : base(collection, tagId)
        {
            this.BindingKey = key;
        }

        public override Tag GetCopy()
        {
            // The copy starts with nothing loaded, so it rereads from the database and does not
            // carry over text set through SetValue.
            return new BoundTag(this.Collection, this.Id, this.BindingKey);
        }

        public override int GetParentTagID()
        {
            if (this.parentId == -1)
            {
                this.LoadParentId();
            }

            return this.parentId;
        }

        public override string GetParentID()
        {
            if (this.parentId == -1)
            {
                this.LoadParentId();
            }

            // Both DefaultSectionTagId and 0 are reported as having no parent, returned as an
            // empty string.
            if (this.parentId == DefaultSectionTagId || this.parentId == 0)
            {
                return string.Empty;
            }

            return this.parentId.ToString();
        }

        public override Belmebex.Especs.MappingCollection GetMappings()
        {
            throw new NotSupportedException();
        }

        public override string GetValue()
        {
            if (this.text == null)
            {
                this.Refresh();
            }

            return this.text;
        }

        public override void SetValue(string value)
        {
            this.text = value;
        }

        public void Refresh()
        {
            BoundTagDalc.GetTagInfo(this.Id, this.Section, out this.text, out this.parentId);
        }

        private void LoadParentId()
        {
            // Refresh overwrites the text as well, so text already present, including a value from
            // SetValue, is restored afterwards.
            string keptText = this.text;
            this.Refresh();
            if (keptText != null)
            {
                this.text = keptText;
            }
        }
    }
}
