/*
 * Shows a hierarchy of T items in a tree view and loads each node's children from GetChildsFor
 * only when the node is first expanded or selected. Every node created gets an entry in nodeCache
 * mapping it to its item. populatedNodes records which nodes already hold their real children, and
 * until then a "*" placeholder child stands in. The first handle creation runs RefreshData once,
 * and F5 or the Refresh command reload either the selected node's children or the whole tree. Each
 * selection change rebuilds the context menu items from GetCommands.
 */
namespace JALLELIX.Windows.Forms {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using JALLELIX.Windows.Forms.Commands;

	public abstract class BoundTreeViewBase<T> : TreeView, ICommandBindingsProvider {
		/// <summary>
		/// Maps every node built by PopulateNodes to its item. The dummy root is never added here,
		/// so lookups for it must go through GetItem or be guarded by HasSelection.
		/// </summary>
		Dictionary<TreeNode, T> nodeCache = new Dictionary<TreeNode, T>();
		/// <summary>
		/// Only the keys matter. A node missing from this map still shows its placeholder child and
		/// will call GetChildsFor when opened.
		/// </summary>
		Dictionary<TreeNode, bool> populatedNodes = new Dictionary<TreeNode, bool>();

		CommandBarItemCollection commandBarItems = new CommandBarItemCollection();
		CommandBindingCollection bindings = new CommandBindingCollection();

		TreeNode dummyRoot;
		bool isInitialRefreshCalled;
		Commands.ContextMenu contextMenu;

		protected BoundTreeViewBase() {
			if (Icons != null) {
				HideSelection = false;
				ImageList = Icons.SmallImages;

				InitializeCommands();
			}
		}

		protected virtual bool ShowDummyRoot {
			get {
				return false;
			}
		}

		protected abstract IEnumerable<T> GetChildsFor(T parent);

		public bool HasSelection {
			get {
				// The dummy root has no entry in nodeCache, so it counts as no selection. This
				// keeps the Selection getter from failing a dictionary lookup on it.
				return SelectedNode != null && SelectedNode != dummyRoot;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public T Selection {
			get {
				return this.HasSelection ? nodeCache[SelectedNode] : default(T);
			}
			set {
				if (value == null) {
					SelectedNode = null;
					return;
				}

				if (!Created) {
					CreateHandle();
				}

				// Expanding every node runs PopulateNode on all of them through OnBeforeExpand.
				// After that, nodeCache holds every item, not only the ones loaded so far.
				ExpandAll();
				// The loop does not stop at a match, so when several nodes hold equal items, the
				// last one enumerated becomes selected.
				foreach (var pair in nodeCache) {
					if (Object.Equals(pair.Value, value)) {
						SelectedNode = pair.Key;
					}
				}
			}
		}

		protected IEnumerable<TreeNode> GetMatchingNodes(IEnumerable<T> nodes) {
			if (!this.Created) {
				CreateHandle();
			}

			ExpandAll();
			foreach (var node in nodes) {
				foreach (var pair in nodeCache) {
					// Unlike the Selection setter, this compares references, so an equal but
					// distinct object does not match. An item found under several nodes yields
					// each of those nodes.
					if (Object.ReferenceEquals(pair.Value, node)) {
						yield return pair.Key;
					}
				}
			}
		}

		protected IResourceService Resources {
			get {
				return ServiceContainer.Get<IResourceService>();
			}
		}

		protected IIconService Icons {
			get {
				return ServiceContainer.Get<IIconService>();
			}
		}

		public ServiceSite Services {
			get {
				var form = this.FindForm() as FormBase;
				if (form != null) {
					return form.Services;
				}

				return null;
			}
		}

		protected virtual bool HasChilds(T parent) {
			return true;
		}

		protected virtual bool CanRenameSelection() {
			return true;
		}

		protected T GetItem(TreeNode node) {
			T c;
			c = default(T);
			this.nodeCache.TryGetValue(node, out c);
			return c;
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e) {
			base.OnAfterLabelEdit(e);

			// Label is null when the edit is cancelled or the text is left unchanged, and such
			// edits send no command. A rename the command manager rejects cancels the edit, so the
			// old text stays.
			if (!String.IsNullOrEmpty(e.Label)) {
				e.CancelEdit = !CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.RenameComplete.Name, e.Label), this);
			}
		}

		protected virtual void FormatNode(T child, TreeNode node) {
			if (child != null) {
				node.Text = child.ToString();
			}
		}

		bool PopulateNode(TreeNode node) {
			// Nothing loads without a resource service. A node already in populatedNodes is
			// skipped, so repeated expand or select events do not fetch its children again.
			if (this.Resources != null && !this.populatedNodes.ContainsKey(node)) {
				T parent = default(T);
				if (node != this.dummyRoot) {
					parent = this.nodeCache[node];
				}

				node.Nodes.Clear();

				this.PopulateNodes(parent, node.Nodes);
				this.FormatNode(parent, node);

				populatedNodes[node] = true;
				return true;
			}
			return false;
		}

