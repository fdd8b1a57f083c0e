/*
 * Represents a base document section reached through a binding key, and forwards its title,
 * format, division and full tag set to the base document's own section with the same id. Its bound
 * tags, the subset the key maps to this section, are read from the database on first request and
 * then cached.
 */
using Belmebex.Especs;
using Belmebex.Integration.Bindings.Dalc;
using Belmebex.Integration.Assemblies;

namespace Belmebex.Integration.Bindings
{
    public class BoundSection : BaseDocumentSection
    {
        private TagCollection boundTags;

        internal BoundSection(long secId, int baseDocId, BindingKey key)
            : base(secId, baseDocId)
        {
            this.BindingKey = key;
        }

        public BindingKey BindingKey { get; private set; }

        public override string GetTitle()
        {
            return this.BaseDoc.GetSection(this.Id).GetTitle();
        }

        public override MasterFormat GetFormat()
        {
            return this.BaseDoc.GetSection(this.Id).GetFormat();
        }

        public override BaseDocumentDivision GetDivision()
        {
            return this.BaseDoc.GetSection(this.Id).GetDivision();
        }

        public override TagCollection GetTags()
        {
            return this.BaseDoc.GetSection(this.Id).GetTags();
        }

        public TagCollection GetBoundTags()
        {
            // Cached after the first load, so later changes in the database are not seen by this
            // instance.
            if (this.boundTags == null)
            {
                this.boundTags = BoundSectionDalc.GetBoundTags(this);
            }

            return this.boundTags;
        }
    }
}
