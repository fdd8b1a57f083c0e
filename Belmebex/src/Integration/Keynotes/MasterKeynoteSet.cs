/*
 * Ties the abstract keynote set to one base document: sections come from that document, and each
 * store operation passes it to MasterKeynoteDalc. The base class calls LoadKeynotesForSection
 * lazily when a section is first requested, and this override either takes the stored keynotes or
 * builds new ones from the section's tags.
 */
using Belmebex.Especs;
using Belmebex.Integration.Keynotes.Dalc;

namespace Belmebex.Integration.Keynotes
{
    /// <summary>
    /// Keynote set backed by a single base document. Keynotes are persisted through
    /// MasterKeynoteDalc.
    /// </summary>
    public class MasterKeynoteSet : KeynoteSet
    {
        /// <summary>
        /// GetMasterFormat and GetName fall back to Unknown or an empty string when this is null.
        /// </summary>
        private BaseDocument master;

        public MasterKeynoteSet(BaseDocument baseDoc)
        {
            master = baseDoc;
        }

        public BaseDocument Master
        {
            get
            {
                return master;
            }
        }

        public override KeynoteOrigin NewKeynoteOrigin
        {
            get
            {
                return KeynoteOrigin.Master;
            }
        }

        public override MasterFormat GetMasterFormat()
        {
            if (master != null)
            {
                return master.GetFormat();
            }

            return MasterFormat.Unknown;
        }

        public override string GetName()
        {
            if (Master != null)
            {
                return Master.GetName();
            }

            return string.Empty;
        }

        public override long[] GetSectionsHavingSelectedKeynotes()
        {
            // Import on another set reads this list to decide which of this set's sections to
            // copy.
            return MasterKeynoteDalc.GetMasterSectionsHavingSelectedKeynotes(Master);
        }

        public override SectionCollection LoadSections()
        {
            return master.GetSections(false);
        }

        protected override void DeleteKeynote(Keynote keynote)
        {
            MasterKeynoteDalc.DeleteMasterKeynote(Master, keynote);
        }

        protected override void InsertKeynote(Keynote keynote)
        {
            if (keynote != null)
            {
                MasterKeynoteDalc.InsertMasterKeynote(Master, keynote);
            }
        }

        /// <summary>
        /// Keeps the stored keynotes when any exist. Otherwise it builds them from tags, except for
        /// annotations, and marks every one as selected.
        /// </summary>
        protected override void LoadKeynotesForSection(long sectionId)
        {
            if (MasterKeynoteDalc.GetMasterKeynotes(this, sectionId))
            {
                return;
            }

            if (sectionId == Keynote.AnnotationSectionID)
            {
                return;
            }

            // BuildKeynotes adds through AddNewKeynote, so InsertKeynote runs for each keynote
            // with the selection derived from its tag, before the loop below changes it.
            BuildKeynotes(sectionId);
            // BuildKeynotes has already registered this section's dictionary, so this lookup finds
            // it and starts no second load.
            foreach (Keynote keynote in GetKeynotesBySection(sectionId))
            {
                // Set directly, not through ModifyKeynote, so the store is not updated here.
                keynote.Selected = true;
                // Passing false marks the keynote as not new, so handlers treat this as a change
                // rather than an addition.
                OnKeynoteUpdated(new KeynoteModifiedEventArgs(keynote, false));
            }
        }

        protected override void UpdateKeynote(Keynote keynote)
        {
            if (keynote != null)
            {
                MasterKeynoteDalc.UpdateMasterKeynote(this.Master, keynote);
            }
        }
    }
}