		void PopulateNodes(T parent, TreeNodeCollection nodes) {
			IEnumerable<T> childs = GetChildsFor(parent);
			if (childs != null) {
				foreach (var child in childs) {
					var node = new TreeNode();
					if (this.HasChilds(child)) {
						// The "*" child makes the node show an expand button. PopulateNode clears
						// it and adds the real children on first expand.
						node.Nodes.Add("*");
					}
					else {
						this.populatedNodes[node] = true;
					}

					this.nodeCache[node] = child;
					this.FormatNode(child, node);
					nodes.Add(node);
				}
			}
		}

		public void RefreshData() {
			this.BeginUpdate();

			if (this.Resources != null) {
				// With a selection, only that node's children are reloaded. Removing the node from
				// populatedNodes first is what lets PopulateNode run for it again.
				if (this.HasSelection) {
					this.populatedNodes.Remove(this.SelectedNode);
					this.PopulateNode(this.SelectedNode);
				}
				else {
					// Without a selection, the whole top level is rebuilt, and every node must
					// reload its children when next opened.
					this.populatedNodes.Clear();

					TreeNodeCollection nodes = null;
					if (this.ShowDummyRoot) {
						if (dummyRoot == null) {
							int imageIndex = Icons.GetImageIndex("Icon_Home");
							dummyRoot = new TreeNode("*", imageIndex, imageIndex);
							this.Nodes.Add(dummyRoot);
						}
						nodes = dummyRoot.Nodes;
					}
					else {
						nodes = this.Nodes;
					}
					nodes.Clear();
					this.PopulateNodes(default(T), nodes);
				}
			}

			this.EndUpdate();
		}

		public void RefreshDataFromParent() {
			if (HasSelection && SelectedNode.Parent != null) {
				SelectedNode = SelectedNode.Parent;
			}

			RefreshData();
		}

		protected override void OnBeforeSelect(TreeViewCancelEventArgs e) {
			if (e.Node != null) {
				this.PopulateNode(e.Node);
			}
			base.OnBeforeSelect(e);
		}

		protected override void OnAfterSelect(TreeViewEventArgs e) {
			UpdateCommandBarItems();
			base.OnAfterSelect(e);
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
			if (e.Node != null) {
				this.PopulateNode(e.Node);
			}
			base.OnBeforeExpand(e);
		}

		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);

			if (HasSelection && !String.IsNullOrEmpty(DoubleClickCommand)) {
				CommandManager.ExecuteCommand(new ExecuteEventArgs(DoubleClickCommand, null), this);
			}
		}

		protected override void CreateHandle() {
			base.CreateHandle();

			// The flag makes only the first handle creation load the data. Later CreateHandle
			// calls from Selection or GetMatchingNodes add no refresh.
			if (!this.isInitialRefreshCalled) {
				this.isInitialRefreshCalled = true;
				this.RefreshData();
			}
		}

		protected void ClearAll() {
			this.nodeCache.Clear();
			this.Nodes.Clear();
			this.dummyRoot = null;
		}


		protected void GoParent() {
			if (this.HasSelection) {
				var parent = this.SelectedNode.Parent;
				// A top-level node has a null parent, so going up from it clears the selection.
				// With the dummy root shown, going up lands on the root, which HasSelection treats
				// as no selection.
				this.SelectedNode = parent;
			}
		}

		protected virtual string DoubleClickCommand {
			get {
				return null;
			}
		}

		#region Commands

		void InitializeCommands() {
			contextMenu = new Commands.ContextMenu(this, commandBarItems);
			contextMenu.ImageList = Icons.SmallImages;
			contextMenu.Opening += delegate {
				contextMenu.DefaultCommand = DoubleClickCommand;
			};
			ContextMenuStrip = contextMenu;

			var refreshBinding = new CommandBinding(CommandStore.Refresh);
			refreshBinding.Execute += delegate(ExecuteEventArgs args) {
				this.RefreshData();
				args.Handled = true;
			};
			bindings.Add(refreshBinding);
			
			var renameBinding = new CommandBinding(CommandStore.Rename2);
			renameBinding.QueryState += delegate(QueryStateEventArgs e) {
				e.CanExecute = this.LabelEdit && this.CanRenameSelection() && this.SelectedNode != null;
			};
			renameBinding.Execute += delegate(ExecuteEventArgs e) {
				this.SelectedNode.BeginEdit();
				e.Handled = true;
			};
			bindings.Add(renameBinding);

			this.OnInitializeCommands();
		}

		protected virtual void OnInitializeCommands() {
		}

		void UpdateCommandBarItems() {
			this.commandBarItems.Clear();
			if (this.HasSelection) {
				var commands = this.GetCommands(this.Selection);
				if (commands != null) {
					this.commandBarItems.AddRange(commands);
				}
			}
		}

		protected virtual IEnumerable<CommandBarItem> GetCommands(T obj) {
			return new CommandBarItem[0];
		}

		public CommandBindingCollection CommandBindings {
			get {
				return this.bindings;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			// F5 reloads directly. F2 is consumed or passed on according to the command manager's
			// result for Rename2.
			if (keyData == Keys.F5) {
				RefreshData();
				return true;
			}
			
			if (keyData == Keys.F2) {
				return CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.Rename2, null), this);
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion

		#region Designer

		protected bool ShouldSerializeHideSelection() {
			// Keeps the designer from writing HideSelection, which the constructor already sets.
			return false;
		}

		#endregion
	}
}
