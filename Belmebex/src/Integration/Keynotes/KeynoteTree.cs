/*
 * Presents a keynote set as a checkable tree. A single root holds division nodes and an optional
 * annotations node. Divisions hold sections, sections hold suffix nodes, and suffix nodes hold
 * keynote nodes. Section nodes start unloaded and LoadChildNodes fills them on demand, while the
 * handlers attached in SubscribeToKeynoteSetEvents keep the tree in step as keynotes are added,
 * modified, removed, imported or unloaded and as sections are reloaded. keynoteNodeDictionary
 * indexes keynote nodes by ID: entries are added in AddKeynoteNode, dropped in OnNodeRemoved and
 * cleared in RebuildTree. Checked nodes can be written out as XML or as tab-separated text, and
 * any level whose node is unchecked is skipped together with everything below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Belmebex.Base;
using Belmebex.Base.Collections;
using Belmebex.Especs;
using Belmebex.Utilities;
using System.IO;
using Belmebex.ErrorHandling;
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.Keynotes
{
	public class KeynoteTree : SectionTree
	{
		#region Const Fields

        /// <summary>
        /// Used by the tab-separated export as the annotations header text and in place of a
        /// section number on annotation keynote lines.
        /// </summary>
        public const string AnnotationsTitle = "ANNOTATIONS";

		/// <summary>
		/// The name of the annotation root tree node.
		/// </summary>
		public const string AnnotationTreeNodeName = "Z_ANNOTATIONS";

		/// <summary>
		/// The name of the keynote root tree node.
		/// </summary>
		public const string KeynoteRootNodeName = "KEYNOTES";

		#endregion

        #region Fields

		/// <summary>
		/// Maps keynote IDs to their tree nodes.
		/// </summary>
		private Dictionary<Guid, DataTreeNode> keynoteNodeDictionary;

		/// <summary>
		/// Stores the set of keynotes.
		/// </summary>
        private KeynoteSet keynotes;

        /// <summary>
        /// False when the set is a ConsoleKeynoteSet; keynote nodes then keep their own Checked
        /// value instead of copying Keynote.Selected in SetDataNodeProperties. Recomputed whenever
        /// the set is replaced.
        /// </summary>
        private bool updateKeynoteCheckedState;

        #endregion

        #region Constructors

        /// <summary>
        /// The base receives the set's sections, or null when no set is given.
        /// </summary>
        public KeynoteTree(KeynoteSet keynoteSet)
            : base(keynoteSet == null ? null : keynoteSet.GetSections())
        {
			keynotes = keynoteSet;
            updateKeynoteCheckedState = !(keynoteSet is ConsoleKeynoteSet);
			keynoteNodeDictionary = new Dictionary<Guid, DataTreeNode>();
			// Both fields above must be assigned first, because RebuildTree reads the set and
			// clears the dictionary; events are attached only after the tree exists.
			RebuildTree();
            SubscribeToKeynoteSetEvents();
        }

        #endregion

		#region Properties

		/// <summary>
		/// Also reports loading while the keynote set is importing, so an import looks like an
		/// ongoing child load; KeynoteSet_KeynoteAdded relies on this to ignore additions during
		/// either.
		/// </summary>
		public override bool AreChildrenLoading
		{
			get
			{
				if (base.AreChildrenLoading == true)
				{
					return true;
				}

				if (Keynotes == null)
				{
					return false;
				}

				return Keynotes.IsImporting;
			}
		}

		public KeynoteSet Keynotes
		{
			get { return keynotes; }
		}

		#endregion

		public override void CancelChildLoadAsync()
		{
			// Exactly one of the two is cancelled: a running import takes precedence over the base
			// load.
			if (Keynotes.IsImporting == true)
			{
				Keynotes.CancelImportKeynotes();
			}
			else
			{
				base.CancelChildLoadAsync();
			}
		}

		/// <summary>
		/// Gets the node associated with annotations, if any.
		/// </summary>
		/// <returns>Gets the node associated with annotations, if any.</returns>
		public DataTreeNode GetAnnotationsNode()
		{
			// Only the root's direct children are scanned, which is where AddAnnotationsNode puts
			// the node; this needs a root, that is, a keynote set.
			foreach (DataTreeNode node in GetRootNode().Children)
			{
				if (node.Data is AnnotationRootNodeData)
				{
					return node;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the node associated with the keynote division, if any.
		/// </summary>
		/// <param name="divisionID">The ID of the keynote division.</param>
		/// <returns>Gets the node associated with the division, if any.</returns>
		public DataTreeNode GetDivisionNode(int divisionID)
		{
			// Division nodes are direct children of the root, so a linear scan by division ID is
			// enough; children with other data are skipped.
			foreach (DataTreeNode node in GetRootNode().Children)
			{
				BaseDocumentDivision division = node.Data as BaseDocumentDivision;

				if (division != null)
				{
					if (division.Id == divisionID)
					{
						return node;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the node associated with the keynote, if any.
		/// </summary>
		/// <param name="keynote">The keynote.</param>
		/// <returns>Gets the node associated with the keynote, if any.</returns>
		public DataTreeNode GetKeynoteNode(Keynote keynote)
		{
			DataTreeNode node = null;

			// Uses the ID index instead of walking the tree; a keynote whose section has not been
			// loaded has no entry and yields null.
			if (keynoteNodeDictionary.TryGetValue(keynote.Id, out node) == true)
			{
				return node;
			}
			
			return null;
		}

		/// <summary>
		/// Gets the node associated with the keynote having the 
		/// specified key, if any.
		/// </summary>
		/// <param name="keynoteKey">The keynote key.</param>
		/// <returns>Gets the node associated with the keynote having the 
		/// specified key, if any.</returns>
		public DataTreeNode GetKeynoteNode(string keynoteKey)
		{
			if (keynotes == null)
			{
				return null;
			}

			Keynote keynote = null;

			// The key is resolved through the set first, so both an unknown key and a known
			// keynote without a node give null.
			if (keynotes.TryGetKeynoteByKey(keynoteKey, out keynote) == true)
			{
				return GetKeynoteNode(keynote);
			}
			
			return null;
		}

		/// <summary>
		/// Gets the root node of the tree.
		/// </summary>
		/// <returns>Gets the root node of the tree.</returns>
		public DataTreeNode GetRootNode()
		{
			// RebuildTree adds at most one root, via AddRootNode; with no keynote set Roots is
			// empty.
			if (Roots.Count > 0)
			{
				return Roots[0];
			}

			return null;
		}
		
		/// <summary>
		/// Gets the node associated with the section, if any.
		/// </summary>
		/// <param name="sectionID">The ID of the section.</param>
		/// <returns>Gets the node associated with the section, if any.</returns>
		public DataTreeNode GetSectionNode(long sectionID)
		{
			// A tree without a keynote set has no root, and so no section nodes.
			if (GetRootNode() == null)
			{
				return null;
			}

			// Sections are matched by Section.Id; the search starts from the root's children,
			// under which the division nodes hold the sections.
			return GetRootNode().Children.Find(delegate(DataTreeNode node)
			{
				Section s = node.Data as Section;

				if (s != null)
				{
					return s.Id == sectionID;
				}

				return false;
			}, true, false);
		}

		/// <summary>
		/// Gets the node associated with the suffix, if any.
		/// </summary>
		/// <param name="sectionID">The ID of the section.</param>
		/// <param name="suffix">The suffix.</param>
		/// <returns>Gets the node associated with the suffix, if any.</returns>
		public DataTreeNode GetSuffixNode(long sectionID, string suffix)
		{
			DataTreeNode sectionNode = null;

			// Annotation keynotes hang under the annotations node rather than a section node, so
			// that ID is routed there.
			if (sectionID == Keynote.AnnotationSectionID)
			{
				sectionNode = GetAnnotationsNode();
			}
			else
			{
				sectionNode = GetSectionNode(sectionID);
			}

			if (sectionNode != null)
			{
				// Suffix nodes carry the suffix string as their data; only the direct children of
				// the section node are searched.
				DataTreeNode sufffixNode = sectionNode.Children.GetNodeHavingData<string>(suffix);

				if (sufffixNode != null)
				{
					return sufffixNode;
				}
			}

			return null;
		}

        /// <summary>
        /// Sets the keynote set used to build the tree.
        /// </summary>
        /// <param name="keynoteSet">The keynote set.</param>
        public void SetKeynotes(KeynoteSet keynoteSet)
		{
			// Handlers are detached before the old set is cleared, so nothing that Clear raises
			// reaches this tree; the old set is emptied, not just dropped.
			UnsubscribeFromKeynoteSetEvents();
			
			if(keynotes != null)
			{
				keynotes.Clear();
			}

            keynotes = keynoteSet;
			updateKeynoteCheckedState = !(keynoteSet is ConsoleKeynoteSet);
			// The rebuild follows the swap, and subscription follows the rebuild, so events from
			// the new set arrive only once the tree reflects it.
			RebuildTree();
            SubscribeToKeynoteSetEvents();
        }

		internal void RemoveDeletedSections()
		{
			// IDs are collected first and removed afterwards, because removing nodes while
			// enumerating Children would change the collection being iterated.
			List<long> sectionIDsToRemove = new List<long>();
			SectionCollection sections = keynotes.GetSections();
			
			// Only section nodes directly under division nodes are compared with the set's current
			// sections.
			foreach(DataTreeNode node in GetRootNode().Children)
			{
				if(node.Data is BaseDocumentDivision)
				{
					foreach(DataTreeNode childNode in node.Children)
					{
						if(childNode.Data is Section)
						{
							Section section = (Section)childNode.Data;
							
							if(sections.ContainsSection(section.Id) == false)
							{
								sectionIDsToRemove.Add(section.Id);
							}
						}
					}
				}
			}
			
			foreach(long sectionID in sectionIDsToRemove)
			{
                RemoveSectionNode(sectionID);
			}
		}

		protected void Keynotes_AfterImportKeynotes(object sender, ImportKeynotesCompletedEventArgs e)
		{
			// Reports which nodes finished loading. For each section that has selected keynotes in
			// the source set, its node is collected, or the annotations node for the annotation
			// ID. Sections without a node are skipped, and the import's error is passed through.
			List<DataTreeNode> loadedNodes = new List<DataTreeNode>();
			KeynoteSet sourceKeynotes = e.SourceKeynotes;

			if (sourceKeynotes != null)
			{
				foreach (long sectionID in sourceKeynotes.GetSectionsHavingSelectedKeynotes())
				{
					DataTreeNode node = null;

					if (sectionID == Keynote.AnnotationSectionID)
					{
						node = GetAnnotationsNode();
					}
					else
					{
						node = GetSectionNode(sectionID);
					}

					if (node != null)
					{
						loadedNodes.Add(node);
					}
				}
			}

			OnAfterLoadChildren(new LoadChildrenCompletedEventArgs(loadedNodes, e.Error));
		}

		protected void Keynotes_BeforeImportKeynotes(object sender, ImportKeynotesEventArgs e)
		{
			// Announces the nodes about to be loaded, taken from the sections that have selected
			// keynotes in the source set.
			List<DataTreeNode> loadingNodes = new List<DataTreeNode>();

			// Section -2 finds the annotations node here too, as its data is a Section with that ID,
			// so that node is included in the loading list.
			foreach (long sectionID in e.SourceKeynotes.GetSectionsHavingSelectedKeynotes())
			{
				DataTreeNode node = GetSectionNode(sectionID);

				if (node != null)
				{
					loadingNodes.Add(node);
				}
			}

			OnBeforeLoadChildren(new LoadChildrenEventArgs(loadingNodes, false));
		}

		protected void Keynotes_ImportKeynotesProgressChanged(object sender, ImportKeynotesProgressEventArgs e)
		{
			DataTreeNode node = null;

			if (e.SectionID == Keynote.AnnotationSectionID)
			{
				node = GetAnnotationsNode();
			}
			else
			{
				node = GetSectionNode(e.SectionID);
			}

			if (node == null)
			{
				return;
			}

			// Each progress report clears that node's keynotes and marks it unloaded, so a later
			// LoadChildNodes refills it from the set instead of keeping stale nodes; a section
			// with no node is ignored.
			node.Children.Clear();
			node.AreChildrenLoaded = false;
			OnLoadChildrenProgressChanged(new LoadChildrenProgressEventArgs(node, e.ProgressPercentage));
		}

		protected override void LoadChildNodes(DataTreeNode node)
		{
			if (node.Data is Section)
			{
				// Events are detached while the section's keynotes are fetched and added, so a
				// KeynoteAdded raised meanwhile does not reach KeynoteSet_KeynoteAdded; a second
				// AddKeynoteNode for the same ID would throw in keynoteNodeDictionary.Add.
				UnsubscribeFromKeynoteSetEvents();
				Section section = (Section)node.Data;
				KeynoteSuffixDictionary sectionKeynotes = Keynotes.GetKeynotesBySection(section.Id);

				if (sectionKeynotes == null)
				{
					// A section with no keynotes in the set leaves the node empty, and the
					// handlers are reattached on this path too.
					SubscribeToKeynoteSetEvents();
					return;
				}

				foreach (Keynote keynote in sectionKeynotes.Keynotes)
				{
					// Each call also marks the section loaded and creates any missing suffix node.
					AddKeynoteNode(keynote);
				}

				SubscribeToKeynoteSetEvents();
			}
			else
			{
				base.LoadChildNodes(node);
			}
		}

		protected override void OnNodeRemoved(DataTreeNodeModifiedEventArgs e)
		{
			DataTreeNode node = e.DataTreeNode;

			// Keeps the ID index in step with the tree; only a removed node whose own data is a
			// Keynote is dropped here, before the base raises the event.
			if (node != null && node.Data is Keynote)
			{
				Keynote keynote = (Keynote)node.Data;
				keynoteNodeDictionary.Remove(keynote.Id);
			}

			base.OnNodeRemoved(e);
		}

		protected override void SetDataNodeProperties(DataTreeNode node)
		{
			if (node.Data is KeynoteTreeRootNodeData)
			{
				// Root, division, annotations, section and suffix nodes all become unchecked when
				// every child is unchecked.
				node.UncheckWhenAllChildrenUnchecked = true;
				node.Name = KeynoteRootNodeName;
			}
			else if (node.Data is BaseDocumentDivision)
			{
				node.UncheckWhenAllChildrenUnchecked = true;
				// Division and suffix nodes disappear once their last child is removed; section
				// nodes do not.
				node.RemoveWhenLastChildRemoved = true;
			}
			else if (node.Data is AnnotationRootNodeData)
			{
				node.AreChildrenLoaded = false;
				node.UncheckWhenAllChildrenUnchecked = true;
				node.SortValue = 10;
				node.Name = AnnotationTreeNodeName;
			}
			else if (node.Data is Section)
			{
				node.Text = ((Section)node.Data).GetDisplayTitle();
				// Section nodes start unloaded, so LoadChildNodes fills them on demand.
				node.AreChildrenLoaded = false;
				node.UncheckWhenAllChildrenUnchecked = true;
			}
			else if (node.Data is string)
			{
				node.UncheckWhenAllChildrenUnchecked = true;
				node.RemoveWhenLastChildRemoved = true;
			}
			else if (node.Data is Keynote)
			{
				node.CanDrag = true;
				Keynote keynote = (Keynote)node.Data;

				if (updateKeynoteCheckedState == true)
				{
					// Only when updateKeynoteCheckedState is true does the node mirror the
					// keynote's Selected flag.
					node.Checked = keynote.Selected;
				}

				// Name and Text are both the keynote's ToString in upper case, so calling this
				// again refreshes the label, as KeynoteSet_KeynoteModified does.
				node.Name = keynote.ToString().ToUpper();
				node.Text = node.Name;
			}
			else
			{
				base.SetDataNodeProperties(node);
			}
		}

		protected void SubscribeToKeynoteSetEvents()
		{
			if (Keynotes == null)
			{
				return;
			}

			// Detaching first keeps each handler attached at most once, even if this runs again
			// without an unsubscribe in between.
			UnsubscribeFromKeynoteSetEvents();
			Keynotes.KeynoteAdded += KeynoteSet_KeynoteAdded;
			Keynotes.KeynoteRemoved += KeynoteSet_KeynoteRemoved;
			Keynotes.KeynoteModified += KeynoteSet_KeynoteModified;
			Keynotes.SectionsReloaded += KeynoteSet_SectionsReloaded;
			Keynotes.BeforeImportKeynotes += Keynotes_BeforeImportKeynotes;
			Keynotes.ImportKeynotesProgressChanged += Keynotes_ImportKeynotesProgressChanged;
			Keynotes.AfterImportKeynotes += Keynotes_AfterImportKeynotes;
			Keynotes.BeforeUnloadSectionKeynotes += Keynotes_BeforeUnloadSectionKeynotes;
			Keynotes.AfterUnloadSectionKeynotes += Keynotes_AfterUnloadSectionKeynotes;
		}

		protected void UnsubscribeFromKeynoteSetEvents()
		{
			// Must run while Keynotes still refers to the set the handlers were attached to;
			// SetKeynotes calls it before replacing the field.
			if (Keynotes == null)
			{
				return;
			}

			Keynotes.KeynoteAdded -= KeynoteSet_KeynoteAdded;
			Keynotes.KeynoteRemoved -= KeynoteSet_KeynoteRemoved;
			Keynotes.KeynoteModified -= KeynoteSet_KeynoteModified;
			Keynotes.SectionsReloaded -= KeynoteSet_SectionsReloaded;
			Keynotes.BeforeImportKeynotes -= Keynotes_BeforeImportKeynotes;
			Keynotes.ImportKeynotesProgressChanged -= Keynotes_ImportKeynotesProgressChanged;
			Keynotes.AfterImportKeynotes -= Keynotes_AfterImportKeynotes;
			Keynotes.BeforeUnloadSectionKeynotes -= Keynotes_BeforeUnloadSectionKeynotes;
			Keynotes.AfterUnloadSectionKeynotes -= Keynotes_AfterUnloadSectionKeynotes;
		}

		private void AddAnnotationsNode()
		{
			// Needs the root node to exist, so RebuildTree calls this after AddRootNode.
			DataTreeNode node = this.CreateNode(new AnnotationRootNodeData());
			GetRootNode().Children.Add(node);
		}

		/// <summary>
		/// Adds the division to the tree.
		/// </summary>
		/// <param name="division">The division.</param>
		private DataTreeNode AddDivisionNode(BaseDocumentDivision division)
		{
			DataTreeNode node = this.CreateNode(division);
			GetRootNode().Children.Add(node);
			return node;
		}
        
		private DataTreeNode AddKeynoteNode(Keynote keynote)
		{
			// Places a section keynote under its division, section and suffix nodes, or an
			// annotation keynote under the annotations node and a suffix node, creating any
			// missing section and suffix nodes. It returns null without adding anything when the
			// section's division cannot be found or, for an annotation keynote, when there is no
			// annotations node.
			DataTreeNode sectionNode = null;
			
			if(keynote.KeynoteType == KeynoteType.SectionKeynote)
			{
				sectionNode = GetSectionNode(keynote.SectionId);
				
				if(sectionNode == null)
				{
					sectionNode = this.AddSectionNode(keynote.SectionId);
				}
				
				if(sectionNode == null)
				{
					return null;
				}
				
				// Marks the section as loaded, since it now holds keynote nodes that were added
				// directly.
				sectionNode.AreChildrenLoaded = true;
			}
			else if(keynote.KeynoteType == KeynoteType.AnnotationKeynote)
			{
				if(GetAnnotationsNode() == null)
				{
					return null;
				}
				
				GetAnnotationsNode().AreChildrenLoaded = true;
			}
			
			// A keynote of any type other than the two above reaches this point without any check
			// on its section.
			DataTreeNode suffixNode = GetSuffixNode(keynote.SectionId, keynote.Suffix);
			
			if(suffixNode == null)
			{
				suffixNode = this.AddSuffixNode(keynote.SectionId, keynote.Suffix);
			}
			
			DataTreeNode node = this.CreateNode(keynote);
			// Dictionary.Add throws if this keynote ID already has a node, so a keynote must not
			// be added twice.
			keynoteNodeDictionary.Add(keynote.Id, node);
			suffixNode.Children.Add(node);
			return node;
		}
		
		private void AddNewSections()
		{
			// Only sections not yet in the tree get a node, so this can follow
			// RemoveDeletedSections without duplicating survivors.
			foreach(Section section in keynotes.GetSections())
			{
				if(GetSectionNode(section.Id) == null)
				{
					AddSectionNode(section);
				}
			}
		}
		
		private void AddRootNode()
		{
			DataTreeNode node = this.CreateNode(new KeynoteTreeRootNodeData(keynotes));
			Roots.Add(node);
		}

		/// <summary>
		/// Adds the section to the tree.
		/// </summary>
		/// <param name="sectionID">The ID of the section.</param>
		private DataTreeNode AddSectionNode(long sectionID)
		{
			Section section = null;

			// Throws when the ID is not among the set's sections; it is reached only when a
			// keynote or suffix names a section that has no node.
			if (keynotes.GetSections().TryGetSection(sectionID, out section) == true)
			{
				return AddSectionNode(section);
			}
			else
			{
				throw new Exception("Tried adding a keynote node to a non-existent section.");
			}
		}

		/// <summary>
		/// Adds the section to the tree.
		/// </summary>
		/// <param name="section">The section.</param>
		private DataTreeNode AddSectionNode(Section section)
		{
            BaseDocumentDivision division = null;

            try
            {
                // A section whose division cannot be resolved gets no node; callers treat the null
                // result as "skip".
                division = section.GetDivision();
            }
            catch (DivisionNotFoundException)
            {
                return null;
            }
			
			// Division nodes are created lazily, the first time one of their sections is added.
			DataTreeNode divisionNode = GetDivisionNode(division);
	
			if(divisionNode == null)
			{
				divisionNode = this.AddDivisionNode(division);
			}

			DataTreeNode node = this.CreateNode(section);
			divisionNode.Children.Add(node);
			return node;
		}

		/// <summary>
		/// Adds the suffix to the tree.
		/// </summary>
		/// <param name="sectionID">The ID of the section.</param>
		/// <param name="suffix">The suffix.</param>
		private DataTreeNode AddSuffixNode(long sectionID, string suffix)
		{
			DataTreeNode sectionNode = null;

			// For the annotation ID the annotations node must already exist; AddKeynoteNode checks
			// that before calling here.
			if(sectionID == Keynote.AnnotationSectionID)
			{
				sectionNode = GetAnnotationsNode();
			}
			else
			{
				sectionNode = GetSectionNode(sectionID);
			
				if(sectionNode == null)
				{
					sectionNode = this.AddSectionNode(sectionID);
				}
			}

			DataTreeNode node = this.CreateNode(suffix);
			sectionNode.Children.Add(node);
			return node;
		}
		
		private void ExportKeynotes(KeynoteExportOptions options)
		{
			KeynoteExporter exporter = new KeynoteExporter(this, options);
			exporter.Export();
		}

        private DataTreeNode GetDivisionNode(Division division)
        {
            // Matches by Division.Equals, whereas the public overload matches by division ID.
            return GetRootNode().Children.FirstOrDefault(x => x.Data is Division && ((Division)x.Data).Equals(division));
        }

		private void Keynotes_AfterUnloadSectionKeynotes(object sender, EventArgs<long> e)
		{
			// Pairs with the OnBeforeUpdate call in Keynotes_BeforeUnloadSectionKeynotes.
			OnAfterUpdate();
		}
		
		private void Keynotes_BeforeUnloadSectionKeynotes(object sender, EventArgs<long> e)
		{
			long sectionID = e.Data;
			DataTreeNode node = GetSectionNode(sectionID);
			
			if(node == null)
			{
				return;
			}
			
			// Removing its keynotes may change the section node's Checked value, so the value is
			// saved here and restored afterwards.
			bool checkedState = node.Checked;
			OnBeforeUpdate();
			// Runs before the set unloads the section, while RemoveSectionKeynoteNodes can still
			// list its keynotes.
			RemoveSectionKeynoteNodes(sectionID);
			node.Checked = checkedState;
		}

		private void KeynoteSet_KeynoteAdded(object sender, KeynoteModifiedEventArgs e)
		{
			// Additions during a child load or an import are not mirrored here; LoadChildNodes
			// fills those nodes, or the import progress handler clears them and marks them
			// unloaded.
			if (AreChildrenLoading == true)
			{
				return;
			}
			
			Keynote keynote = e.Keynote;
			AddKeynoteNode(keynote);
		}

		private void KeynoteSet_KeynoteModified(object sender, KeynoteModifiedEventArgs e)
		{
			Keynote keynote = e.Keynote;
			DataTreeNode node = GetKeynoteNode(keynote);
			
			if (node == null)
			{
				return;
			}
			
			bool removeAndReaddNode = false;
			
			// A changed suffix means the keynote belongs under a different suffix node, so the
			// node is removed and re-added; a changed suffix modifier does the same only when the
			// node's collection is non-empty. Otherwise only the label and checked state are
			// refreshed in place.
			if(e.SuffixModified == true || (e.SuffixModifierModified == true && node.Collection.Count > 0))
			{
				removeAndReaddNode = true;
			}
				
			if(removeAndReaddNode == true)
			{
				RemoveKeynoteNode(keynote);
				AddKeynoteNode(keynote);
			}
			else
			{
				SetDataNodeProperties(node);
				RaiseNodeModified(new DataTreeNodeModifiedEventArgs(node));
			}
		}

		private void KeynoteSet_KeynoteRemoved(object sender, KeynoteModifiedEventArgs e)
		{
			RemoveKeynoteNode(e.Keynote);
		}
		
		private void KeynoteSet_SectionsReloaded(object sender, EventArgs e)
		{
			// Order matters: stale section nodes go first, surviving project sections get new
			// titles, and new sections come last; the Before and After calls bracket the whole
			// batch.
			OnBeforeUpdate();
			RemoveDeletedSections();
			UpdateSectionNumbers();
			AddNewSections();
			OnAfterUpdate();
		}
		
		/// <summary>
		/// Rebuilds the entire tree.
		/// </summary>
		private void RebuildTree()
		{
			// Both the index and the roots are cleared first, so a null set leaves an empty tree
			// with no stale index entries.
			keynoteNodeDictionary.Clear();
			Roots.Clear();
			
			if(this.Keynotes == null)
			{
				return;
			}
			
			this.AddRootNode();

			// Every section gets a node, and its division gets one, up front; keynotes come later
			// through LoadChildNodes. Sections whose division cannot be resolved are skipped.
			foreach (Section section in keynotes.GetSections())
			{
				this.AddSectionNode(section);
			}

			// Project and master sets always show the annotations node, a file set shows it only
			// once its annotation keynotes are loaded, and any other set type gets none.
			if (Keynotes is ProjectKeynoteSet || Keynotes is MasterKeynoteSet)
			{
				AddAnnotationsNode();
			}
			else if (Keynotes is FileKeynoteSet && Keynotes.AreKeynotesLoaded(Keynote.AnnotationSectionID))
			{
				AddAnnotationsNode();
			}
		}
		
		private void RemoveKeynoteNode(Keynote keynote)
		{
			DataTreeNode node = this.GetKeynoteNode(keynote);
			
			if(node == null)
			{
				return;
			}
			
			node.Remove();
		}
		
		private void RemoveSectionKeynoteNodes(long sectionID)
		{
			// Only loaded sections are handled; the walk follows the set's keynotes grouped by
			// suffix, not the tree, and each removal goes through the ID index.
			if(this.Keynotes.AreKeynotesLoaded(sectionID))
			{
				foreach(KeynoteCollection suffixKeynotes in this.Keynotes.GetKeynotesBySection(sectionID).Values)
				{
					foreach(Keynote keynote in suffixKeynotes)
					{
						RemoveKeynoteNode(keynote);
					}
				}
			}
		}
		
		private void RemoveSectionNode(long sectionID)
		{
			DataTreeNode node = this.GetSectionNode(sectionID);
			
			if(node == null)
			{
				return;
			}
			
			// Keynote nodes are removed before the section node itself.
			RemoveSectionKeynoteNodes(sectionID);
			node.Remove();
		}

		private void UpdateSectionNumbers()
		{
			// Only project sets are refreshed; every ProjectSection node anywhere in the tree gets
			// its Text recomputed from GetDisplayTitle.
			if(Keynotes is ProjectKeynoteSet == false)
			{
				return;
			}
			
			foreach(DataTreeNode node in Roots.GetBreadthFirstEnumerator().Where(x => x.Data != null && x.Data is ProjectSection))
			{
				ProjectSection section = (ProjectSection)node.Data;
				node.Text = section.GetDisplayTitle();
			}
		}

		private void WriteAnnotationKeynotes(DataTreeNode root, XmlTextWriter writer)
		{
			// An unchecked annotations node writes nothing. Suffix nodes add no element of their
			// own, so keynotes sit directly inside Annotations.
			if(root.Checked == false)
			{
				return;
			}

			writer.WriteStartElement("Annotations");

			foreach (DataTreeNode node in root.Children)
			{
				WriteSuffixKeynotes(null, node, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteAnnotationKeynotes(DataTreeNode root, StreamWriter writer)
		{
			if (root.Checked == false)
			{
				return;
			}

			// Header line "ANNOTATIONS<TAB>ANNOTATIONS"; the keynote lines that follow get a null
			// section, so each ends with ANNOTATIONS.
			string line = string.Format("{0}\t{1}", AnnotationsTitle, AnnotationsTitle);
	        writer.WriteLine(line);

            foreach (DataTreeNode node in root.Children)
			{
				WriteSuffixKeynotes(null, node, writer);
			}
	    }

		private void WriteDivisionKeynotes(DataTreeNode divisionNode, XmlTextWriter writer)
		{
			// A Division element with ID and Title attributes wraps its checked sections;
			// unchecked nodes and nodes without division data write nothing.
			if (divisionNode.Checked == false)
			{
				return;
			}

			BaseDocumentDivision division = divisionNode.Data as BaseDocumentDivision;

			if (division == null)
			{
				return;
			}

			writer.WriteStartElement("Division");
			writer.WriteAttributeString("ID", division.Id.ToString());
			writer.WriteAttributeString("Title", division.Title);

			foreach (DataTreeNode node in divisionNode.Children)
			{
				WriteSectionKeynotes(node, division, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteDivisionKeynotes(DataTreeNode divisionNode, StreamWriter writer)
		{
            if (divisionNode.Checked == false)
            {
				return;
            }

			BaseDocumentDivision division = divisionNode.Data as BaseDocumentDivision;

			if (division == null)
			{
				return;
			}

	        // Division line is "number<TAB>title", followed by its sections.
	        string line = string.Format("{0}\t{1}", division.GetNumber(), division.Title);
	        writer.WriteLine(line);

            foreach (DataTreeNode node in divisionNode.Children)
			{
				WriteSectionKeynotes(node, division, writer);
			}
	    }

		private void WriteSectionKeynotes(DataTreeNode sectionNode, BaseDocumentDivision division, XmlTextWriter writer)
		{
			if (sectionNode.Checked == false)
			{
				return;
			}

			Section section = sectionNode.Data as Section;

			if (section == null)
			{
				return;
			}
			
			// The Section element carries the display number and title; keynotes from all its
			// suffix nodes are written directly inside it.
			writer.WriteStartElement("Section");
			writer.WriteAttributeString("Number", section.GetDisplayNumber());
			writer.WriteAttributeString("Title", section.GetTitle());

			foreach (DataTreeNode node in sectionNode.Children)
			{
				WriteSuffixKeynotes(section, node, writer);
			}

			writer.WriteEndElement();
		}
		
		private void WriteSectionKeynotes(DataTreeNode sectionNode, BaseDocumentDivision division, StreamWriter writer)
		{
			if (sectionNode.Checked == false)
			{
				return;
			}

			Section section = sectionNode.Data as Section;
	
			if(section == null)
			{
				return;
			}

	        // Section line is "display number<TAB>title<TAB>division number".
	        string line = string.Format("{0}\t{1}\t{2}", section.GetDisplayNumber(), section.GetTitle(), division.GetNumber());
	        writer.WriteLine(line);

            foreach (DataTreeNode node in sectionNode.Children)
			{	
				WriteSuffixKeynotes(section, node, writer);
			}
	    }
		
		private void WriteSuffixKeynotes(Section section, DataTreeNode suffixNode, XmlTextWriter writer)
		{
			if (suffixNode.Checked == false)
			{
				return;
			}

			foreach (DataTreeNode keynoteNode in suffixNode.Children)
			{
				Keynote keynote = keynoteNode.Data as Keynote;

				// Each checked keynote under a checked suffix becomes an empty Keynote element
				// with Key, an upper-cased Value and TagID.
				if (keynote != null && keynoteNode.Checked == true)
				{
					writer.WriteStartElement("Keynote");
					writer.WriteAttributeString("Key", keynote.Key);
					writer.WriteAttributeString("Value", keynote.Value.ToUpper());
					writer.WriteAttributeString("TagID", keynote.TagId.ToString());
					writer.WriteEndElement();
				}
			}
		}

	    private void WriteSuffixKeynotes(Section section, DataTreeNode suffixNode, StreamWriter writer)
	    {
            if (suffixNode.Checked == false)
            {
				return;
            }

			foreach (DataTreeNode keynoteNode in suffixNode.Children)
	        {
	            Keynote keynote = keynoteNode.Data as Keynote;

                if (keynote != null && keynoteNode.Checked == true)
                {
                    // Example: key A1 with value "steel" in a section displayed as 12 gives
                    // "A1<TAB>STEEL<TAB>12"; as an annotation it gives
                    // "A1<TAB>STEEL<TAB>ANNOTATIONS".
                    string line = string.Format("{0}\t{1}\t{2}", keynote.Key, keynote.Value.ToUpper(), section == null ? AnnotationsTitle : section.GetDisplayNumber());

                    writer.WriteLine(line);
                }
            }
        }
	}
}
