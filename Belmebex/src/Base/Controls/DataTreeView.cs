/*
 * Keeps a Windows Forms tree in step with a DataTree model. Each shown DataTreeNode gets one
 * DataTreeViewNode, and a dictionary lets model events find the view node that matches a data
 * node. A node whose children are not loaded gets a placeholder child, which gives it an expand
 * button. Expanding or cascade-checking asks the DataTree to load children in the background and
 * stores the wanted expand type and cascade roots in fields. DataTree_AfterLoadChildren then
 * rebuilds the affected subtrees, applies the stored expand and check, and resumes updates. Model
 * events are marshalled to the UI thread with Invoke, and an optional filter decides which data
 * nodes are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belmebex.Base.Collections;

namespace Belmebex.Base.Controls
{
  public class DataTreeView : ExtendedTreeView
  {
    /// <summary>
    /// Adding the control to the container lets the container dispose it. Init runs after
    /// InitializeComponent because it passes imageList1, which InitializeComponent creates, to
    /// LoadImages.
    /// </summary>
    public DataTreeView(System.ComponentModel.IContainer container)
    {
      container.Add(this);

      InitializeComponent();

      Init();
    }

    public DataTreeView()
    {
      InitializeComponent();

      Init();
    }


    #region Events



    /// <summary>
    /// Relays DataTree.AfterLoadChildren, raised on the UI thread after the view has rebuilt and
    /// expanded the loaded subtrees.
    /// </summary>
    [System.ComponentModel.Category("Behavior"),
    System.ComponentModel.Description("Occurs after loading nodes' children asynchronously.")]
    public event DataTree.LoadChildrenCompletedEventHandler AfterLoadChildren;



    /// <summary>
    /// Relays DataTree.BeforeLoadChildren, but only when the load has at least one parent node.
    /// </summary>
    [System.ComponentModel.Category("Behavior"),
    System.ComponentModel.Description("Occurs before loading nodes' children asynchronously.")]
    public event DataTree.LoadChildrenEventHandler BeforeLoadChildren;



    [System.ComponentModel.Category("Behavior"),
    System.ComponentModel.Description("Occurs when receiving a progress update from the background thread that loads child nodes.")]
    public event DataTree.LoadChildrenProgressEventHandler LoadChildrenProgressChanged;



    #endregion



    #region Properties



    /// <summary>
    /// When true, RefreshViewNodes expands the first top-level node by one level after building the
    /// view.
    /// </summary>
    public bool AutoExpandRootNodes { get; set; }



    /// <summary>
    /// Read-only; a tree is attached only through SetData, which also moves the event
    /// subscriptions.
    /// </summary>
    public DataTree DataTree
    {
      get
      {
        return dataTree;
      }
    }



    /// <summary>
    /// Read by RefreshViewNode; null shows every node. Assigning it does not rebuild the view, so
    /// call RefreshViewNodes afterwards to apply it.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public INodeFilter Filter
    {
      get
      {
        return filter;
      }
      set
      {
        filter = value;
      }
    }



    #endregion



    #region Methods



    public void CancelChildLoadAsync()
    {
      DataTree.CancelChildLoadAsync();
    }



    /// <summary>
    /// The model's veto is asked only when the view and data check states already agree. When they
    /// differ, the change brings the view back in line with the model, so it is let through to the
    /// base check.
    /// </summary>
    public override bool CanCheckNode(ExtendedTreeNode node, bool userAction, bool cascade)
    {
      var viewNode = (DataTreeViewNode)node;
      var dataNode = viewNode.DataTreeNode;

      if ((dataNode.Checked == viewNode.Checked) && !dataNode.DataTree.CanCheckNode(dataNode, userAction, cascade))
      {
        return false;
      }

      return base.CanCheckNode(node, userAction, cascade);
    }



    /// <summary>
    /// Checks or unchecks only nodes whose children are already loaded; nothing is loaded first,
    /// unlike CheckAllNodesAsync.
    /// </summary>
    public void CheckAllNodes(bool check)
    {
      if (DataTree == null)
      {
        return;
      }

      var roots = new List<DataTreeNode>();
      roots.AddRange(DataTree.Roots);
      CascadeCheck(roots, check);
    }



    /// <summary>
    /// Queues the roots; the check itself is applied by CascadeCheck in DataTree_AfterLoadChildren
    /// once the deep load ends.
    /// </summary>
    public void CheckAllNodesAsync(bool check)
    {
      pendingCascadeRoots.AddRange(DataTree.Roots);
      pendingCascadeCheck = check;
      DataTree.LoadChildrenAsync(pendingCascadeRoots, true);
    }



    /// <summary>
    /// A null root means every top-level view node. Nodes already present are expanded at once,
    /// then a load is started whose completion re-applies the same expand to the rebuilt children.
    /// The load goes deep only for ExpandType.All.
    /// </summary>
    public virtual void Expand(DataTreeViewNode root, ExpandType expand)
    {
      SuspendUpdate();

      var nodes = new List<DataTreeViewNode>();

      if (root == null)
      {
        foreach (var obj in Nodes)
        {
          var node = obj as DataTreeViewNode;

          if (node != null)
          {
            nodes.Add(node);
          }
        }
      }
      else
      {
        nodes.Add(root);
      }

      ExpandNodes(nodes, expand);

      // Read by DataTree_AfterLoadChildren, which resets it to None after use.
      pendingExpand = expand;
      var dataNodes = new List<DataTreeNode>();

      foreach (var node in nodes)
      {
        dataNodes.Add(node.DataTreeNode);
      }

      DataTree.LoadChildrenAsync(dataNodes, expand == ExpandType.All);

      ResumeUpdate();
    }



    public override void ExpandAll()
    {
      Expand(null, ExpandType.All);
    }



    /// <summary>
    /// Returns null when no match is found or the matching data node has no view node, for example
    /// because it is filtered out or not built yet. On success the node is selected and scrolled
    /// into view.
    /// </summary>
    public DataTreeViewNode Find(Predicate<DataTreeNode> condition)
    {
      if (DataTree == null)
      {
        return null;
      }

      var dataNode = DataTree.Roots.Find(condition);
      var viewNode = GetViewNode(dataNode);

      if (viewNode != null)
      {
        SelectedNode = viewNode;
        SelectedNode.EnsureVisible();
      }

      return viewNode;
    }



    public DataTreeViewNode FindRegexTextMatch(string pattern)
    {
      var finder = new DataTreeNodeRegexSearch(pattern);

      return Find(finder.Passes);
    }



    /// <summary>
    /// Returns null for a null argument and for data nodes not currently shown. Placeholder nodes
    /// are never in the dictionary, so this never returns them.
    /// </summary>
    public DataTreeViewNode GetViewNode(DataTreeNode dataNode)
    {
      if (dataNode == null)
      {
        return null;
      }

      DataTreeViewNode viewNode = null;

      if (treeNodeDictionary.TryGetValue(dataNode, out viewNode))
      {
        return viewNode;
      }

      return null;
    }



    public void RefreshSelectedNode()
    {
      if (SelectedNode == null)
      {
        return;
      }

      var viewNode = (DataTreeViewNode)SelectedNode;
      RefreshViewNode(viewNode.DataTreeNode, true);
    }



    /// <summary>
    /// Central sync step. Placeholder data is ignored. A node that passes the filter is created
    /// through AddViewNode if missing; otherwise its properties are recopied, and once its children
    /// are loaded its placeholder is dropped. A node the filter rejects is removed together with
    /// its descendants.
    /// </summary>
    public void RefreshViewNode(DataTreeNode dataNode, bool recursive)
    {
      if (dataNode.Data is PlaceholderData)
      {
        return;
      }

      if ((Filter == null) || Filter.CheckNode(dataNode))
      {
        var viewNode = GetViewNode(dataNode);

        if (viewNode == null)
        {
          AddViewNode(dataNode);
        }
        else
        {
          UpdateNode(viewNode);

          if (dataNode.AreChildrenLoaded)
          {
            RemovePlaceholderChildNode(viewNode);
          }
        }

        if (recursive)
        {
          foreach (var childDataNode in dataNode.Children.Cast<DataTreeNode>().ToList())
          {
            RefreshViewNode(childDataNode, true);
          }
        }
      }
      else
      {
        RemoveViewNode(dataNode);
      }
    }



    public void RefreshViewNodes()
    {
      if (dataTree == null)
      {
        return;
      }

      RefreshViewNodes(dataTree.Roots);

      if (AutoExpandRootNodes)
      {
        ExpandFirstRoot();
      }
    }



    /// <summary>
    /// Suspending around the loop keeps the control from redrawing for every node refreshed.
    /// </summary>
    public void RefreshViewNodes(DataTreeNodeCollection dataTreeNodes)
    {
      SuspendUpdate();

      foreach (DataTreeNode dataRoot in dataTreeNodes)
      {
        RefreshViewNode(dataRoot, true);
      }

      ResumeUpdate();
    }



    /// <summary>
    /// The old tree must be unsubscribed before the field is replaced, because the unsubscribe
    /// methods act on the dataTree field. Subscribing happens only after the initial build.
    /// </summary>
    public virtual void SetData(DataTree tree)
    {
      SuspendUpdate();
      treeNodeDictionary.Clear();
      Nodes.Clear();
      UnsubscribeFromDataTreeEvents();

      dataTree = tree;

      RefreshViewNodes();
      SubscribeToDataTreeEvents();
      ResumeUpdate();
    }



    #endregion



    /// <summary>
    /// The placeholder wraps a new DataTreeNode that is never added to the dictionary. It is
    /// recognised only by its PlaceholderData and its position at index 0.
    /// </summary>
    protected void AddPlaceholderChildNode(DataTreeViewNode viewNode)
    {
      var placeholderNode = new DataTreeNode(dataTree, new PlaceholderData());
      viewNode.Nodes.Add(new DataTreeViewNode(placeholderNode));
    }



    /// <summary>
    /// Creates and inserts a view node for a shown data node. A missing parent is built first by a
    /// non-recursive refresh, which climbs upward the same way until a shown ancestor or the top
    /// level is reached.
    /// </summary>
    protected virtual DataTreeViewNode AddViewNode(DataTreeNode dataNode)
    {
      var parentDataNode = dataNode.Parent;
      var parentViewNode = GetViewNode(parentDataNode);

      if ((parentDataNode != null) && (parentViewNode == null))
      {
        RefreshViewNode(parentDataNode, false);
        parentViewNode = GetViewNode(parentDataNode);
      }

      // Example: data siblings A, B and C, with B filtered out. For C, B has no view node, so the
      // walk reaches A at index 0 and C is inserted at 1. With no shown earlier sibling, the node
      // goes to index 0.
      var previousSiblingViewNode = GetPreviousSiblingViewNode(dataNode);
      var insertionPosition = (previousSiblingViewNode == null) ? 0 : (previousSiblingViewNode.Index + 1);

      var newNode = new DataTreeViewNode(dataNode);
      // Kept in step with the dictionary; RemoveSingleViewNode sets it back to false.
      dataNode.IsVisible = true;

      treeNodeDictionary.Add(dataNode, newNode);

      if (parentViewNode == null)
      {
        Nodes.Insert(insertionPosition, newNode);
      }
      else
      {
        // The placeholder must go first. It is detected only at index 0, and inserting at 0 would
        // push it to index 1, where it would no longer be found.
        RemovePlaceholderChildNode(parentViewNode);
        parentViewNode.Nodes.Insert(insertionPosition, newNode);
      }

      if (!newNode.AreChildrenLoaded)
      {
        AddPlaceholderChildNode(newNode);
      }

      // The node is now in the dictionary, so this call takes the UpdateNode branch and copies
      // text, check state, enabled state and image.
      RefreshViewNode(dataNode, false);

      // A node that arrives already checked is run through OnAfterCheck as a mouse action, so
      // subscribers see it; with IsCascadeRequested set, this also starts a cascade load. It is
      // skipped while cascade roots are pending, because CascadeCheck will set those checks
      // itself.
      if (newNode.Checked && (pendingCascadeRoots.Count == 0))
      {
        OnAfterCheck(new TreeViewEventArgs(newNode, TreeViewAction.ByMouse));
      }

      return newNode;
    }



    protected void ExpandFirstRoot()
    {
      if (Nodes.Count > 0)
      {
        Expand((DataTreeViewNode)Nodes[0], ExpandType.Single);
      }
    }



    /// <summary>
    /// Override hook; the returned key is used for both ImageKey and SelectedImageKey.
    /// </summary>
    protected virtual string GetViewNodeImageKey(DataTreeNode dataNode)
    {
      return string.Empty;
    }



    protected virtual string GetViewNodeText(DataTreeNode dataNode)
    {
      return dataNode.Text;
    }



    /// <summary>
    /// Called once from Init with the control's own image list, so overrides can add images for
    /// GetViewNodeImageKey.
    /// </summary>
    protected virtual void LoadImages(ImageList imageList)
    {
    }



    /// <summary>
    /// Looks only at the first child, where every code path here keeps the placeholder.
    /// </summary>
    protected bool NodeHasPlaceholderChild(DataTreeViewNode node)
    {
      if (node.Nodes.Count == 0)
      {
        return false;
      }

      var childNode = node.Nodes[0] as DataTreeViewNode;
      return childNode.DataTreeNode.Data is PlaceholderData;
    }



    /// <summary>
    /// A keyboard or mouse check with cascade requested queues the node and starts a deep load; the
    /// children are checked in DataTree_AfterLoadChildren. Any other change, such as Unknown-action
    /// events raised by setting TreeNode.Checked in code, is copied into the model and the node is
    /// refreshed.
    /// </summary>
    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
      var node = (DataTreeViewNode)e.Node;

      if (((e.Action == TreeViewAction.ByKeyboard) || (e.Action == TreeViewAction.ByMouse)) && IsCascadeRequested)
      {
        pendingCascadeRoots.Add(node.DataTreeNode);
        pendingCascadeCheck = node.Checked;
        DataTree.LoadChildrenAsync(node.DataTreeNode, true);
      }
      else
      {
        var dataNode = node.DataTreeNode;

        if (dataNode.Checked != node.Checked)
        {
          dataNode.Checked = node.Checked;
          RefreshViewNode(node.DataTreeNode, false);
        }
      }

      base.OnAfterCheck(e);
    }



    protected virtual void OnAfterLoadChildren(LoadChildrenCompletedEventArgs e)
    {
      // Copying the delegate to a local keeps a handler removed between the null test and the call
      // from causing a null call.
      var handler = AfterLoadChildren;

      if (handler != null)
      {
        handler(this, e);
      }
    }



    protected virtual void OnBeforeLoadChildren(LoadChildrenEventArgs e)
    {
      var handler = BeforeLoadChildren;

      if (handler != null)
      {
        handler(this, e);
      }
    }



    /// <summary>
    /// While updates are suspended, for example during a pending child load, keys are swallowed so
    /// no new expand starts. With no selected view node, Multiply and Add pass null to Expand,
    /// which expands every top-level node.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (e.Handled)
      {
        return;
      }

      if (IsSuspended)
      {
        e.Handled = true;
        return;
      }

      var viewNode = SelectedNode as DataTreeViewNode;

      switch (e.KeyCode)
      {
        case Keys.Right:
          {
            if ((viewNode != null) && !viewNode.IsExpanded)
            {
              Expand(viewNode, ExpandType.Single);
              e.Handled = true;
            }
          }
          break;
        case Keys.Multiply:
          {
            Expand(viewNode, ExpandType.All);
            e.Handled = true;
          }
          break;
        case Keys.Add:
          {
            Expand(viewNode, ExpandType.Single);
            e.Handled = true;
          }
          break;
      }
    }



    protected virtual void OnLoadChildrenProgressChanged(LoadChildrenProgressEventArgs e)
    {
      var handler = LoadChildrenProgressChanged;

      if (handler != null)
      {
        handler(this, e);
      }
    }



    /// <summary>
    /// Clicking the plus sign of a collapsed node selects it and starts a shallow load whose
    /// completion expands it by one level. The base handler still performs the native expand.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      var hitTest = HitTest(e.X, e.Y);
      var clickedNode = GetNodeAt(e.X, e.Y) as DataTreeViewNode;

      if ((hitTest.Location == TreeViewHitTestLocations.PlusMinus) && !clickedNode.IsExpanded)
      {
        SelectedNode = clickedNode;
        pendingExpand = ExpandType.Single;
        DataTree.LoadChildrenAsync(clickedNode.DataTreeNode, false);
      }

      base.OnMouseDown(e);
    }



    /// <summary>
    /// With checkboxes hidden, a left click on the node image toggles the check. The BeforeCheck
    /// and AfterCheck steps are raised by hand, so cancellation is honoured as for a real checkbox.
    /// </summary>
    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
      if (!CheckBoxes && UserCanCheckNodes && (e.Button == MouseButtons.Left) && (HitTest(e.X, e.Y).Location == TreeViewHitTestLocations.Image))
      {
        SuspendUpdate();

        var args = new TreeViewCancelEventArgs(e.Node, false, TreeViewAction.ByMouse);
        OnBeforeCheck(args);

        if (!args.Cancel)
        {
          var viewNode = (DataTreeViewNode)e.Node;
          viewNode.Checked = !viewNode.Checked;
          OnAfterCheck(new TreeViewEventArgs(viewNode, TreeViewAction.ByMouse));
        }

        ResumeUpdate();
      }

      base.OnNodeMouseClick(e);
    }



    protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
    {
      var viewNode = e.Node as DataTreeViewNode;

      if (viewNode == null)
      {
        base.OnNodeMouseDoubleClick(e);
        return;
      }

      // Runs only when the node is expanded at the time of the double click; its children are
      // reloaded and re-expanded one level.
      if (viewNode.IsExpanded)
      {
        pendingExpand = ExpandType.Single;
        DataTree.LoadChildrenAsync(viewNode.DataTreeNode, false);
      }

      base.OnNodeMouseDoubleClick(e);
    }



    protected virtual void SetViewNodeProperties(DataTreeViewNode viewNode)
    {
      var dataNode = viewNode.DataTreeNode;
      viewNode.Text = GetViewNodeText(dataNode);
      viewNode.UncheckWhenAllChildrenUnchecked = dataNode.UncheckWhenAllChildrenUnchecked;

      // Setting TreeNode.Checked raises BeforeCheck and AfterCheck with an Unknown action, so it
      // is set only on a real change. OnAfterCheck then finds view and data equal and does nothing
      // more.
      if (viewNode.Checked != dataNode.Checked)
      {
        viewNode.Checked = dataNode.Checked;
      }

      viewNode.Enabled = dataNode.Enabled;

      var imageKey = GetViewNodeImageKey(dataNode);
      viewNode.ImageKey = imageKey;
      viewNode.SelectedImageKey = imageKey;
    }



    protected virtual void SubscribeToDataTreeEvents()
    {
      if (dataTree == null)
      {
        return;
      }

      // Unsubscribing first means repeated calls leave each handler attached once.
      UnsubscribeFromDataTreeEvents();
      dataTree.BeforeUpdate += DataTree_BeforeUpdate;
      dataTree.AfterUpdate += DataTree_AfterUpdate;

      dataTree.BeforeLoadChildren += DataTree_BeforeLoadChildren;
      dataTree.AfterLoadChildren += DataTree_AfterLoadChildren;
      dataTree.LoadChildrenProgressChanged += DataTree_LoadChildrenProgressChanged;

      SubscribeToDataTreeNodeEvents();
    }



    /// <summary>
    /// Node events are kept separate because CascadeCheck and child loading detach only these while
    /// the model changes in bulk, then reattach them.
    /// </summary>
    protected virtual void SubscribeToDataTreeNodeEvents()
    {
      if (dataTree == null)
      {
        return;
      }

      UnsubscribeFromDataTreeNodeEvents();
      dataTree.DataNodeAdded += DataTree_DataNodeAdded;
      dataTree.DataNodeRemoved += DataTree_DataNodeRemoved;
      dataTree.DataNodeModified += DataTree_DataNodeModified;
      dataTree.NodesCleared += DataTree_NodesCleared;
    }



    protected virtual void UnsubscribeFromDataTreeEvents()
    {
      if (dataTree == null)
      {
        return;
      }

      dataTree.BeforeUpdate -= DataTree_BeforeUpdate;
      dataTree.AfterUpdate -= DataTree_AfterUpdate;

      dataTree.BeforeLoadChildren -= DataTree_BeforeLoadChildren;
      dataTree.AfterLoadChildren -= DataTree_AfterLoadChildren;
      dataTree.LoadChildrenProgressChanged -= DataTree_LoadChildrenProgressChanged;

      UnsubscribeFromDataTreeNodeEvents();
    }



    protected virtual void UnsubscribeFromDataTreeNodeEvents()
    {
      if (dataTree == null)
      {
        return;
      }

      dataTree.DataNodeAdded -= DataTree_DataNodeAdded;
      dataTree.DataNodeRemoved -= DataTree_DataNodeRemoved;
      dataTree.DataNodeModified -= DataTree_DataNodeModified;
      dataTree.NodesCleared -= DataTree_NodesCleared;
    }



    /// <summary>
    /// An empty list does nothing, so no resubscribe happens either. While detached, model events
    /// raised as checks are set do not reach the handlers; RecurseCascadeCheck refreshes the view
    /// directly.
    /// </summary>
    private void CascadeCheck(ICollection<DataTreeNode> nodes, bool check)
    {
      if (nodes.Count > 0)
      {
        SuspendUpdate();
        UnsubscribeFromDataTreeNodeEvents();
        RecurseCascadeCheck(nodes, check);
        ResumeUpdate();

        SubscribeToDataTreeNodeEvents();
      }
    }



    /// <summary>
    /// Invoke runs the handler on the UI thread and blocks the caller until it returns. The pending
    /// expand and cascade are applied only when the load succeeded, but they are cleared in every
    /// case.
    /// </summary>
    private void DataTree_AfterLoadChildren(object sender, LoadChildrenCompletedEventArgs loadChildrenCompletedArgs)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_AfterLoadChildren(sender, loadChildrenCompletedArgs);
        this.Invoke(callback);
      }
      else
      {
        if (loadChildrenCompletedArgs.Error == null)
        {
          // Old view children of reloaded parents are dropped with their dictionary entries, so
          // the refresh rebuilds them from the model in model order.
          RemoveChildViewNodes(loadChildrenCompletedArgs.Parents);
          RefreshAndExpandChildren(loadChildrenCompletedArgs.Parents, pendingExpand);
          CascadeCheck(pendingCascadeRoots, pendingCascadeCheck);
        }

        pendingExpand = ExpandType.None;
        pendingCascadeRoots.Clear();

        if (SelectedNode != null)
        {
          SelectedNode.EnsureVisible();
        }

        // Pairs with DataTree_BeforeLoadChildren, which suspends and detaches node events only
        // when Parents is non-empty.
        if ((loadChildrenCompletedArgs.Error != null) || (loadChildrenCompletedArgs.Parents.Count > 0))
        {
          SubscribeToDataTreeNodeEvents();
          ResumeUpdate();
        }

        OnAfterLoadChildren(loadChildrenCompletedArgs);
      }
    }



    /// <summary>
    /// Closes the suspension opened by DataTree_BeforeUpdate around a model batch update.
    /// </summary>
    private void DataTree_AfterUpdate(object sender, EventArgs e)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_AfterUpdate(sender, e);
        this.Invoke(callback);
      }
      else
      {
        ResumeUpdate();
      }
    }



    private void DataTree_BeforeLoadChildren(object sender, LoadChildrenEventArgs a)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_BeforeLoadChildren(sender, a);
        this.Invoke(callback);
      }
      else
      {
        // With no parents nothing is suspended, which matches the condition for resuming in
        // DataTree_AfterLoadChildren.
        if (a.Parents.Count == 0)
        {
          return;
        }

        SuspendUpdate();
        UnsubscribeFromDataTreeNodeEvents();
        OnBeforeLoadChildren(a);
      }
    }



    private void DataTree_BeforeUpdate(object sender, EventArgs e)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_BeforeUpdate(sender, e);
        this.Invoke(callback);
      }
      else
      {
        SuspendUpdate();
      }
    }



    private void DataTree_DataNodeAdded(object sender, DataTreeNodeModifiedEventArgs a)
    {
      // The test runs on the raising thread before marshalling. Adds made during a load are
      // ignored because AfterLoadChildren rebuilds those subtrees anyway.
      if (DataTree.AreChildrenLoading)
      {
        return;
      }

      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_DataNodeAdded(sender, a);
        this.Invoke(callback);
      }
      else
      {
        var dataNode = a.DataTreeNode;
        // A recursive refresh builds the added node's whole subtree, subject to the filter.
        RefreshViewNode(dataNode, true);
      }
    }



    private void DataTree_DataNodeModified(object sender, DataTreeNodeModifiedEventArgs a)
    {
      if (DataTree.AreChildrenLoading)
      {
        return;
      }

      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_DataNodeModified(sender, a);
        this.Invoke(callback);
      }
      else
      {
        RefreshViewNode(a.DataTreeNode, false);
      }
    }



    private void DataTree_DataNodeRemoved(object sender, DataTreeNodeModifiedEventArgs a)
    {
      if (DataTree.AreChildrenLoading)
      {
        return;
      }

      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_DataNodeRemoved(sender, a);
        this.Invoke(callback);
      }
      else
      {
        RemoveViewNode(a.DataTreeNode);
      }
    }



    private void DataTree_LoadChildrenProgressChanged(object sender, LoadChildrenProgressEventArgs a)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_LoadChildrenProgressChanged(sender, a);
        this.Invoke(callback);
      }
      else
      {
        OnLoadChildrenProgressChanged(a);
      }
    }



    private void DataTree_NodesCleared(object sender, EventArgs e)
    {
      if (this.InvokeRequired)
      {
        MethodInvoker callback = () => DataTree_NodesCleared(sender, e);
        this.Invoke(callback);
      }
      else
      {
        SuspendUpdate();
        // The dictionary is cleared as well, so no mappings to discarded view nodes remain.
        Nodes.Clear();
        treeNodeDictionary.Clear();
        ResumeUpdate();
      }
    }



    private void ExpandNode(DataTreeViewNode node, ExpandType expandType)
    {
      var nodes = new List<DataTreeViewNode>();
      nodes.Add(node);
      ExpandNodes(nodes, expandType);
    }



    /// <summary>
    /// With ExpandType.None nothing is expanded, but the placeholder is still removed.
    /// </summary>
    private void ExpandNodes(IEnumerable<DataTreeViewNode> nodes, ExpandType expandType)
    {
      foreach (var node in nodes)
      {
        if (expandType == ExpandType.All)
        {
          node.ExpandAll();
        }
        else if (expandType == ExpandType.Single)
        {
          node.Expand();
        }

        RemovePlaceholderChildNode(node);
      }
    }



    /// <summary>
    /// Walks back through earlier data siblings until one has a view node; returns null if none do.
    /// </summary>
    private DataTreeViewNode GetPreviousSiblingViewNode(DataTreeNode dataNode)
    {
      var previousSiblingDataNode = dataNode.PreviousSibling;
      var previousSiblingViewNode = GetViewNode(previousSiblingDataNode);

      while ((previousSiblingDataNode != null) && (previousSiblingViewNode == null))
      {
        previousSiblingDataNode = previousSiblingDataNode.PreviousSibling;
        previousSiblingViewNode = GetViewNode(previousSiblingDataNode);
      }

      return previousSiblingViewNode;
    }



    /// <summary>
    /// Sets all shared state before any data is attached; the sorter is assigned here, once.
    /// </summary>
    private void Init()
    {
      dataTree = null;
      filter = null;
      treeNodeDictionary = new Dictionary<DataTreeNode, DataTreeViewNode>();
      pendingExpand = ExpandType.None;
      pendingCascadeRoots = new List<DataTreeNode>();
      pendingCascadeCheck = false;

      TreeViewNodeSorter = new DataTreeViewNodeSorter();

      LoadImages(imageList1);
    }



    /// <summary>
    /// A node the model refuses is skipped with its whole subtree, since recursion happens only
    /// inside the test. Children are set before the node's recursive refresh, so that refresh shows
    /// their final state.
    /// </summary>
    private void RecurseCascadeCheck(ICollection<DataTreeNode> nodes, bool check)
    {
      foreach (var dataNode in nodes)
      {
        if (dataNode.DataTree.CanCheckNode(dataNode, false, true))
        {
          dataNode.Checked = check;
          RecurseCascadeCheck(dataNode.Children, check);
          RefreshViewNode(dataNode, true);
        }
      }
    }



    /// <summary>
    /// Removes only dictionary entries for a view subtree; the caller detaches the view nodes.
    /// Placeholders have no entry, so removing them changes nothing.
    /// </summary>
    private void RecurseRemoveFromDataNodeMap(DataTreeViewNode node)
    {
      if (node == null)
      {
        return;
      }

      if (node.DataTreeNode != null)
      {
        treeNodeDictionary.Remove(node.DataTreeNode);
      }

      foreach (var childNode in node.Nodes.Cast<TreeNode>().ToList())
      {
        var childViewNode = childNode as DataTreeViewNode;
        RecurseRemoveFromDataNodeMap(childViewNode);
      }
    }



    /// <summary>
    /// A parent whose children are still not loaded after the load is collapsed instead of
    /// expanded.
    /// </summary>
    private void RefreshAndExpandChildren(IEnumerable<DataTreeNode> nodes, ExpandType expand)
    {
      foreach (var dataNode in nodes.Cast<DataTreeNode>().ToList())
      {
        RefreshViewNode(dataNode, true);

        var viewNode = GetViewNode(dataNode);

        if (viewNode != null)
        {
          if (dataNode.AreChildrenLoaded)
          {
            ExpandNode(viewNode, expand);
          }
          else
          {
            viewNode.Collapse();
          }
        }
      }
    }



    /// <summary>
    /// Only parents whose children actually loaded are cleared; the others keep their current view
    /// children.
    /// </summary>
    private void RemoveChildViewNodes(IEnumerable<DataTreeNode> dataNodes)
    {
      foreach (var dataNode in dataNodes.Cast<DataTreeNode>().ToList())
      {
        if (dataNode.AreChildrenLoaded)
        {
          var viewNode = GetViewNode(dataNode);

          if (viewNode != null)
          {
            RemoveChildViewNodes(viewNode);
          }
        }
      }
    }



    private void RemoveChildViewNodes(DataTreeViewNode viewNode)
    {
      // Entries are removed before Nodes.Clear, while the children can still be walked.
      foreach (var childNode in viewNode.Nodes.Cast<TreeNode>().ToList())
      {
        var childViewNode = childNode as DataTreeViewNode;
        RecurseRemoveFromDataNodeMap(childViewNode);
      }

      viewNode.Nodes.Clear();
    }



    private void RemovePlaceholderChildNode(DataTreeViewNode viewNode)
    {
      if (NodeHasPlaceholderChild(viewNode))
      {
        viewNode.Nodes[0].Remove();
      }
    }



    private void RemoveSingleViewNode(DataTreeNode dataNode)
    {
      var viewNode = GetViewNode(dataNode);

      if (viewNode == null)
      {
        return;
      }

      RemoveSingleViewNode(viewNode);
    }



    /// <summary>
    /// Detaching a view node takes its children with it, but their dictionary entries stay.
    /// RemoveViewNodeWithChildren therefore removes children first.
    /// </summary>
    private void RemoveSingleViewNode(DataTreeViewNode viewNode)
    {
      if (viewNode.DataTreeNode != null)
      {
        viewNode.DataTreeNode.IsVisible = false;
      }

      treeNodeDictionary.Remove(viewNode.DataTreeNode);
      viewNode.Remove();
    }



    /// <summary>
    /// Despite its name, newParentViewNode is the view node of dataNode, and viewNodeToRemove is
    /// its view parent, captured before removal. Example: parent P has only child C and
    /// RemoveWhenLastChildRemoved set. Removing C leaves P with no nodes, so P is removed and the
    /// loop tests P's parent next. Unchecking P goes through the Checked setter and so updates the
    /// model.
    /// </summary>
    private void RemoveViewNode(DataTreeNode dataNode)
    {
      if (dataNode == null)
      {
        return;
      }

      var newParentViewNode = GetViewNode(dataNode);
      var viewNodeToRemove = (newParentViewNode == null) ? null : newParentViewNode.Parent as DataTreeViewNode;

      RemoveViewNodeWithChildren(dataNode);

      if ((viewNodeToRemove != null) && !viewNodeToRemove.HasCheckedChildren && viewNodeToRemove.UncheckWhenAllChildrenUnchecked)
      {
        viewNodeToRemove.Checked = false;
      }

      while ((viewNodeToRemove != null) && ((viewNodeToRemove.Nodes.Count == 0) && viewNodeToRemove.RemoveWhenLastChildRemoved))
      {
        var newViewNodeToRemove = viewNodeToRemove.Parent as DataTreeViewNode;
        RemoveSingleViewNode(viewNodeToRemove);
        viewNodeToRemove = newViewNodeToRemove;
      }
    }



    private void RemoveViewNodeWithChildren(DataTreeNode dataNode)
    {
      // Depth first: descendants are removed before the node itself, so every entry in the subtree
      // is dropped.
      foreach (var childDataNode in dataNode.Children.Cast<DataTreeNode>().ToList())
      {
        RemoveViewNodeWithChildren(childDataNode);
      }

      RemoveSingleViewNode(dataNode);
    }



    private void UpdateNode(DataTreeViewNode viewNode)
    {
      SuspendUpdate();
      SetViewNodeProperties(viewNode);
      ResumeUpdate();
    }



    #region Windows Forms Designer generated code
    protected override void Dispose(bool disposing)
    {
      // Disposing the components container also disposes imageList1, which was created inside it.
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }



    /// <summary>
    /// The image list holds 16 by 16, 32-bit images, and index 0 is the default image for all
    /// nodes.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // DataTreeView
      // 
      this.ImageIndex = 0;
      this.ImageList = this.imageList1;
      this.SelectedImageIndex = 0;
      this.ResumeLayout(false);

    }
    #endregion



    private Belmebex.Base.Collections.DataTree dataTree;
    private INodeFilter filter;
    private System.ComponentModel.IContainer components;
    private ImageList imageList1;
    /// <summary>
    /// Maps every shown data node to its view node; placeholders are never added.
    /// </summary>
    private Dictionary<DataTreeNode, DataTreeViewNode> treeNodeDictionary;
    /// <summary>
    /// Set before a child load starts and read, then reset to None, when the load completes.
    /// </summary>
    private ExpandType pendingExpand;
    /// <summary>
    /// Non-empty while a cascade check waits for children to load; AddViewNode tests its count.
    /// </summary>
    private List<DataTreeNode> pendingCascadeRoots;
    /// <summary>
    /// The check state applied to the pending cascade roots.
    /// </summary>
    private bool pendingCascadeCheck;



    private delegate void DoAfterLoadChildrenDelegate(LoadChildrenCompletedEventArgs args);
    private delegate void DoLoadChildrenProgressChangedDelegate(LoadChildrenProgressEventArgs args);
  }
}
