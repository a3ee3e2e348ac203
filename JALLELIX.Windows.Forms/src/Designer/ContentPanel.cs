using System.Collections.Generic;
using ILOG.Diagrammer;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// A container box of a diagram, with its own command bindings and margins.
	/// </summary>
	public class ContentPanel<TDiagram> : ObjectsControl, IDiagramObject<TDiagram>, ICommandBindingsProvider
		where TDiagram : DiagramBase
	{
		private TDiagram diagram;
		private CommandBindingCollection commandBindings;
		private Margins itemsMargins;

		public TDiagram Diagram
		{
			get { return diagram; }
		}

		protected virtual void OnInitialize(TDiagram diagram)
		{
			this.diagram = diagram;
		}

		public static IResourceService Resources
		{
			get { return ServiceContainer.Get<IResourceService>(); }
		}

		public CommandBindingCollection CommandBindings
		{
			get
			{
				if (commandBindings == null)
					commandBindings = new CommandBindingCollection();
				return commandBindings;
			}
		}

		/// <summary>
		/// Gets or sets the space between the border and the items.
		/// </summary>
		public Margins BorderMargins
		{
			get { return this.Padding; }
			set { this.Padding = value; }
		}

		/// <summary>
		/// Gets or sets the space around each item; two items are apart by both sides' margins.
		/// </summary>
		public Margins ItemsMargins
		{
			get { return itemsMargins; }
			set
			{
				itemsMargins = value;
				this.ItemSpacing = System.Math.Max(value.Top + value.Bottom, value.Left + value.Right);
			}
		}

		/// <summary>
		/// Disposes the children except the given ones.
		/// </summary>
		protected void DisposeAllChilds(ICollection<GraphicObject> excludedChilds)
		{
			GraphicHelper.DisposeAllChilds(this, excludedChilds);
		}
	}
}
