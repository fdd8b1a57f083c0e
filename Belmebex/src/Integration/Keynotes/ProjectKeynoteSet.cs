using System;
using System.Collections.Generic;
using System.Linq;
using Belmebex.Base;
using Belmebex.Base.Collections;
using Belmebex.ErrorHandling;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Keynotes.Dalc;

namespace Belmebex.Integration.Keynotes
{
    /// <summary>
    /// Keynote set for one project. Sections are checked out under the Keynotes checkout type when
    /// their keynotes load, and edits are queued per section as New, Modified or Removed states
    /// until StoreKeynotes writes them to the database. Changed sections can also be written to the
    /// keynote text file.
    /// </summary>
    public class ProjectKeynoteSet : KeynoteSet
    {
        Project project;
        /// <summary>
        /// One entry per section that a checkout was attempted on, failed attempts included.
        /// CheckoutSection never retries a section that already has an entry; the entry goes away
        /// only on check in or section removal.
        /// </summary>
        Dictionary<long, SectionCheckoutResult> keynoteCheckouts = new Dictionary<long, SectionCheckoutResult>();
        /// <summary>
        /// Pending edits by section ID. A section is present after a successful checkout or its
        /// first edit, and StoreKeynotes removes it once its edits are saved. NeedUpdateKeynoteFile
        /// and GetModifiedSectionIds read their answers from this map.
        /// </summary>
        Dictionary<long, PendingUpdateStateLookup<Keynote>> modifiedKeynotesBySection = new Dictionary<long, PendingUpdateStateLookup<Keynote>>();

        #region - - - - - - Constructors - - - - - - 

        public ProjectKeynoteSet(Project proj)
        {
            project = proj;
            // Defaults to true, so a check in saves the section's pending edits before the project
            // releases the lock.
            StoreKeynotesOnCheckIn = true;
            KeynoteTextFileWriter = new KeynoteTextFileWriter();
            // Note: This creates a circular reference, but the collection is owned by this class and so it's safe to do so.
            KeynoteTextFileWriter.Keynotes = this;
            KeynoteTextFileWriter.SectionNumberSpacing = proj.GetSectionNumberSpacing();
            // These writer events are re-raised from this set as KeynoteFileSyncError and
            // FullKeynoteFileSyncCompleted, so listeners only subscribe here.
            KeynoteTextFileWriter.KeynoteFileWriteError += keynoteFileSynchronizer_KeynoteFileSyncError;
            KeynoteTextFileWriter.WriteAllKeynotesCompleted += keynoteFileSynchronizer_FullSyncCompleted;
        }

        void keynoteFileSynchronizer_KeynoteFileSyncError(object sender, KeynoteFileWriteErrorEventArgs e)
        {
            OnKeynoteFileSyncError(e);
        }

        void keynoteFileSynchronizer_FullSyncCompleted(object sender, EventArgs e)
        {
            OnFullSyncCompleted(e);
        }

        #endregion

        #region - - - - - - Properties - - - - - - 

        /// <summary>
        ///  Gets a value indicating whether the user can modify the keynote keys in a keynote info file.
        /// </summary>
        /// <value><c>true</c> if this instance can modify keynote keys; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// This always returns false because modifying the keynotes in a project file requires sync with the BaseDocument,
        /// so keys cannot be edited.
        /// </remarks>
        public override bool CanModifyKeys
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the name of the keynote file.
        /// </summary>
        /// <value>The name of the keynote file.</value>
        public string KeynoteFileName
        {
            get { return KeynoteTextFileWriter.KeynoteFileName; }
            set { KeynoteTextFileWriter.KeynoteFileName = value; }
        }

        public bool NeedUpdateKeynoteFile
        {
            // This is true when any section has an entry, even one with no pending states left.
            // UpdateKeynoteFile() skips such empty sections.
            get { return modifiedKeynotesBySection.Count > 0 && !string.IsNullOrEmpty(KeynoteFileName); }
        }

        /// <summary>
        /// Gets the keynote origin for new keynotes.
        /// </summary>
        /// <value>The new keynote origin.</value>
        /// <remarks>
        /// In a Project, this property always returns KeynoteOrigin.Project.
        /// </remarks>
        public override KeynoteOrigin NewKeynoteOrigin
        {
            get { return KeynoteOrigin.Project; }
        }

