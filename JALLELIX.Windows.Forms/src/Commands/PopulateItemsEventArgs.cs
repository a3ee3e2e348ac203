using System;
namespace JALLELIX.Windows.Forms.Commands
{
    /// <summary>
    /// Provides data for when items are requested for a populating command.
    /// </summary>
    public class PopulateItemsEventArgs : EventArgs
    {
        private object arguments;
        private CommandBarItemCollection items;

        /// <summary>
        /// Creates a new instance of the <see cref="PopulateItemsEventArgs"/> class.
        /// </summary>
        public PopulateItemsEventArgs(CommandBarItemCollection items)
        {
            // Arguments stays null with this overload. Handlers add their items to the supplied
            // collection.
            this.items = items;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PopulateItemsEventArgs"/> class.
        /// </summary>
        /// <param name="arguments">The populating arguments.</param>
        public PopulateItemsEventArgs(object arguments, CommandBarItemCollection items)
        {
            this.arguments = arguments;
            this.items = items;
        }

        /// <summary>
        /// Gets or sets the populating arguments.
        /// </summary>
        public object Arguments
        {
            get
            {
                return this.arguments;
            }
            set
            {
                this.arguments = value;
            }
        }
        /// <summary>
        /// Gets the populating <see cref="CommandBarItemCollection"/>.
        /// </summary>
        public CommandBarItemCollection Items
        {
            get
            {
                return this.items;
            }
        }
    }
}
