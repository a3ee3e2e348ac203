using System.Configuration;

namespace JALLELIX.Windows.Forms.Commands.Configuration
{
	/// <summary>
	/// Provides a <see cref="ConfigurationElementCollection"/> implementation for the <see cref="CommandBarItemElement"/>.
	/// </summary>
	public class CommandBarItemElementCollection : ConfigurationElementCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBarItemElementCollection"/> class.
		/// </summary>
		public CommandBarItemElementCollection()
		{            
		}
		
		/// <summary>
		/// Creates a new element.
		/// </summary>
		/// <returns>A new element.</returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new CommandBarItemElement();
		}

		/// <summary>
		/// Gets the key of an element.
		/// </summary>
		/// <param name="element">The element to return the key for.</param>
		/// <returns>The element key.</returns>
		protected override object GetElementKey(ConfigurationElement element) 
		{
			// Each element is its own key, so entries with identical attributes or commands are
			// all kept and none replace each other.
			return element;
        }

        /// <inheritdoc/>
        protected override string ElementName
        {
            get
            {
                // In configuration, entries must be written as commandBarItem elements instead of
                // the default add tag.
                return "commandBarItem";
            }
        }

		/// <summary>
		/// Gets the type of the collection.
		/// </summary>
		public override ConfigurationElementCollectionType CollectionType 
		{
			get
			{
				return ConfigurationElementCollectionType.BasicMap; 
			}
		}

        /// <summary>
        /// Creates a <see cref="CommandBarItemCollection"/> collection.
        /// </summary>
        /// <returns><see cref="CommandBarItemCollection"/>.</returns>
        public CommandBarItemCollection CreateCommandBarItems()
        {
            CommandBarItemCollection items = new CommandBarItemCollection();
            foreach(CommandBarItemElement item in this)
            {
                // Items keep the order in which the elements appear in configuration.
                items.Add(item.CreateBandItem());
            }
            return items;
        }
	}
}