        /// <summary>
        /// Gets the associated project.
        /// </summary>
        /// <value>The project.</value>
        public Project Project
        {
            get { return project; }
        }

        public bool UpdateKeynoteFileOnCheckIn { get; set; }

        #endregion

        protected KeynoteTextFileWriter KeynoteTextFileWriter { get; private set; }
        protected bool StoreKeynotesOnCheckIn { get; set; }

        /// <summary>
        /// A section ID of -2 stands for the project annotations, and IDs of zero or less skip the
        /// section-exists check. A failed checkout on record blocks edits and names the author who
        /// holds the lock. A section that was never checked out is not blocked here.
        /// </summary>
        public override bool CanModifyKeynotes(long sectionID, out string message)
        {
            string msg = string.Empty;

            SectionCollection sections = GetSections();
            if (sections == null)
            {
                msg = "Project sections aren't defined.";
            }            
            else if ((sectionID > 0) && (!sections.ContainsSection(sectionID)))
            {
                msg = string.Format(
                    "Section ID {0} wasn't found in project {1}. The section may have been removed.", 
                    sectionID, 
                    Project.GetName());
            }

            if (!String.IsNullOrEmpty(msg))
            {
                message = msg;
                return false;
            }

            // For any ID other than -2 the title comes from the sections indexer. A non-positive
            // ID other than -2 reaches that indexer without the existence check above.
            Boolean projectKeynotes = (sectionID == Keynote.AnnotationSectionID);            
            string sectionTitle = (projectKeynotes ? "Annotations" : sections[sectionID].GetTitle());

            SectionCheckoutResult checkout;
            if (keynoteCheckouts.TryGetValue(sectionID, out checkout) && !checkout.Success)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (projectKeynotes)
                {
                    sb.AppendFormat(
                        "Cannot modify annotations for project [{0}]. The annotations are already checked out to author [{1}].",
                        project.GetName(),
                        checkout.AlreadyCheckedOutToAuthor);
                }
                else
                {
                    sb.AppendFormat(
                        "Cannot modify keynotes for {0}. The section is already checked out to author [{1}].",
                        sectionTitle,
                        checkout.AlreadyCheckedOutToAuthor);
                }
                msg = sb.ToString();
            }

            message = msg;
            return string.IsNullOrEmpty(msg);
        }

        /// <summary>
        /// Iterates a snapshot because CheckInSection removes each key from keynoteCheckouts.
        /// </summary>
        public void CheckInAllSections()
        {
            // The checked out keynotes will change after a check in, so we need to operate on a copy.
            foreach (long sectionId in keynoteCheckouts.Keys.ToList())
            {
                CheckInSection(sectionId);
            }
        }

        /// <summary>
        /// Steps run in this order: a cancelable CheckingIn event, an optional keynote file write,
        /// an optional database store, the project check in, then the CheckedIn event. The file
        /// write has to come before StoreKeynotes, because storing clears the section's pending
        /// states and UpdateKeynoteFile then finds nothing to write.
        /// </summary>
        public void CheckInSection(long sectionId)
        {
            SectionCheckoutResult checkout;
            if (keynoteCheckouts.TryGetValue(sectionId, out checkout))
            {
                if (checkout.Success)
                {
                    CancelEventArgs<long> cancelEventArgs = new CancelEventArgs<long>(sectionId);
                    OnCheckingInSectionKeynotes(cancelEventArgs);
                    // A cancelled check in returns before the entry is removed, so the section
                    // stays checked out and can be checked in again later.
                    if (cancelEventArgs.Cancel)
                        return;

                    if (UpdateKeynoteFileOnCheckIn)
                        UpdateKeynoteFile(sectionId);

                    if (StoreKeynotesOnCheckIn)
                        StoreKeynotes(sectionId);

                    // This might look duplicative, but it's set up this way so that derivatives can intercept the call to CheckInSection
                    // and write out the necessary keynotes before the check in.
                    project.CheckInSection(sectionId, SectionCheckoutType.Keynotes);
                    OnCheckedInSectionKeynotes(new EventArgs<long>(sectionId));
                }

                // NOTE: Even unsuccessful checkouts are removed, otherwise we will attempt to check them in constantly.
                keynoteCheckouts.Remove(sectionId); 
            }
        }

