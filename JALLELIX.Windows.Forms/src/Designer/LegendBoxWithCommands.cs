/*
 * Ties a legend box to its diagram. OnInitialize stores the diagram and styles the box with the
 * diagram's ColorTheme. CommandBindings hands out a per-box collection, created on first read,
 * which DiagramBase.CollectBindings gathers when this box or a child is selected.
 */
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Designer
{
	/// <summary>
	/// A legend box of a diagram, with its own command bindings.
	/// </summary>
	public class LegendBoxWithCommands<TDiagram> : LegendBox, IDiagramObject<TDiagram>, ICommandBindingsProvider
		where TDiagram : DiagramBase
	{
		private TDiagram diagram;
		private CommandBindingCollection commandBindings;

		public TDiagram Diagram
		{
			get { return diagram; }
		}

		protected virtual void OnInitialize(TDiagram diagram)
		{
			this.diagram = diagram;
			Initialize(diagram.ColorTheme);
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
	}
}
