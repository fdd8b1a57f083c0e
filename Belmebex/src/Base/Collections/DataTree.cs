namespace Belmebex.Base.Collections
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// The data behind a tree view: a tree of <see cref="DataTreeNode"/>s whose children can be
	/// loaded on demand, synchronously or on a background thread.
	/// </summary>
	/// <remarks>
	/// <para>Loading: a node whose AreChildrenLoaded is false gets its children from LoadChildNodes,
	/// after which AreChildrenLoaded is set. LoadChildren does this on the calling thread and raises
	/// no load events. LoadChildrenAsync does it for a copy of the given nodes on a BackgroundWorker:
	/// AreChildrenLoading is true from just before BeforeLoadChildren until just before
	/// AfterLoadChildren, which carries the same nodes and the worker's exception, or an
	/// OperationCanceledException when CancelChildLoadAsync stopped the load. A request made while a
	/// load runs waits and starts after it completes; cancelling drops waiting requests too.
	/// LoadChildrenProgressChanged reports each node whose children were loaded, and each given node
	/// when it is done, with the share of the given nodes done so far.</para>
	/// <para>Checking: CanCheckNode allows a node to be checked or unchecked only when it is
	/// Enabled. Setting a node's Checked raises DataNodeModified when the value changes and the
	/// node is in the tree.</para>
	/// <para>Tree data: an item goes directly into the target collection when its parent ID is
	/// null, empty, equal to RootNodeParentId or to its own ID, or matches no item being added and
	/// no node below the target collection; otherwise it goes under its parent's node, which is
	/// placed first even if it comes later in the data. An item whose ID was already placed by the
	/// same call is skipped.</para>
	/// </remarks>
	public class DataTree
	{
		#region Delegates

		public delegate void LoadChildrenCompletedEventHandler(object sender, LoadChildrenCompletedEventArgs e);

		public delegate void LoadChildrenEventHandler(object sender, LoadChildrenEventArgs e);

		public delegate void LoadChildrenProgressEventHandler(object sender, LoadChildrenProgressEventArgs e);

		#endregion Delegates

		#region Fields

		/// <summary>
		/// The load that is running; null when none is.
		/// </summary>
		private LoadChildrenEventArgs currentLoad;
		private BackgroundWorker loadWorker;
		private Queue<LoadChildrenEventArgs> pendingLoads = new Queue<LoadChildrenEventArgs>();

		#endregion Fields

		#region Constructors

		public DataTree()
		{
			Roots = new DataTreeNodeCollection(this);
			RootNodeParentId = string.Empty;
		}

		#endregion Constructors

		#region Events

		public event LoadChildrenCompletedEventHandler AfterLoadChildren;

		public event LoadChildrenEventHandler BeforeLoadChildren;

		public event LoadChildrenProgressEventHandler LoadChildrenProgressChanged;

		/// <summary>
		/// Raised by a subclass around a batch of changes: BeforeUpdate first, AfterUpdate when done.
		/// </summary>
		public event EventHandler AfterUpdate;

		public event EventHandler BeforeUpdate;

		public event EventHandler<DataTreeNodeModifiedEventArgs> DataNodeAdded;

		public event EventHandler<DataTreeNodeModifiedEventArgs> DataNodeModified;

		public event EventHandler<DataTreeNodeModifiedEventArgs> DataNodeRemoved;

		/// <summary>
		/// Raised after DataNodeRemoved when the removal has left the tree without roots.
		/// </summary>
		public event EventHandler NodesCleared;

		#endregion Events

		#region Properties

		/// <summary>
		/// True while an asynchronous load runs.
		/// </summary>
		public virtual bool AreChildrenLoading
		{
			get { return currentLoad != null; }
		}

		/// <summary>
		/// The parent ID that marks tree data as top-level; empty by default.
		/// </summary>
		public string RootNodeParentId { get; set; }

		public DataTreeNodeCollection Roots { get; private set; }

		/// <summary>
		/// When set, a collection of the tree sorts its nodes each time one is added.
		/// </summary>
		public bool Sorted { get; set; }

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Stops the running asynchronous load after the node being loaded and drops any waiting
		/// requests.
		/// </summary>
		public virtual void CancelChildLoadAsync()
		{
			pendingLoads.Clear();
			if (loadWorker != null)
			{
				loadWorker.CancelAsync();
			}
		}

		/// <summary>
		/// True when the node is enabled.
		/// </summary>
		public virtual bool CanCheckNode(DataTreeNode node, bool userAction, bool cascaded)
		{
			return node.Enabled;
		}

		/// <summary>
		/// Creates a node for the data, not yet in the tree, with SetDataNodeProperties applied.
		/// </summary>
		public DataTreeNode CreateNode(object data)
		{
			DataTreeNode node = new DataTreeNode(this, data);
			SetDataNodeProperties(node);
			return node;
		}

		/// <summary>
		/// The first loaded node, depth-first, whose data is tree data with the ID; null when none.
		/// </summary>
		public DataTreeNode GetNodeById(string id)
		{
			return FindNodeById(Roots, id);
		}

		/// <summary>
		/// Loads the children of every node of the tree on this thread.
		/// </summary>
		public void LoadAllNodes()
		{
			foreach (DataTreeNode root in Roots.Cast<DataTreeNode>().ToList())
			{
				LoadChildren(root, true);
			}
		}

		/// <summary>
		/// Loads the children of every node of the tree on a background thread, the roots being the
		/// nodes reported.
		/// </summary>
		public void LoadAllNodesAsync()
		{
			LoadChildrenAsync(Roots.Cast<DataTreeNode>().ToList(), true);
		}

		/// <summary>
		/// Loads the node's children if they are not loaded, and with recursive those of all its
		/// descendants, on this thread.
		/// </summary>
		public void LoadChildren(DataTreeNode node, bool recursive)
		{
			LoadChildren(node, recursive, null, false, 0, 100);
		}

		public void LoadChildrenAsync(DataTreeNode node, bool recursive)
		{
			LoadChildrenAsync(new List<DataTreeNode> { node }, recursive);
		}

		/// <summary>
		/// Loads the children of the nodes on a background thread.
		/// </summary>
		public void LoadChildrenAsync(ICollection<DataTreeNode> nodes, bool recursive)
		{
			// The nodes are copied: a caller may change its list while the worker reads it.
			LoadChildrenEventArgs load = new LoadChildrenEventArgs(new List<DataTreeNode>(nodes), recursive);

			if (currentLoad != null)
			{
				pendingLoads.Enqueue(load);
				return;
			}

			StartLoad(load);
		}

		#endregion Public Methods

		#region Internal Methods

		internal void RaiseNodeAdded(DataTreeNodeModifiedEventArgs e)
		{
			OnNodeAdded(e);
		}

		internal void RaiseNodeRemoved(DataTreeNodeModifiedEventArgs e)
		{
			OnNodeRemoved(e);

			if (Roots.Count == 0)
			{
				EventHandler handler = NodesCleared;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		#endregion Internal Methods

		#region Protected Methods

		protected void AddNodeFromTreeData(ITreeData data, DataTreeNodeCollection parentNodes)
		{
			AddNodesFromTreeData(parentNodes, new[] { data });
		}

		protected void AddNodesFromTreeData(IEnumerable<ITreeData> treeData)
		{
			AddNodesFromTreeData(Roots, treeData);
		}

		protected void AddNodesFromTreeData(DataTreeNodeCollection parentNodes, IEnumerable<ITreeData> treeData)
		{
			List<ITreeData> items = treeData.ToList();
			Dictionary<string, ITreeData> dataById = new Dictionary<string, ITreeData>();
			foreach (ITreeData item in items)
			{
				string id = item.GetID();
				if ((id != null) && !dataById.ContainsKey(id))
				{
					dataById.Add(id, item);
				}
			}

			Dictionary<string, DataTreeNode> nodesById = new Dictionary<string, DataTreeNode>();
			foreach (ITreeData item in items)
			{
				AddTreeDataNode(item, parentNodes, dataById, nodesById);
			}
		}

		/// <summary>
		/// Does the loading for LoadChildren: adds the node's children. Runs on the worker thread
		/// for an asynchronous load. Nodes built from tree data come with their children, so the
		/// base tree has none to add.
		/// </summary>
		protected virtual void LoadChildNodes(DataTreeNode node)
		{
		}

		protected void OnAfterUpdate()
		{
			EventHandler handler = AfterUpdate;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected void OnBeforeUpdate()
		{
			EventHandler handler = BeforeUpdate;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected virtual void OnAfterLoadChildren(LoadChildrenCompletedEventArgs e)
		{
			LoadChildrenCompletedEventHandler handler = AfterLoadChildren;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnBeforeLoadChildren(LoadChildrenEventArgs e)
		{
			LoadChildrenEventHandler handler = BeforeLoadChildren;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnLoadChildrenProgressChanged(LoadChildrenProgressEventArgs e)
		{
			LoadChildrenProgressEventHandler handler = LoadChildrenProgressChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised for every node added to a collection of the tree, children of a loaded node
		/// included.
		/// </summary>
		protected virtual void OnNodeAdded(DataTreeNodeModifiedEventArgs e)
		{
			EventHandler<DataTreeNodeModifiedEventArgs> handler = DataNodeAdded;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised for every node removed from a collection of the tree; the node is already
		/// detached.
		/// </summary>
		protected virtual void OnNodeRemoved(DataTreeNodeModifiedEventArgs e)
		{
			EventHandler<DataTreeNodeModifiedEventArgs> handler = DataNodeRemoved;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected internal void RaiseNodeModified(DataTreeNodeModifiedEventArgs e)
		{
			EventHandler<DataTreeNodeModifiedEventArgs> handler = DataNodeModified;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Sets up a node made by CreateNode: data that is ISelectable makes the node checked when
		/// selected.
		/// </summary>
		protected virtual void SetDataNodeProperties(DataTreeNode node)
		{
			ISelectable selectable = node.Data as ISelectable;
			if (selectable != null)
			{
				node.Checked = selectable.Selected;
			}
		}

		#endregion Protected Methods

		#region Private Methods

		private static DataTreeNode FindNodeById(DataTreeNodeCollection nodes, string id)
		{
			return nodes.GetDepthFirstEnumerator().FirstOrDefault(node =>
			{
				ITreeData data = node.Data as ITreeData;
				return (data != null) && (data.GetID() == id);
			});
		}

		private DataTreeNode AddTreeDataNode(ITreeData data, DataTreeNodeCollection parentNodes,
			Dictionary<string, ITreeData> dataById, Dictionary<string, DataTreeNode> nodesById)
		{
			string id = data.GetID();
			DataTreeNode node;
			if ((id != null) && nodesById.TryGetValue(id, out node))
			{
				return node;
			}

			// The ID is claimed (with no node yet) before the parent is placed, so a cycle of
			// parent IDs ends at the target collection instead of recursing forever.
			if (id != null)
			{
				nodesById.Add(id, null);
			}

			DataTreeNodeCollection collection = parentNodes;
			string parentId = data.GetParentID();
			if (!string.IsNullOrEmpty(parentId) && (parentId != RootNodeParentId) && (parentId != id))
			{
				ITreeData parentData;
				DataTreeNode parentNode = dataById.TryGetValue(parentId, out parentData)
					? AddTreeDataNode(parentData, parentNodes, dataById, nodesById)
					: FindNodeById(parentNodes, parentId);

				if (parentNode != null)
				{
					collection = parentNode.Children;
				}
			}

			node = CreateNode(data);
			collection.Add(node);

			if (id != null)
			{
				nodesById[id] = node;
			}
			return node;
		}

		/// <summary>
		/// Loads the node's children and, with recursive, its descendants'. With a worker it stops
		/// (returning false) once cancellation is pending, and reports, with the percentage end,
		/// the node when its children were loaded here or when it is one of the load's nodes.
		/// </summary>
		private bool LoadChildren(DataTreeNode node, bool recursive, BackgroundWorker worker, bool isLoadNode, double start, double end)
		{
			if ((worker != null) && worker.CancellationPending)
			{
				return false;
			}

			bool loadedHere = !node.AreChildrenLoaded;
			if (loadedHere)
			{
				LoadChildNodes(node);
				node.AreChildrenLoaded = true;
			}

			if (recursive)
			{
				List<DataTreeNode> children = node.Children.Cast<DataTreeNode>().ToList();
				double step = (end - start) / Math.Max(1, children.Count);

				for (int i = 0; i < children.Count; i++)
				{
					if (!LoadChildren(children[i], true, worker, false, start + (i * step), start + ((i + 1) * step)))
					{
						return false;
					}
				}
			}

			if ((worker != null) && (loadedHere || isLoadNode))
			{
				worker.ReportProgress((int)end, node);
			}
			return true;
		}

		private void LoadWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = (BackgroundWorker)sender;
			LoadChildrenEventArgs load = (LoadChildrenEventArgs)e.Argument;
			List<DataTreeNode> parents = (List<DataTreeNode>)load.Parents;
			double step = 100.0 / Math.Max(1, parents.Count);

			for (int i = 0; i < parents.Count; i++)
			{
				if (!LoadChildren(parents[i], load.Recursive, worker, true, i * step, (i + 1) * step))
				{
					e.Cancel = true;
					return;
				}
			}
		}

		private void LoadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			OnLoadChildrenProgressChanged(new LoadChildrenProgressEventArgs((DataTreeNode)e.UserState, e.ProgressPercentage));
		}

		private void LoadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			LoadChildrenEventArgs load = currentLoad;
			Exception error = e.Error;
			if ((error == null) && e.Cancelled)
			{
				error = new OperationCanceledException("Loading the children was cancelled.");
			}

			((BackgroundWorker)sender).Dispose();
			loadWorker = null;
			currentLoad = null;

			OnAfterLoadChildren(new LoadChildrenCompletedEventArgs(load.Parents, error));

			if ((currentLoad == null) && (pendingLoads.Count > 0))
			{
				StartLoad(pendingLoads.Dequeue());
			}
		}

		private void StartLoad(LoadChildrenEventArgs load)
		{
			currentLoad = load;
			OnBeforeLoadChildren(load);

			loadWorker = new BackgroundWorker();
			loadWorker.WorkerReportsProgress = true;
			loadWorker.WorkerSupportsCancellation = true;
			loadWorker.DoWork += LoadWorker_DoWork;
			loadWorker.ProgressChanged += LoadWorker_ProgressChanged;
			loadWorker.RunWorkerCompleted += LoadWorker_RunWorkerCompleted;
			loadWorker.RunWorkerAsync(load);
		}

		#endregion Private Methods
	}
}