        /// <summary>
        /// Author is the name recorded on the lock. The result is cached whether or not it
        /// succeeds, so later calls for the same section return at once, even after a failed
        /// attempt.
        /// </summary>
        public void CheckoutSection(long sectionId, string author)
        {
            if (keynoteCheckouts.ContainsKey(sectionId))
                return;

            SectionCheckoutResult result = project.TryCheckoutSection(sectionId, SectionCheckoutType.Keynotes, author);
            keynoteCheckouts[sectionId] = result;

            // An empty lookup is created for a successful checkout so that the section counts
            // toward NeedUpdateKeynoteFile.
            if (result.Success && !modifiedKeynotesBySection.ContainsKey(sectionId))
            {
                modifiedKeynotesBySection.Add(sectionId, new PendingUpdateStateLookup<Keynote>(new KeynoteIdComparer()));
            }
        }

        public override MasterFormat GetMasterFormat()
        {
            try
            {
                return (project != null) ? project.GetBaseDocument().GetFormat() : MasterFormat.Unknown;
            }
            catch (BaseDocumentNotFoundException)
            {
                return MasterFormat.Unknown;
            }
        }

        public override string GetName()
        {
            if (Project != null)
            {
                return Project.GetName();
            }
            return string.Empty;
        }

        public override long[] GetSectionsHavingSelectedKeynotes()
        {
            return ProjectKeynoteDalc.GetProjectSectionsHavingSelectedKeynotes(Project.GetId());
        }

        public override SectionCollection LoadSections()
        {
            // NOTE: The project does not have keynote sections!
            return project.GetSections();            
        }


        /// <summary>
        /// With deleteFromServer, the removal states queued by the base call are saved to the
        /// database right away.
        /// </summary>
        public override void RemoveKeynotes(long sectionID, bool deleteFromServer = true)
        {
            base.RemoveKeynotes(sectionID, deleteFromServer);
            if (deleteFromServer)
            {
                StoreKeynotes(sectionID);
            }
        }

        public override bool RemoveSection(long sectionID, bool deleteFromServer = true)
        {
            bool success = base.RemoveSection(sectionID, deleteFromServer);
            return success;
        }

        /// <summary>
        /// Resets the selected flag for all section keynotes.
        /// </summary>
        /// <remarks>
        /// The selected state for the keynotes in Project are generated off of the keynotes.
        /// Project master keynotes and annotations are always selected.
        /// Section keynotes are selected based on the tags and the 'A' keynote in the Section (generated keynotes only).
        /// </remarks>
        public void ResetSelected(long sectionId)
        {
            KeynoteSuffixDictionary keynotes = GetKeynotesBySection(sectionId);
            if (keynotes == null || keynotes.Count == 0)
                return;

            // Abort quickly if we can't modify the keynotes.
            if (!CanModifyKeynotes(sectionId))
                return;

            ProjectSection section = Project.GetSection(sectionId);
            TagCollection tags = section.GetTags();
            
            foreach (Keynote k in keynotes)
            {
                if (k == null)
                    throw new Exception("Tried resetting selected state on a non-Section keynote.");

                bool original = k.Selected;

                // Currently, the reset only happens for keynotes that aren't Project keynotes.
                if (k.Origin != KeynoteOrigin.Project)
                {
                    if (k.Origin == KeynoteOrigin.Section)
                    {
                        // NOTE: Section master keynotes are stored in the project keynotes, but defined as Origin 0 (Section).
                        //       One of the generated keynotes is supposed to always be selected, which is key "A" for section master notes.
                        if (k.Suffix == "A" && k.SuffixModifier == 0)
                            k.Selected = true; // Always selected.
                        else
                        {
                            bool selected = false;
                            Tag tagImpl = null;
                            if (tags.TryGetTag(k.TagId, out tagImpl))
                            {
                                ProjectTag projTag = tagImpl as ProjectTag;
                                if (projTag != null && projTag.AnySelected)
                                    selected = true;
                            }
                            k.Selected = selected;
                        }
                    }                  

                    // Only keynotes whose state actually flipped are queued as Modified and
                    // announced. This keeps keynotes whose state did not change out of
                    // StoreKeynotes and the keynote file.
                    if (original != k.Selected)
                    {
                        // Only update if there was an actual change in the state with this sweep.
                        UpdateKeynote(k);
                        OnKeynoteUpdated(new KeynoteModifiedEventArgs(k, k.Key, false, false, false, true, false, false));
                    }
                }
            }

            // Mark the section done (changing the style to DONE).
            section.StoreKeynoteStatus(SectionKeynoteStatus.GeneratedUpToDate);
        }

