/*
 * Carries a changed Keynote to event handlers, together with its key before the change and one
 * flag per field that changed; the two-argument constructor chains to the full one with every flag
 * false and the current key as OldKey.
 */
using System;

namespace Belmebex.Integration.Keynotes
{
    public class KeynoteModifiedEventArgs : EventArgs
    {
        public KeynoteModifiedEventArgs(Keynote k, bool isNew) : this(k, k.Key, false, false, false, false, false, false)
        {
            // The chained constructor ends by setting IsNew to false, so the caller's value is
            // applied here after it runs; k.Key is read before this, so k must not be null.
            this.IsNew = isNew;
        }

        public KeynoteModifiedEventArgs(Keynote k, string oldKey, bool suffixChanged, bool suffixModifierChanged, bool valueChanged, bool selectedChanged, bool tagIDChanged, bool originChanged)
        {
            this.Keynote = k;
            // Holds the key from before the change, so a handler can find the keynote under its
            // previous key.
            this.OldKey = oldKey;

            this.SuffixModified = suffixChanged;
            this.SuffixModifierModified = suffixModifierChanged;
            this.ValueModified = valueChanged;
            this.SelectedModified = selectedChanged;
            this.TagIDModified = tagIDChanged;
            this.OriginModified = originChanged;

            this.IsNew = false;
        }

        public bool IsNew { get; private set; }
        public Keynote Keynote { get; private set; }
        public string OldKey { get; private set; }

        public bool OriginModified { get; private set; }
        public bool SelectedModified { get; private set; }
        public bool SuffixModified { get; private set; }
        public bool SuffixModifierModified { get; private set; }
        public bool TagIDModified { get; private set; }
        public bool ValueModified { get; private set; }
    }
}
