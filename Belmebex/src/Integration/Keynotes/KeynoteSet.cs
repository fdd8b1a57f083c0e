/*
 * Keeps an in-memory cache of keynotes for a set of sections and keeps it in step with storage
 * that subclasses supply through abstract load, insert, update and delete methods. Keynotes are
 * indexed two ways at once: per section in suffix dictionaries, and in one flat map by Guid.
 * Sections come from LoadSections on first use, and a section's keynotes are loaded on first
 * request. Every add goes through the private AddKeynote and every edit through ModifyKeynote, and
 * each raises its matching event. Normalizing, swapping and copying are built from these two, and
 * imports from another set run on a BackgroundWorker that reports progress per section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base;
using Belmebex.ErrorHandling;
using Belmebex.Especs;
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.Keynotes
{
    public abstract class KeynoteSet : IEnumerable<Keynote>
    {
        public delegate void ImportKeynotesCompletedEventHandler(object sender, ImportKeynotesCompletedEventArgs a);
        public delegate void ImportKeynotesEventHandler(object sender, ImportKeynotesEventArgs a);
        public delegate void ImportKeynotesProgressEventHandler(object sender, ImportKeynotesProgressEventArgs a);
        public delegate void KeynoteModifiedEventHandler(object sender, KeynoteModifiedEventArgs a);

        private const string KeynoteSuffixList = "ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// Runs Import off the calling thread; it is wired to the three handlers in the
        /// constructor.
        /// </summary>
        private BackgroundWorker importBackgroundWorker;
        private bool isImporting;

        /// <summary>
        /// Flat index over the keynotes of every loaded section. It must stay in step with
        /// keynotesBySection: adds go through AddKeynote, and removals go through RemoveKeynote or
        /// UnloadSectionKeynotes.
        /// </summary>
        private Dictionary<Guid, Keynote> keynotesById;
        /// <summary>
        /// A key here means the section's keynotes count as loaded (see AreKeynotesLoaded), even
        /// when its dictionary is empty.
        /// </summary>
        private Dictionary<long, KeynoteSuffixDictionary> keynotesBySection;

        /// <summary>
        /// Filled lazily by GetSections. Clear, RemoveSection and RemoveInvalidSections use the
        /// field directly, so they expect it to have been filled already.
        /// </summary>
        private SectionCollection sections;

        /// <summary>
        /// BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the
        /// synchronization context it was started from, so in a WinForms app those handlers run on
        /// the UI thread.
        /// </summary>
        protected KeynoteSet()
        {
            keynotesBySection = new Dictionary<long, KeynoteSuffixDictionary>();
            keynotesById = new Dictionary<Guid, Keynote>();

            importBackgroundWorker = new BackgroundWorker();
            importBackgroundWorker.WorkerReportsProgress = true;
            importBackgroundWorker.WorkerSupportsCancellation = true;
            importBackgroundWorker.DoWork += importBackgroundWorker_DoWork;
            importBackgroundWorker.ProgressChanged += importBackgroundWorker_ProgressChanged;
            importBackgroundWorker.RunWorkerCompleted += importBackgroundWorker_RunWorkerCompleted;
            IsImporting = false;
        }

        public event ImportKeynotesCompletedEventHandler AfterImportKeynotes;

        public event EventHandler<EventArgs<long>> AfterUnloadSectionKeynotes;

        public event ImportKeynotesEventHandler BeforeImportKeynotes;

        public event EventHandler<EventArgs<long>> BeforeUnloadSectionKeynotes;

        public event ImportKeynotesProgressEventHandler ImportKeynotesProgressChanged;

        public event KeynoteModifiedEventHandler KeynoteAdded;

        public event KeynoteModifiedEventHandler KeynoteModified;

        public event KeynoteModifiedEventHandler KeynoteRemoved;

        public event EventHandler SectionsReloaded;

        /// <summary>
        /// Origin stamped on every keynote copied in by an import (see
        /// importBackgroundWorker_DoWork).
        /// </summary>
        public abstract KeynoteOrigin NewKeynoteOrigin { get; }

        /// <summary>
        /// True from the start of Import until importBackgroundWorker_RunWorkerCompleted runs.
        /// </summary>
        public bool IsImporting
        {
            get
            {
                return isImporting;
            }

            private set
            {
                isImporting = value;
            }
        }

        public virtual bool CanModifyKeys
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds a fresh keynote from the given one's key, so it gets a new Guid and is persisted
        /// through InsertKeynote; the argument's own Id is not kept.
        /// </summary>
        public Keynote Add(Keynote keynote)
        {
            return AddNewKeynote(keynote.Key, keynote.Value, keynote.Selected, keynote.TagId, keynote.Origin);
        }

        /// <summary>
        /// For keynotes already in storage: isNew is false, so InsertKeynote is skipped and the
        /// given id is reused. A duplicate id makes the Dictionary.Add inside AddKeynote throw.
        /// </summary>
        public Keynote AddExistingKeynote(string key, string value, bool selected, int tagId, KeynoteOrigin origin, Guid keynoteId)
        {
            return AddKeynote(key, value, selected, tagId, false, origin, keynoteId);
        }

        public Keynote AddExistingKeynote(long sectionId, string suffix, int suffixModifier, string value, bool selected, int tagId, KeynoteOrigin origin, Guid keynoteId)
        {
            return AddKeynote(sectionId, suffix, suffixModifier, value, selected, tagId, false, origin, keynoteId);
        }

        public Keynote AddNewKeynote(string key, string value, bool selected, int tagId, KeynoteOrigin origin)
        {
            return AddKeynote(key, value, selected, tagId, true, origin, Guid.NewGuid());
        }

        /// <summary>
        /// Passing -1 as suffixModifier lets AddKeynote pick the next free modifier in that suffix.
        /// </summary>
        public Keynote AddNewKeynote(long sectionId, string suffix, int suffixModifier, string value, bool selected, int tagId, KeynoteOrigin origin)
        {
            return AddKeynote(sectionId, suffix, suffixModifier, value, selected, tagId, true, origin, Guid.NewGuid());
        }

        public void AddNewKeynotesToSection(KeynoteSuffixDictionary keynotes, long sectionID)
        {
            AddNewKeynotesToSection(keynotes, sectionID, false, false);
        }

        /// <summary>
        /// Copies each suffix group of the given dictionary into the section as new, persisted
        /// keynotes. Unless preserveSuffixes is set, every group is given a fresh suffix from the
        /// target section. Selection is forced to true unless preserveSelectedStates is set. Throws
        /// if GetKeynotesBySection cannot resolve the section.
        /// </summary>
        public void AddNewKeynotesToSection(KeynoteSuffixDictionary keynotes, long sectionID, bool preserveSuffixes, bool preserveSelectedStates = false)
        {
            var sectionKeynotes = GetKeynotesBySection(sectionID);
            if (sectionKeynotes == null)
            {
                throw new ArgumentException("Tried adding a keynote dictionary to a non-existent section.");
            }

            foreach (KeynoteCollection keynoteCollection in keynotes.Values)
            {
                var suffix = keynoteCollection.Suffix;
                if (!preserveSuffixes)
                {
                    // A new suffix is taken once per group, not per keynote, so all keynotes of
                    // one source group stay together under one target suffix.
                    suffix = sectionKeynotes.GetNextSuffix();
                }

                foreach (Keynote keynote in keynoteCollection)
                {
                    AddNewKeynote(sectionID, suffix, keynote.SuffixModifier, keynote.Value, (preserveSelectedStates ? keynote.Selected : true), keynote.TagId, keynote.Origin);
                }
            }
        }

        /// <summary>
        /// Goes through GetSections so the lazy load happens before the section is appended.
        /// </summary>
        public void AddSection(Section section)
        {
            GetSections().Add(section);
        }

        /// <summary>
        /// Only checks the cache; the dictionary entry is created by GetKeynotesBySection,
        /// BuildKeynotes or AddKeynote.
        /// </summary>
        public bool AreKeynotesLoaded(long sectionId)
        {
            return keynotesBySection.ContainsKey(sectionId);
        }

        public void CancelImportKeynotes()
        {
            importBackgroundWorker.CancelAsync();
        }

        public bool CanModifyKeynotes(long sectionID)
        {
            string message;
            return CanModifyKeynotes(sectionID, out message);
        }

        /// <summary>
        /// The base set allows every change; subclasses can refuse it and explain why, and an
        /// import skips refused sections.
        /// </summary>
        public virtual bool CanModifyKeynotes(long sectionID, out string message)
        {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Empties only the in-memory state; DeleteKeynote is not called, and no removal events are
        /// raised.
        /// </summary>
        public virtual void Clear()
        {
            keynotesById.Clear();
            keynotesBySection.Clear();
            sections.Clear();
        }

        /// <summary>
        /// Replaces the target section's keynotes with copies of the source's, keeping suffix and
        /// modifier but giving them new ids. It returns without change when the source section
        /// cannot be resolved. RemoveSection also drops the target from the section list, and
        /// ReloadSections re-reads that list, so the target must still come back from LoadSections.
        /// Otherwise AddKeynote throws on the first copy.
        /// </summary>
        public void CopyAndReplaceKeynotes(long sourceSectionID, long targetSectionID)
        {
            KeynoteSuffixDictionary sourceKeynotes = GetKeynotesBySection(sourceSectionID);

            if (sourceKeynotes == null)
            {
                return;
            }

            RemoveSection(targetSectionID, true);
            ReloadSections();

            foreach (Keynote sourceKeynote in sourceKeynotes)
            {
                AddNewKeynote(targetSectionID, sourceKeynote.Suffix, sourceKeynote.SuffixModifier, sourceKeynote.Value, sourceKeynote.Selected, sourceKeynote.TagId, sourceKeynote.Origin);
            }
        }

        public bool DoesSectionHaveSelectedKeynotes(long sectionID)
        {
            KeynoteSuffixDictionary keynotes = GetKeynotesBySection(sectionID);
            if (keynotes != null)
            {
                return keynotes.Any(keynote => keynote.Selected);
            }

            return false;
        }

        /// <summary>
        /// Shows a modal edit form and returns true only when it closes with OK; the return is
        /// false when the keynote is not found.
        /// </summary>
        public bool EditKeynote(long sectionID, Guid keynoteID)
        {
            Keynote keynote = null;
            if (!TryGetKeynoteById(sectionID, keynoteID, out keynote))
            {
                return false;
            }

            if (keynote != null)
            {
                KeynoteEditForm keynoteEditForm = new KeynoteEditForm(this, keynote);
                return (keynoteEditForm.ShowDialog() == DialogResult.OK);
            }

            return false;
        }

        public KeynoteSuffixDictionary GetAnnotations()
        {
            return GetKeynotesBySection(Keynote.AnnotationSectionID);
        }

        /// <summary>
        /// Yields only keynotes of sections already loaded and never triggers a load. Adding or
        /// removing a section entry while enumerating makes the Dictionary enumerator throw.
        /// </summary>
        public IEnumerator<Keynote> GetEnumerator()
        {
            foreach (long section in keynotesBySection.Keys)
            {
                foreach (Keynote keynote in keynotesBySection[section])
                {
                    yield return keynote;
                }
            }
        }

        public Keynote GetKeynote(long sectionId, string suffix, int suffixModifier)
        {
            KeynoteSuffixDictionary collection = GetKeynotesBySection(sectionId);
            if (collection == null)
            {
                return null;
            }

            return collection.GetKeynote(suffix, suffixModifier);
        }

        /// <summary>
        /// Loads on demand. An unloaded section is accepted if it is the annotations section or is
        /// present in the section list; otherwise null is returned. The empty dictionary is stored
        /// before LoadKeynotesForSection runs, so a nested call made during loading finds the entry
        /// and does not start a second load.
        /// </summary>
        public KeynoteSuffixDictionary GetKeynotesBySection(long sectionId)
        {
            if (!AreKeynotesLoaded(sectionId))
            {
                SectionCollection sections = GetSections();
                if ((sectionId != Keynote.AnnotationSectionID) && !sections.ContainsSection(sectionId))
                {
                    return null;
                }

                keynotesBySection.Add(sectionId, new KeynoteSuffixDictionary(this, sectionId));
                LoadKeynotesForSection(sectionId);
            }

            KeynoteSuffixDictionary keynoteSuffixCollection = null;
            keynotesBySection.TryGetValue(sectionId, out keynoteSuffixCollection);
            return keynoteSuffixCollection;
        }

        public KeynoteCollection GetKeynotesBySectionAndSuffix(long sectionId, string suffix)
        {
            KeynoteSuffixDictionary sectionKeynotes = GetKeynotesBySection(sectionId);
            if (sectionKeynotes == null)
            {
                return null;
            }

            KeynoteCollection keynotes = null;
            sectionKeynotes.TryGetKeynotesBySuffix(suffix, out keynotes);
            return keynotes;
        }

        public virtual string GetName()
        {
            return string.Empty;
        }

        public abstract MasterFormat GetMasterFormat();

        public abstract long[] GetSectionsHavingSelectedKeynotes();

        /// <summary>
        /// LoadSections runs once, and its result is kept until SetSections, Clear or
        /// ReloadSections changes it.
        /// </summary>
        public SectionCollection GetSections()
        {
            if (sections == null)
            {
                sections = LoadSections();
            }

            return sections;
        }

        public abstract SectionCollection LoadSections();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns at once and does the work in importBackgroundWorker_DoWork. BackgroundWorker
        /// refuses a second RunWorkerAsync while busy, so callers can check IsImporting first.
        /// </summary>
        public void Import(KeynoteSet sourceSet, ImportMode importMode)
        {
            IsImporting = true;
            ImportKeynotesEventArgs args = new ImportKeynotesEventArgs(sourceSet, importMode);
            OnBeforeImportKeynotes(args);
            importBackgroundWorker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Applies every field at once. It throws if the keynote cannot be found after loading its
        /// section. A suffix change moves the keynote into the target suffix collection, creating
        /// that collection when needed. Storage is updated and KeynoteModified is raised only when
        /// some field actually differs afterwards.
        /// </summary>
        public void ModifyKeynote(long sectionID, Guid keynoteId, string newSuffix, int newSuffixModifier, string newValue, bool newSelected, int newTagId, KeynoteOrigin newOrigin)
        {
            Keynote keynote = null;
            if (!TryGetKeynoteById(sectionID, keynoteId, out keynote))
            {
                throw new ArgumentException("ModifyKeynote: Tried modifying a keynote that isn't loaded or doesn't exist.");
            }

            var oldSuffix = keynote.Suffix;
            var oldSuffixModifier = keynote.SuffixModifier;
            var oldValue = keynote.Value;
            var oldSelected = keynote.Selected;
            var oldTagId = keynote.TagId;
            var oldOrigin = keynote.Origin;

            // Built before anything changes, so listeners get the key as it was before the edit
            // along with a flag per field telling which ones differ.
            KeynoteModifiedEventArgs e = new KeynoteModifiedEventArgs(keynote, keynote.Key, (keynote.Suffix != newSuffix), !(keynote.SuffixModifier == newSuffixModifier), (keynote.Value != newValue), !(keynote.Selected == newSelected), !(keynote.TagId == newTagId), !(keynote.Origin == newOrigin));

            if (keynote.Suffix != newSuffix)
            {
                KeynoteSuffixDictionary sectionKeynotes = null;
                if (!keynotesBySection.TryGetValue(keynote.SectionId, out sectionKeynotes))
                {
                    throw new ArgumentException("Tried modifying a keynote whose section keynote dictionary hasn't been loaded yet.");
                }

                keynote.Collection.Remove(keynote);

                KeynoteCollection suffixColl = null;
                if (!sectionKeynotes.TryGetKeynotesBySuffix(newSuffix, out suffixColl))
                {
                    suffixColl = new KeynoteCollection(sectionKeynotes, newSuffix);
                    sectionKeynotes.Add(newSuffix, suffixColl);
                }

                suffixColl.Add(keynote);
            }

            keynote.SuffixModifier = newSuffixModifier;
            keynote.Value = newValue;
            SetKeynoteSelectedState(keynote, newSelected);
            keynote.TagId = newTagId;
            keynote.Origin = newOrigin;

            // Compares against the keynote's state after the assignments rather than the
            // arguments, because SetKeynoteSelectedState is virtual and may not store the
            // requested value.
            if ((oldSuffix != keynote.Suffix) || (oldSuffixModifier != keynote.SuffixModifier) ||
                (oldValue != keynote.Value) || (oldSelected != keynote.Selected) || (oldTagId != keynote.TagId) || (oldOrigin != keynote.Origin))
            {
                UpdateKeynote(keynote);
                OnKeynoteUpdated(e);
            }
        }

        /// <summary>
        /// Re-letters the section's non-empty suffixes in sorted order, so the i-th one becomes the
        /// i-th letter of KeynoteSuffixList. A move is skipped when the target letter already holds
        /// keynotes. For example, suffixes B and C: B moves to A (empty), then B is empty so C
        /// moves to B. With A and C, A stays in place and C moves to B. The annotations section
        /// keeps its suffixes; only its modifiers can be normalized.
        /// </summary>
        public void NormalizeSuffixes(long sectionId, bool normalizeModifiers)
        {
            KeynoteSuffixDictionary keynotes = GetKeynotesBySection(sectionId);
            if (sectionId != Keynote.AnnotationSectionID)
            {
                List<string> suffixes = new List<string>();
                foreach (string suffix in keynotes.Suffixes)
                {
                    if (keynotes[suffix].Count > 0)
                    {
                        suffixes.Add(suffix);
                    }
                }
                suffixes.Sort();

                int n = suffixes.Count;
                for (int i = 0; i < n; i++)
                {
                    KeynoteCollection keys = null;
                    string newSuffix = KeynoteSuffixList.Substring(i, 1);
                    string oldSuffix = suffixes[i];
                    // When a suffix already equals its target letter, that letter's collection is
                    // non-empty, so it is left alone.
                    if (!keynotes.TryGetKeynotesBySuffix(newSuffix, out keys) || (keys.Count <= 0))
                    {
                        keys = keynotes[oldSuffix];
                        int nn = keys.Count;
                        for (int j = 0; j < nn; j++)
                        {
                            // Always index 0: each ModifyKeynote moves the keynote out of this
                            // collection, so it shrinks, which is why the count was taken
                            // beforehand.
                            Keynote keynote = keys[0];
                            ModifyKeynote(sectionId, keynote.Id, newSuffix, keynote.SuffixModifier, keynote.Value, keynote.Selected, keynote.TagId, keynote.Origin);
                        }
                    }
                }
            }

            if (normalizeModifiers)
            {
                // Modifier renumbering keeps each keynote's suffix, so no suffix is added or
                // removed while this list is being enumerated.
                foreach (string suffix in keynotes.Suffixes)
                {
                    NormalizeSuffixModifiers(sectionId, suffix);
                }
            }
        }

        /// <summary>
        /// Renumbers the modifiers of one suffix to 1, 2, 3 and so on, in the order
        /// GetSuffixModifiersStartingFrom returns them. Only keynotes whose number changes are
        /// passed to ModifyKeynote. For example, if it yields 1, 3 and 7, keynote 1 stays, 3
        /// becomes 2 and 7 becomes 3. The modifiers are read into an array first, so each lookup
        /// uses the old number.
        /// </summary>
        public void NormalizeSuffixModifiers(long sectionId, string suffix)
        {
            KeynoteCollection collection = GetKeynotesBySectionAndSuffix(sectionId, suffix);
            if (collection == null)
            {
                return;
            }

            int[] suffixModifiers = collection.GetSuffixModifiersStartingFrom(1);
            int next = 1;
            foreach (int suffixModifier in suffixModifiers)
            {
                Keynote keynote = collection.GetBySuffixModifier(suffixModifier);
                if (keynote == null)
                {
                    throw new NullReferenceException("Got a null Keynote when trying to normalize Keynote suffix modifiers; normalization aborted.");
                }

                if (next != keynote.SuffixModifier)
                {
                    ModifyKeynote(sectionId, keynote.Id, keynote.Suffix, next, keynote.Value, keynote.Selected, keynote.TagId, keynote.Origin);
                }

                next++;
            }
        }

        /// <summary>
        /// Deletes the section's keynotes from storage, then recaches base documents. For
        /// non-annotation sections it also stores the NotYetGenerated status, and only after that
        /// loads again. RemoveKeynotes keeps the section's cache entry, so the load is called
        /// directly rather than through GetKeynotesBySection.
        /// </summary>
        public void RegenerateKeynotes(long sectionID)
        {
            RemoveKeynotes(sectionID, true);
            BaseDocuments.ReCacheBaseDocuments();
            if (sectionID != Keynote.AnnotationSectionID)
            {
                Section section = GetSection(sectionID);
                section.StoreKeynoteStatus(SectionKeynoteStatus.NotYetGenerated);
            }

            LoadKeynotesForSection(sectionID);
        }

        /// <summary>
        /// Drops the keynotes from memory only (deleteFromServer is false), raising KeynoteRemoved
        /// for each, then loads them again from the subclass.
        /// </summary>
        public virtual void ReloadKeynotes(long sectionID)
        {
            RemoveKeynotes(sectionID, false);
            LoadKeynotesForSection(sectionID);
        }

        /// <summary>
        /// The section list must be re-read before RefreshKeynotes and the base-document recache,
        /// and listeners are told last, once both are done.
        /// </summary>
        public void ReloadSections()
        {
            RemoveInvalidSections();
            RefreshKeynotes();
            BaseDocuments.ReCacheBaseDocuments();
            OnSectionsReloaded();
        }

        /// <summary>
        /// Loads the section first if needed; a missing keynote gives false without prompting.
        /// </summary>
        public bool RemoveKeynote(long sectionID, Guid keynoteID, bool prompt = false, bool deleteFromServer = true)
        {
            Keynote keynote = null;
            return TryGetKeynoteById(sectionID, keynoteID, out keynote) && RemoveKeynote(keynote, prompt, deleteFromServer);
        }

        /// <summary>
        /// The return value and the KeynoteRemoved event depend only on whether the id was indexed.
        /// Removal from the suffix collection and the optional storage delete happen either way. A
        /// declined prompt (default No) leaves everything untouched.
        /// </summary>
        public bool RemoveKeynote(Keynote keynote, bool prompt = false, bool deleteFromServer = true)
        {
            if (prompt && (ErrorReporter.AskYesNoQuestion("Really remove " + keynote.ToString() + "?", DialogResult.No) != DialogResult.Yes))
            {
                return false;
            }

            bool ret = keynotesById.Remove(keynote.Id);
            keynote.Collection.Remove(keynote);
            if (deleteFromServer)
            {
                DeleteKeynote(keynote);
            }

            if (ret)
            {
                OnKeynoteRemoved(new KeynoteModifiedEventArgs(keynote, false));
            }

            return ret;
        }

        public virtual void RemoveKeynotes(long sectionID, bool deleteFromServer = true)
        {
            KeynoteSuffixDictionary keynotes = GetKeynotesBySection(sectionID);
            if (keynotes == null)
            {
                return;
            }

            // Ids are gathered first so that no suffix collection is changed while it is being
            // enumerated; the emptied suffix collections stay in the dictionary.
            List<Guid> keynoteIds = new List<Guid>();
            foreach (KeynoteCollection suffixedKeynotes in keynotes.Values)
            {
                foreach (Keynote keynote in suffixedKeynotes)
                {
                    keynoteIds.Add(keynote.Id);
                }
            }

            foreach (Guid keynoteId in keynoteIds)
            {
                RemoveKeynote(sectionID, keynoteId, false, deleteFromServer);
            }
        }

        /// <summary>
        /// RemoveKeynotes may load the section first, so with deleteFromServer the stored keynotes
        /// are deleted even if they were never loaded. The section and its cache entry are then
        /// dropped, and the result is always true.
        /// </summary>
        public virtual bool RemoveSection(long sectionID, bool deleteFromServer = true)
        {
            RemoveKeynotes(sectionID, deleteFromServer);
            sections.Remove(sectionID);
            keynotesBySection.Remove(sectionID);
            return true;
        }

        /// <summary>
        /// Replaces the section list without touching cached keynotes of sections that may no
        /// longer be in it.
        /// </summary>
        public void SetSections(SectionCollection sectionColl)
        {
            sections = sectionColl;
        }

        /// <summary>
        /// Exchanges the suffix and modifier positions of two keynotes, keeping their values, and
        /// does nothing if either is null. The first keynote's position is captured before the
        /// first ModifyKeynote overwrites it. For example, first at A.2 and second at B.5: first
        /// becomes B.5, then second becomes A.2. Between the two calls both keynotes briefly share
        /// B.5.
        /// </summary>
        public void SwapKeynotes(Keynote first, Keynote second)
        {
            var newSecondSuffix = first?.Suffix;
            var newSecondModifier = first?.SuffixModifier ?? 0;
            var sourceKeynote = first;
            var destinationKeynote = second;
            if ((sourceKeynote != null) && (destinationKeynote != null))
            {
                ModifyKeynote(sourceKeynote.SectionId, sourceKeynote.Id, destinationKeynote.Suffix, destinationKeynote.SuffixModifier, sourceKeynote.Value, sourceKeynote.Selected, sourceKeynote.TagId, sourceKeynote.Origin);
                ModifyKeynote(destinationKeynote.SectionId, destinationKeynote.Id, newSecondSuffix, newSecondModifier, destinationKeynote.Value, destinationKeynote.Selected, destinationKeynote.TagId, destinationKeynote.Origin);
            }
        }

        /// <summary>
        /// sectionID only decides which section gets loaded; the lookup covers the whole flat
        /// index, so a keynote of any loaded section can be returned.
        /// </summary>
        public bool TryGetKeynoteById(long sectionID, Guid keynoteID, out Keynote keynote)
        {
            if (!AreKeynotesLoaded(sectionID))
            {
                GetKeynotesBySection(sectionID);
            }

            return keynotesById.TryGetValue(keynoteID, out keynote);
        }

        /// <summary>
        /// Parses the key into section, suffix and modifier. An empty key, a section id of -1, or
        /// any exception thrown while parsing or looking up gives false rather than an error.
        /// </summary>
        public bool TryGetKeynoteByKey(string key, out Keynote keynote)
        {
            keynote = null;
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            var sectionId = Keynote.GetSectionIdFromKey(key);
            if (sectionId == -1)
            {
                return false;
            }

            try
            {
                var suffix = Keynote.GetSectionSuffixFromKey(key);
                var suffixModifier = Keynote.GetSuffixModifierFromKey(key);
                keynote = GetKeynote(sectionId, suffix, suffixModifier);
            }
            catch (Exception)
            {
                return false;
            }

            return (keynote != null);
        }

        /// <summary>
        /// ModifyKeynote routes every selection change through here so subclasses can change how
        /// selection is stored.
        /// </summary>
        internal virtual void SetKeynoteSelectedState(Keynote keynote, bool selected)
        {
            keynote.Selected = selected;
        }

        /// <summary>
        /// Drops a loaded section from memory without touching storage and without per-keynote
        /// removal events; listeners get one event before and one after. A later request loads the
        /// section again.
        /// </summary>
        internal virtual void UnloadSectionKeynotes(long sectionId)
        {
            if (!AreKeynotesLoaded(sectionId))
            {
                return;
            }

            OnBeforeUnloadSectionKeynotes(new EventArgs<long>(sectionId));

            KeynoteSuffixDictionary keynoteColl = keynotesBySection[sectionId];
            List<Keynote> keynotes = new List<Keynote>();
            foreach (KeynoteCollection keyColl in keynoteColl.Values)
            {
                foreach (Keynote keynote in keyColl)
                {
                    keynotes.Add(keynote);
                }
            }

            foreach (Keynote keynote in keynotes)
            {
                keynotesById.Remove(keynote.Id);
            }

            keynotesBySection.Remove(sectionId);

            OnAfterUnloadSectionKeynotes(new EventArgs<long>(sectionId));
        }

        /// <summary>
        /// Rebuilds a section's keynotes from its document instead of from storage. It throws for a
        /// section that is not in the section list, and reuses the cached dictionary after clearing
        /// it. A title keynote is added first as suffix A, modifier 0, and persisted. Then, unless
        /// turned off, each child of the tag starting with "PART 2" becomes a root that gets its
        /// own suffix letter.
        /// </summary>
        protected void BuildKeynotes(long sectionId, bool addKeynotesFromTags = true)
        {
            Section section = null;
            if (!GetSections().TryGetSection(sectionId, out section))
            {
                throw new ArgumentException("Tried building keynotes for a non-existent section.");
            }

            KeynoteSuffixDictionary sectionKeynotes = null;
            if (!keynotesBySection.TryGetValue(sectionId, out sectionKeynotes))
            {
                sectionKeynotes = new KeynoteSuffixDictionary(this, sectionId);
                keynotesBySection.Add(sectionId, sectionKeynotes);
            }
            else
            {
                sectionKeynotes.Clear();
            }

            AddNewKeynote(sectionId, "A", 0, section.GetShortTitle(), true, 4, KeynoteOrigin.Master);

            if (!addKeynotesFromTags)
            {
                return;
            }

            BaseDocumentSection baseDocumentSection = section as BaseDocumentSection;
            if (baseDocumentSection != null)
            {
                // Base-document sections cache their tags, so the cache is cleared first so
                // GetTags reads the current tags.
                baseDocumentSection.ClearTagCache();
            }

            TagCollection tags = section.GetTags();
            Tag part2;
            if (!tags.TryGetTagStartingWith("PART 2", out part2))
            {
                return;
            }

            TagCollection rootTags = tags.GetChildTags(part2.Id);
            for (int i = 0; i < rootTags.Count; i++)
            {
                // Root index i takes the i-th letter, and every index past the list's end reuses
                // its last letter. With 30 roots, roots 0-22 get A to Y and roots 23-29 all share
                // Z. Root 0 shares A with the title keynote, so its keynotes follow on after the
                // title's modifier.
                var suffix = ((i >= KeynoteSuffixList.Length) ? KeynoteSuffixList[KeynoteSuffixList.Length - 1].ToString() : KeynoteSuffixList[i].ToString());
                KeynoteCollection rootKeynotes = null;
                if (!sectionKeynotes.TryGetKeynotesBySuffix(suffix, out rootKeynotes))
                {
                    rootKeynotes = new KeynoteCollection(sectionKeynotes, suffix);
                    sectionKeynotes.Add(suffix, rootKeynotes);
                }

                BuildKeynotesFromTags(sectionId, ref rootKeynotes, tags, rootTags[i]);
            }
        }

        protected Section GetSection(long sectionID)
        {
            return GetSections()[sectionID];
        }

        protected abstract void DeleteKeynote(Keynote keynote);

        protected abstract void InsertKeynote(Keynote keynote);

        /// <summary>
        /// Runs on the worker thread, so the loading, adding and Keynote events it triggers happen
        /// there too. It handles each source section that has selected keynotes. Sections the
        /// target refuses to modify are skipped, and Replace mode first deletes the target's
        /// keynotes from storage. Selected keynotes whose value is not already in this set are then
        /// added as new, persisted keynotes.
        /// </summary>
        protected void importBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var backgroundWorker = sender as BackgroundWorker;
            ImportKeynotesEventArgs importArgs = e.Argument as ImportKeynotesEventArgs;
            KeynoteSet sourceSet = importArgs.SourceKeynotes;
            ImportMode mode = importArgs.ImportMode;
            long[] sections = sourceSet.GetSectionsHavingSelectedKeynotes();

            int progress = 0;
            foreach (long sectionID in sections)
            {
                // Cancelling only ends the loop early. e.Cancel is never set, so completion still
                // reports a normal result for the sections already done.
                if (backgroundWorker.CancellationPending)
                {
                    break;
                }

                if (!AreKeynotesLoaded(sectionID))
                {
                    LoadKeynotesForSection(sectionID);
                }

                if (!CanModifyKeynotes(sectionID))
                {
                    continue;
                }

                if (mode == ImportMode.Replace)
                {
                    RemoveKeynotes(sectionID, true);
                }

                KeynoteSuffixDictionary keynotes = sourceSet.GetKeynotesBySection(sectionID);
                if (keynotes != null)
                {
                    foreach (KeynoteCollection suffixedKeynotes in keynotes.Values)
                    {
                        foreach (Keynote keynote in suffixedKeynotes)
                        {
                            // The duplicate check is case-insensitive and covers every loaded
                            // section of this set, including keynotes added earlier in the same
                            // import.
                            if (keynote.Selected && !DoesKeynoteValueExist(keynote.Value))
                            {
                                // Replace mode keeps the source modifier, because the target
                                // section was just emptied. Otherwise -1 appends after the
                                // existing modifiers.
                                int newSuffixModifier = ((mode == ImportMode.Replace) ? keynote.SuffixModifier : -1);
                                AddNewKeynote(keynote.SectionId, keynote.Suffix, newSuffixModifier, keynote.Value, keynote.Selected, keynote.TagId, this.NewKeynoteOrigin);
                            }
                        }
                    }

                    progress++;
                    // Multiplying before dividing keeps integer precision. With 3 sections, the
                    // first report is 100*1/3 = 33 instead of 0. Skipped sections and sections the
                    // source cannot resolve do not advance the count.
                    backgroundWorker.ReportProgress(100 * progress / sections.Length, sectionID);
                }
            }

            e.Result = new ImportKeynotesCompletedEventArgs(sourceSet, mode);
        }

        protected void importBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries the section id passed to ReportProgress in DoWork.
            long sectionID = (long)e.UserState;
            OnImportKeynotesProgressChanged(new ImportKeynotesProgressEventArgs(sectionID, e.ProgressPercentage));
        }

        protected void importBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsImporting = false;
            ImportKeynotesCompletedEventArgs completedArgs = null;
            // e.Result may only be read when there is no error, because RunWorkerCompleted's
            // Result throws when Error is set. Failures are instead reported and wrapped with no
            // source set and ImportMode.Undefined.
            if (e.Error == null)
            {
                completedArgs = e.Result as ImportKeynotesCompletedEventArgs;
            }
            else
            {
                ErrorReporter.ReportError(e.Error);
                completedArgs = new ImportKeynotesCompletedEventArgs(null, ImportMode.Undefined, e.Error);
            }

            OnAfterImportKeynotes(completedArgs);
        }

        protected virtual void OnAfterUnloadSectionKeynotes(EventArgs<long> eventArgs)
        {
            if (AfterUnloadSectionKeynotes != null)
            {
                AfterUnloadSectionKeynotes(this, eventArgs);
            }
        }

        protected virtual void OnAfterImportKeynotes(ImportKeynotesCompletedEventArgs e)
        {
            AfterImportKeynotes?.Invoke(this, e);
        }

        protected virtual void OnBeforeImportKeynotes(ImportKeynotesEventArgs e)
        {
            BeforeImportKeynotes?.Invoke(this, e);
        }

        protected virtual void OnBeforeUnloadSectionKeynotes(EventArgs<long> e)
        {
            if (BeforeUnloadSectionKeynotes != null)
            {
                BeforeUnloadSectionKeynotes(this, e);
            }
        }

        protected virtual void OnImportKeynotesProgressChanged(ImportKeynotesProgressEventArgs e)
        {
            ImportKeynotesProgressChanged?.Invoke(this, e);
        }

        protected virtual void OnKeynoteAdded(KeynoteModifiedEventArgs e)
        {
            KeynoteAdded?.Invoke(this, e);
        }

        protected virtual void OnKeynoteRemoved(KeynoteModifiedEventArgs e)
        {
            KeynoteRemoved?.Invoke(this, e);
        }

        protected virtual void OnKeynoteUpdated(KeynoteModifiedEventArgs e)
        {
            KeynoteModified?.Invoke(this, e);
        }

        protected virtual void OnSectionsReloaded()
        {
            SectionsReloaded?.Invoke(this, new EventArgs());
        }

        protected abstract void LoadKeynotesForSection(long sectionId);

        /// <summary>
        /// Empty hook that ReloadSections calls after the section list has been re-read and before
        /// base documents are recached.
        /// </summary>
        protected virtual void RefreshKeynotes()
        {
        }

        protected abstract void UpdateKeynote(Keynote keynote);

        /// <summary>
        /// Splits the key into section id, suffix and modifier and adds through the positional
        /// overload.
        /// </summary>
        private Keynote AddKeynote(string key, string value, bool selected, int tagId, bool isNew, KeynoteOrigin origin, Guid keynoteId)
        {
            var sectionId = Keynote.GetSectionIdFromKey(key);
            var suffix = Keynote.GetSectionSuffixFromKey(key);
            var suffixModifier = Keynote.GetSuffixModifierFromKey(key);
            return AddKeynote(sectionId, suffix, suffixModifier, value, selected, tagId, isNew, origin, keynoteId);
        }

        /// <summary>
        /// Central add used by every public add. Section ids of -1 and below skip the section check
        /// and get an empty display prefix. Larger ids must be in the section list, or an
        /// ArgumentException is thrown. The section dictionary and suffix collection are created on
        /// demand. The keynote's id must not already be in keynotesById, since Dictionary.Add
        /// throws on a duplicate.
        /// </summary>
        private Keynote AddKeynote(long sectionId, string suffix, int suffixModifier, string value, bool selected, int tagId, bool isNew, KeynoteOrigin origin, Guid keynoteId)
        {
            string sectionPrefix = string.Empty;
            if (sectionId > -1L)
            {
                Section section = null;
                SectionCollection sections = GetSections();
                if (!sections.TryGetSection(sectionId, out section))
                {
                    throw new ArgumentException("Tried adding a keynote to a non-existent section.");
                }

                sectionPrefix = section.GetDisplayNumber(SectionNumberSpacing.None);
            }

            KeynoteSuffixDictionary sectionKeynotes = null;
            if (!keynotesBySection.TryGetValue(sectionId, out sectionKeynotes))
            {
                sectionKeynotes = new KeynoteSuffixDictionary(this, sectionId);
                keynotesBySection.Add(sectionId, sectionKeynotes);
            }

            KeynoteCollection keys = null;
            if (!sectionKeynotes.TryGetKeynotesBySuffix(suffix, out keys))
            {
                keys = new KeynoteCollection(sectionKeynotes, suffix);
                sectionKeynotes.Add(suffix, keys);
            }

            if (-1 == suffixModifier)
            {
                suffixModifier = keys.GetNextSuffixModifier();
            }

            Keynote keynote = new Keynote(keys, sectionPrefix, suffixModifier, value, selected, tagId, origin, keynoteId);
            keys.Add(keynote);
            keynotesById.Add(keynoteId, keynote);
            if (isNew)
            {
                // Only keynotes created here are persisted; existing ones came from storage
                // already.
                InsertKeynote(keynote);
            }

            OnKeynoteAdded(new KeynoteModifiedEventArgs(keynote, isNew));

            return keynote;
        }

        /// <summary>
        /// Walks the tag tree depth-first, parent before children, and puts every descendant of one
        /// root under that root's suffix with increasing modifiers. A value already present in the
        /// suffix collection is not added again, but its children are still visited. A keynote
        /// starts selected unless it is a ProjectTag with nothing selected.
        /// </summary>
        private void BuildKeynotesFromTags(long sectionId, ref KeynoteCollection keynotes, TagCollection sourceTags, Tag rootTag)
        {
            string value = Keynote.MakeKeynoteValue(rootTag.GetValue());
            if (!keynotes.ContainsValue(value))
            {
                ProjectTag projectTag = rootTag as ProjectTag;
                bool selected = ((projectTag == null) || projectTag.AnySelected);
                AddNewKeynote(sectionId, keynotes.Suffix, -1, value, selected, rootTag.Id, KeynoteOrigin.Master);
            }

            TagCollection childTags = sourceTags.GetChildTags(rootTag.Id);
            for (int i = 0; i < childTags.Count; i++)
            {
                BuildKeynotesFromTags(sectionId, ref keynotes, sourceTags, childTags[i]);
            }
        }

        /// <summary>
        /// Linear scan over every loaded keynote for each call, so an import's cost grows with the
        /// size of both sets.
        /// </summary>
        private bool DoesKeynoteValueExist(string value)
        {
            foreach (Keynote keynote in this)
            {
                if (keynote.Value.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private void RemoveInvalidSections()
        {
            // The current sections are copied into a separate collection because Clear empties the
            // very object that the reload replaces.
            MultiBaseDocSectionCollection oldSectionCollection = new MultiBaseDocSectionCollection();
            foreach (var section in sections)
            {
                oldSectionCollection.Add(section);
            }

            sections.Clear();
            sections = LoadSections();

            SectionCollection sectionsToBeRemoved = new SectionCollection();
            // A section is dropped when it is no longer in the reloaded list or now belongs to a
            // different base document.
            foreach (Section section in oldSectionCollection)
            {
                if (sections.ContainsSection(section.Id))
                {
                    if (sections[section.Id].GetBaseDocumentID() != section.GetBaseDocumentID())
                    {
                        sectionsToBeRemoved.Add(section);
                    }
                }
                else
                {
                    sectionsToBeRemoved.Add(section);
                }
            }

            foreach (var section in sectionsToBeRemoved)
            {
                // Uses the default deleteFromServer, so those sections' keynotes are deleted from
                // storage. It also removes a changed section from the freshly loaded list.
                RemoveSection(section.Id);
            }
        }
    }
}