        public void StoreKeynotes()
        {
            // Iterates a snapshot because StoreKeynotes(sectionId) removes each stored section
            // from the map.
            foreach (long sectionId in modifiedKeynotesBySection.Keys.ToList())
            {
                StoreKeynotes(sectionId);
            }
        }

        public void UpdateKeynoteFile()
        {
            // Write out all of the sections that have modified keynotes.
            List<long> modifiedSectionIds = GetModifiedSectionIds();
            KeynoteTextFileWriter.WriteSectionKeynotes(modifiedSectionIds);
        }

        public void UpdateKeynoteFile(long sectionId)
        {
            PendingUpdateStateLookup<Keynote> lookup;
            // Returns when the section has no pending states, so the file is written only for
            // sections with unsaved edits.
            if (!modifiedKeynotesBySection.TryGetValue(sectionId, out lookup) || lookup.Count == 0)
                return;

            KeynoteTextFileWriter.WriteSectionKeynotes(sectionId);
        }

        internal void ResetSelectedForAll()
        {
            SectionCollection sections = GetSections();
            foreach (Section section in sections)
            {
                ResetSelected(section.Id);
            }
        }

        /// <summary>
        /// Handles unloading of the keynotes.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <remarks>
        /// This implementation checks the section in, thus unlocking it for other users, then calls the base implementation.
        /// </remarks>
        internal override void UnloadSectionKeynotes(long sectionId)
        {
            // Checking in first saves the edits and releases the lock while the section's keynotes
            // are still loaded in the base set.
            CheckInSection(sectionId);
            base.UnloadSectionKeynotes(sectionId);
        }

        #region Keynote File Management

        internal void WriteAllKeynotesToKeynoteFile()
        {
            KeynoteTextFileWriter.WriteAllKeynotes();
        }

        #endregion


        /// <summary>
        /// Deletes the keynote
        /// </summary>
        /// <param name="keynote"></param>
        protected override void DeleteKeynote(Keynote keynote)
        {
            // Delete, insert and update only queue a state here; nothing reaches the database
            // until StoreKeynotes runs.
            SetKeynoteModifiedState(keynote, PendingUpdateState.Removed);
        }

        /// <summary>
        /// Adds a keynote to the set.
        /// </summary>
        /// <param name="keynote">The keynote.</param>
        protected override void InsertKeynote(Keynote keynote)
        {
            SetKeynoteModifiedState(keynote, PendingUpdateState.New);
        }

