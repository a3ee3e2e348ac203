/*
 * Draws a ParameterCollection on a diagram as a chain that runs from a start symbol, through one
 * collapsed box per parameter, to an exit symbol. When the collection is empty, a placeholder
 * stands in for the boxes. Initialize must run first: it stores the collection and design context,
 * sets a hierarchical layout, and adds start and exit as persistent objects. The New and Delete
 * commands change the collection and then call UpdateContent. UpdateContent rebuilds every drawn
 * object except start and exit and lays out the graph again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using JALLELIX.Xml.Scripting.Tasks;
using JALLELIX.PropertyBag;
using JALLELIX.Windows.Forms.Commands;
using ILOG.Diagrammer;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	public class ParameterCollectionBox: ContentPanel<Diagram>, IUpdateSupport, ITaskCanvas, IExpandedContainer, ITaskContainer, ICommandBarItemProvider
	{
		/// <summary>
		/// A compact box showing a parameter's name and, when it has a value, that value's
		/// description.
		/// </summary>
		class CollapsedParameterBox : CollapsedTaskBox<Parameter>, ITaskContainer
		{
			public void Initialize(Diagram diagram, DesignContext designContext, Parameter parameter)
			{
				OnInitialize(diagram, designContext, parameter);
			}

			public override void UpdateContent()
			{
				Title.Text = Task.Name;

				// With a null Value, the description text is left as it was.
				if (Task.Value != null)
					Description.Text = Factory.GetTaskDescription(Task.Value);
			}

			IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
			{
				// A parameter without a value yields no child tree node.
				if (Task.Value != null)
					yield return new TaskTreeNode(parent, parent.DesignContext, Task.Value);
			}
		}

		ParameterCollection parameters;
		CommandBarItemCollection commandBarItems;
		string parentScope;

		GraphicObject start = SymbolHelper.Start;
		GraphicObject exit = SymbolHelper.Exit;
		/// <summary>
		/// The objects that UpdateContent keeps when it clears the panel; only start and exit are
		/// added to it.
		/// </summary>
		List<GraphicObject> persistentObjects = new List<GraphicObject>();

		public ParameterCollectionBox()
		{ }

		public ParameterCollection Parameters
		{
			get { return parameters; }
		}

		public DesignContext DesignContext
		{
			get;
			private set;
		}

		/// <summary>
		/// Uses DesignContext, so this is valid only after Initialize has set it.
		/// </summary>
		protected Parameter CreateNewParameter()
		{
			return new Parameter(DesignContext.Project);
		}

		public void Initialize(Diagram diagram, DesignContext designContext, ParameterCollection parameters)
		{
			if (diagram == null)
				throw new ArgumentNullException("diagram");

			if (parameters == null)
				throw new ArgumentNullException("parameters");

			OnInitialize(diagram);
			this.parameters = parameters;
			this.DesignContext = designContext;

			// The layout must be set before start and exit are added, so that later rebuilds keep
			// using it.
			GraphicHelper.SetHierarchicalLayout(this, ILOG.Diagrammer.GraphLayout.LayoutFlowDirection.SouthEast);
			Objects.Add(start);
			persistentObjects.Add(start);
			Objects.Add(exit);
			persistentObjects.Add(exit);

			InitializeCommands();
		}

		void InitializeCommands()
		{
			CommandBinding newCommand = new CommandBinding(CommandStore.New);
			// Asks for a name; only on OK is a parameter created, named, added, and the panel
			// rebuilt.
			newCommand.Execute +=
				e =>
				{
					using (InputDialog dialog = new InputDialog())
					{
						dialog.InputEntry = Resources.GetString("New_", "Parameter");
						dialog.InputEntryDescription = Resources.GetString("Label_", "PleaseEnterParameterName");

						if (dialog.ShowDialog(this.Diagram) == System.Windows.Forms.DialogResult.OK)
						{
							Parameter parameter = CreateNewParameter();
							parameter.Name = dialog.InputEntry;
							this.Parameters.Add(parameter);
							UpdateContent();
						}
					}

					// The command counts as handled even when the dialog was cancelled.
					e.Handled = true;
				};
			CommandBindings.Add(newCommand);

			CommandBinding deleteCommand = new CommandBinding(CommandStore.Delete);
			deleteCommand.Execute +=
				e =>
				{
					// Only collapsed parameter boxes in the selection are removed; any other
					// selected object is ignored.
					foreach (GraphicObject obj in this.Diagram.Selection.GetSelectedObjects())
					{
						CollapsedParameterBox box = obj as CollapsedParameterBox;
						if (box != null)
						{
							Parameters.Remove(box.Task);
							e.Handled = true;
						}
					}

					// The panel is redrawn only if at least one parameter was removed.
					if (e.Handled)
						UpdateContent();
				};
			CommandBindings.Add(deleteCommand);
		}

		public override bool CanDropChild(GraphicObject obj)
		{
			ParameterBox box = obj as ParameterBox;

			// Accepts only a ParameterBox whose parameter is not already in the collection, so no
			// duplicates are dropped in.
			return box != null && Parameters.IndexOf(box.Task) < 0;
		}

		public void UpdateContent()
		{
			try
			{
				// EndUpdate sits in finally, so the update is closed even if building the drawing
				// throws.
				BeginUpdate();

				// Every drawn child goes except start and exit, so each call rebuilds boxes and
				// links from the current collection.
				DisposeAllChilds(persistentObjects);

				// The chain grows from start's anchor; CreateLink hands back through lastAnchor
				// the anchor the next link should start from.
				ILOG.Diagrammer.Anchor lastAnchor = start.GetOrCreateAnchor();

				if (Parameters.Count > 0)
				{
					foreach (Parameter parameter in Parameters)
					{
						CollapsedParameterBox box = new CollapsedParameterBox();
						box.Initialize(this.Diagram, this.DesignContext, parameter);
						box.UpdateContent();
						Objects.Add(box);

						// Example with two parameters: start→box1, box1→box2, and finally
						// box2→exit, making three links. If start has no anchor, the first box is
						// not linked and its own anchor begins the chain.
						if (lastAnchor != null)
						{
							ILOG.Diagrammer.Graphic.Link link2 = GraphicHelper.CreateLink(lastAnchor, box, out lastAnchor);
							Objects.Add(link2);
						}
						else
						{
							lastAnchor = box.GetOrCreateAnchor();
						}
					}
				}
				else
				{
					// An empty collection draws start→placeholder→exit.
					GraphicObject placeHolder = Factory.CreatePlaceHolder(Resources.GetString("Label_", "NoParametersDefined"));
					Objects.Add(placeHolder);
					ILOG.Diagrammer.Graphic.Link link = GraphicHelper.CreateLink(lastAnchor, placeHolder, out lastAnchor);
					Objects.Add(link);
				}

				ILOG.Diagrammer.Graphic.Link link3 = GraphicHelper.CreateLink(lastAnchor, exit, out lastAnchor);
				Objects.Add(link3);

				// Layout runs only after all boxes and links are in place.
				PerformGraphLayout();
			}
			finally
			{
				EndUpdate();
			}
		}

		#region ICommandBarItemProvider Members

		/// <summary>
		/// Built once on first request: New and Delete, each starting its own group.
		/// </summary>
		CommandBarItemCollection ICommandBarItemProvider.CommandBarItems
		{
			get
			{
				if (commandBarItems == null)
				{
					commandBarItems = new CommandBarItemCollection();
					CommandBarItem newItem = new CommandBarItem(CommandStore.New);
					newItem.BeginGroup = true;
					commandBarItems.Add(newItem);

					CommandBarItem deleteItem = new CommandBarItem(CommandStore.Delete);
					deleteItem.BeginGroup = true;
					commandBarItems.Add(deleteItem);
				}

				return commandBarItems;
			}
		}

		#endregion

		#region ITaskContainer Members

		IEnumerable<TaskTreeNode> ITaskContainer.GetTreeNodes(TaskTreeNode parent)
		{
			// Each enumeration creates a fresh factory object per parameter, labelled with the
			// parameter's name.
			foreach (Parameter parameter in Parameters)
			{
				GraphicObject factoryObject = Factory.Create(Diagram, DesignContext, parameter);
				TaskTreeNode node = new TaskTreeNode(parent, parent.DesignContext, null, factoryObject, parameter.Name);
				yield return node;
			}
		}

		#endregion

		#region ITaskCanvas Members

		string ITaskCanvas.ParentScopePath
		{
			// Only stored and returned here.
			get { return parentScope; }
			set { parentScope = value; }
		}

		#endregion
	}
}
