using System.Windows.Forms;
using System.ComponentModel;

namespace JALLELIX.Windows.Forms.Commands
{
	/// <summary>
	/// Provides context menu support by making easier to create and populate a <see cref="ContextMenuStrip"/>.
	/// </summary>
	public sealed class ContextMenu : ContextMenuStrip, ICommandManagerProvider
	{
		private static ToolStripSeparator tmpItem = new ToolStripSeparator();
		private CommandManager commandManager;
		private Control parent;
		private CommandBarItemCollection commandBars;
		private string defaultCommand;

		/// <summary>
		/// Creates a new instance of the <see cref="ContextMenu"/> class.
		/// </summary>
		/// <param name="parent">The <see cref="Control"/> that owns the <see cref="ContextMenu"/>.</param>
		/// <param name="commandBars">The <see cref="CommandBarItemCollection"/> of items.</param>		
		public ContextMenu(Control parent, CommandBarItemCollection commandBars)
		{
			// The menu is its own routing root. WindowsFormsHierarchyProvider redirects from the
			// menu to OwnerControl when it collects bindings.
			this.commandManager = new CommandManager(false, new WindowsFormsHierarchyProvider(this));			
			this.parent = parent;
			this.commandBars = commandBars;
            // append empty menu item
			Items.Add(new ToolStripSeparator());
		}

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether or not to dispose of resources.</param>
        protected override void Dispose(bool disposing)
        {
            this.commandManager.Dispose();
            base.Dispose(disposing);
        }

		CommandManager ICommandManagerProvider.CommandManager
        {
			get
            {
				return this.commandManager;
			}
		}

        /// <summary>
        /// Gets the <see cref="Control"/> the <see cref="ContextMenu"/> belongs from.
        /// </summary>
        public Control OwnerControl
        {
			get
            {
				return this.parent;
			}
		}

        /// <summary>
        /// Gets the <see cref="CommandBarItemCollection"/>.
        /// </summary>
        public CommandBarItemCollection CommandBars
        {
			get
            {
                return this.commandBars;
			}
		}

        /// <summary>
        /// Gets or sets the default command.
        /// </summary>
        /// <value>Name of the default command.</value>
        public string DefaultCommand
        {
            get
            {
                return this.defaultCommand;
            }
            set
            {
                this.defaultCommand = value;
            }
        }

        /// <summary>
        /// Raises the Opening event.
        /// </summary>
        /// <param name="e">A CancelEventArgs that contains the event data.</param>
        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            // clear items
			Items.Clear();
            // populate new items
			if(this.commandBars.Count > 0)
			{
                CommandBarItem.PopulateToolStrip(this, /*appendIcon*/ true, this.commandBars, this, this.defaultCommand);
				// Command state is queried only after the items are built, because
				// UpdateCommandBars works on the populated bars.
				this.commandManager.UpdateCommandBars(this.commandBars);				
			}
			else
			{
				// With no command bars, a placeholder is put back so the strip is not left without
				// items. Cancel then stops an empty menu from showing.
				Items.Add(tmpItem);
				e.Cancel = true;
			}
		}
	}
}