        /// <summary>
        /// Loads a set of keynotes by section.
        /// </summary>
        /// <param name="sectionId">The section ID.</param>
        protected override void LoadKeynotesForSection(long sectionId)
        {
            // Checks out under the current application author before loading. The keynotes still
            // load if the checkout fails, and CanModifyKeynotes then reports the lock holder.
            CheckoutSection(sectionId, EspecsApplicationSettings.AuthorName);

            // Before generating or loading Master keynotes, see if there are any stored Project keynotes for the requested section.
            if (ProjectKeynoteDalc.GetProjectKeynotes(this, sectionId))
            {
                // Started out with stored project keynotes.
                return;
            }

            // The project-stored keynotes are either somehow missing or out-of-date, so now
            // we'll (re)load them from the master documents.

            if (sectionId == Keynote.AnnotationSectionID)
            {
                LoadMasterAnnotations();
            }
            else
            {
                Section section = GetSection(sectionId);

                SectionKeynoteStatus status = section.GetKeynoteStatus();

                // Sections already marked as generated are left without keynotes from the master
                // documents.
                if (status == SectionKeynoteStatus.GeneratedUpToDate ||
                    status == SectionKeynoteStatus.GeneratedUpdateNeeded
                )
                {
                    // Don't need to do anything here, as the keynotes have been generated and are up-to-date.
                }
                else
                {
                    // Need to generate from master or rebuild from scratch.

                    if (section.GetOrigin() != SectionOrigin.ImportedFromFile)
                    {
                        if (LoadMasterKeynotes(sectionId))
                        {
                            ResetSelected(sectionId);
                        }
                        else
                        {
                            // The Master Format keynotes failed to load, or was unavailable.
                            bool generateKeynotesForSection = EspecsApplicationSettings.GenerateKeynotesForImportedSections || (section.GetOrigin() != SectionOrigin.ImportedFromFile);
                            
                            BuildKeynotes(sectionId, generateKeynotesForSection);
                        }
                    }
                    else
                    {
                        // For sections that were imported from text files, they're not 1-1 with the MasterFormat
                        // headings, and so don't need to sync up to it.
                        bool generateKeynotesForSection = EspecsApplicationSettings.GenerateKeynotesForImportedSections || (section.GetOrigin() != SectionOrigin.ImportedFromFile);

                        BuildKeynotes(sectionId, generateKeynotesForSection);
                    }

                    if (section != null)
                    {
                        // Marked up to date after any generation attempt, so later loads do not
                        // regenerate the section.
                        section.StoreKeynoteStatus(SectionKeynoteStatus.GeneratedUpToDate);
                    }                    
                }
            }
        }

        protected virtual void OnCheckedInSectionKeynotes(EventArgs<long> eventArgs)
        {
            if (CheckedInSectionKeynotes != null)
            {
                CheckedInSectionKeynotes(this, eventArgs);
            }
        }

        protected virtual void OnCheckingInSectionKeynotes(CancelEventArgs<long> eventArgs)
        {
            if (CheckingInSectionKeynotes != null)
            {
                CheckingInSectionKeynotes(this, eventArgs);
            }
        }

        protected virtual void OnFullSyncCompleted(EventArgs e)
        {
            if (FullKeynoteFileSyncCompleted != null)
            {
                FullKeynoteFileSyncCompleted(this, e);
            }
        }

        protected virtual void OnKeynoteFileSyncError(KeynoteFileWriteErrorEventArgs e)
        {
            if (KeynoteFileSyncError != null)
            {
                KeynoteFileSyncError(this, e);
            }
        }

        protected override void OnSectionsReloaded()
        {
            SectionCollection sections = GetSections();
            foreach (Section section in sections)
            {
                // Re-derives selection only for sections flagged as needing an update, and only
                // when the refresh sync setting is on.
                if ((section.GetKeynoteStatus() == SectionKeynoteStatus.GeneratedUpdateNeeded) && EspecsApplicationSettings.SyncKeynotesOnRefresh)
                {
                    ResetSelected(section.Id);                    
                }
            }

            // Fire the event to notify that the section(s) have been refreshed.
            base.OnSectionsReloaded();
        }

        protected override void RefreshKeynotes()
        {
            if (Project == null)
                return;

            Project.Refresh();
        }

        /// <summary>
        /// Deletes are sent first, then updates, then inserts under the project ID. Afterward the
        /// section's states are cleared and its entry is removed, which also takes it out of
        /// NeedUpdateKeynoteFile.
        /// </summary>
        protected void StoreKeynotes(long sectionId)
        {
            PendingUpdateStateLookup<Keynote> keynotes;
            if (!modifiedKeynotesBySection.TryGetValue(sectionId, out keynotes) || keynotes.Count == 0)
                return;

            foreach (Keynote k in keynotes.GetItemsHavingState(PendingUpdateState.Removed))
            {
                ProjectKeynoteDalc.DeleteProjectKeynote(k);
            }
            foreach (Keynote k in keynotes.GetItemsHavingState(PendingUpdateState.Modified))
            {
                ProjectKeynoteDalc.UpdateProjectKeynote(k);
            }

            int projId = Project.GetId();
            foreach (Keynote k in keynotes.GetItemsHavingState(PendingUpdateState.New))
            {
                ProjectKeynoteDalc.InsertProjectKeynote(projId, k);
            }

            keynotes.ClearStates();
            modifiedKeynotesBySection.Remove(sectionId);
        }

        /// <summary>
        /// Updates the keynote.
        /// </summary>
        /// <param name="keynote">The keynote.</param>
        protected override void UpdateKeynote(Keynote keynote)
        {
            SetKeynoteModifiedState(keynote, PendingUpdateState.Modified);
        }

        /// <summary>
        /// Copies only the selected master keynotes of the section into this set, then saves them
        /// at once. It returns false when there is no base document or the section has no keynotes
        /// in it.
        /// </summary>
        bool AddMasterKeynotes(BaseDocument baseDoc, long sectionId)
        {
            if (baseDoc == null) return false;

            KeynoteSuffixDictionary keynotes = baseDoc.GetKeynotes().GetKeynotesBySection(sectionId);
            if (keynotes == null) return false;

            foreach (Keynote refKey in keynotes)
            {
                if (refKey == null) continue;

                // NOTE: This function is routinely called when loading keynotes for a section.
                //       In the past it would add all the master keynotes, and filter the selected keynotes in code.
                //       However, this means creating a LOT of selected objects that won't be used, so now the variant
                //       checks that the keynote is selected before adding it to the section.
                if (refKey.Selected)
                {
                    AddNewKeynote(refKey.SectionId, refKey.Suffix, refKey.SuffixModifier, refKey.Value, refKey.Selected, refKey.TagId, refKey.Origin);
                }
            }

            StoreKeynotes(sectionId);

            return true;
        }

        List<long> GetModifiedSectionIds()
        {
            return modifiedKeynotesBySection
                .Where(pair => pair.Value.Count > 0)
                .Select(pair => pair.Key)
                .ToList();
        }

        void LoadMasterAnnotations()
        {
            if (Project == null) return;
            try
            {
                BaseDocument doc = Project.GetBaseDocument();
                // For annotations the master keynotes come from the project's own base document. A
                // missing base document is ignored.
                AddMasterKeynotes(doc, Keynote.AnnotationSectionID);
            }
            catch (BaseDocumentNotFoundException)
            {
                // No warnings needed here, since annotations are optional.
            }
        }

        /// <summary>
        /// Throws when the section is not in the project. It returns false when the section's base
        /// document cannot be found, so the caller falls back to BuildKeynotes.
        /// </summary>
        bool LoadMasterKeynotes(long sectionId)
        {
            ProjectSection section = Project.GetSection(sectionId);
            if (section == null)
            {
                throw new Exception("Tried loading keynotes for a section that doesn't exist in the project.");
            }

            BaseDocument baseDoc = null;
            try
            {
                baseDoc = BaseDocuments.GetBaseDocument(section.GetBaseDocumentID());
            }
            catch (BaseDocumentNotFoundException)
            {
                return false;
            }
            return AddMasterKeynotes(baseDoc, sectionId);
        }

        /// <summary>
        /// A later state overwrites the earlier one (New stays New or is dropped); the lookup matches
        /// keynotes by ID through KeynoteIdComparer. A lookup is created for a section on its first
        /// edit, even if the section was never checked out.
        /// </summary>
        void SetKeynoteModifiedState(Keynote keynote, PendingUpdateState state)
        {
            long sectionId = keynote.SectionId;
            PendingUpdateStateLookup<Keynote> keynotes;
            if (!modifiedKeynotesBySection.TryGetValue(sectionId, out keynotes))
            {
                keynotes = new PendingUpdateStateLookup<Keynote>(new KeynoteIdComparer());
                modifiedKeynotesBySection.Add(sectionId, keynotes);
            }

            keynotes.SetState(keynote, state);
        }

        internal List<string> GetCheckoutAuthors()
        {
            if(project == null)
                return new List<string>();
            return project.GetCheckoutAuthors(SectionCheckoutType.Keynotes);
        }

        public event EventHandler<EventArgs<long>> CheckedInSectionKeynotes;
        public event EventHandler<CancelEventArgs<long>> CheckingInSectionKeynotes;
        public event EventHandler<EventArgs> FullKeynoteFileSyncCompleted;
        public event EventHandler<KeynoteFileWriteErrorEventArgs> KeynoteFileSyncError;
    }

}
