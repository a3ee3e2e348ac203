using System.Configuration;
using System.Resources;
using System.Windows.Forms;
namespace JALLELIX.Windows.Forms.Commands.Configuration
{
	/// <summary>
	/// Provides a <see cref="ConfigurationElement"/> implementation for the <see cref="CommandBarItem"/>.
	/// </summary>	
	public class CommandBarItemElement : ConfigurationElement
	{
		private ConfigurationProperty text;
		private ConfigurationProperty iconKey;
		private ConfigurationProperty command;
		private ConfigurationProperty beginGroup;
		private ConfigurationProperty items;
        private ConfigurationProperty displayStyle;

        /// <summary>
		/// Initializes a new instance of the <see cref="CommandBarItemElement"/> class.
		/// </summary>
		public CommandBarItemElement()
		{
			this.text = new ConfigurationProperty("text", typeof(string), "");
			this.iconKey = new ConfigurationProperty("iconKey", typeof(string), "");
			this.command = new ConfigurationProperty("command", typeof(string), "");
			this.beginGroup = new ConfigurationProperty("beginGroup", typeof(bool), false);
			this.items = new ConfigurationProperty("items", typeof(CommandBarItemElementCollection), null);
            // When the attribute is absent, items show only their image.
            this.displayStyle = new ConfigurationProperty("displayStyle", typeof(ToolStripItemDisplayStyle), ToolStripItemDisplayStyle.Image);
			
			this.Properties.Add(text);
			this.Properties.Add(iconKey);
			this.Properties.Add(command);
			this.Properties.Add(items);
			this.Properties.Add(beginGroup);
            this.Properties.Add(displayStyle);
		}

		/// <summary>
		/// Gets the text of the band item.
		/// </summary>
		public string Text
		{
			get 
			{
				return (string)base[this.text];
			}
		}        

		/// <summary>
		/// Gets the icon of the band item.
		/// </summary>
		/// <remarks>
		/// If the value is not an <see langword="null"/> or an empty string, then the appropriate
		/// icon is loaded from image lists.
		/// </remarks>
		public string IconKey
		{
			get 
			{
				return (string)base[this.iconKey];
			}
		}

		/// <summary>
		/// Gets the command for the item.
		/// </summary>
		public string Command
		{
			get 
			{
				return (string)base[this.command];
			}
		}	

		/// <summary>
		/// Gets whether a band item begins a new group.
		/// </summary>
		public bool BeginGroup
		{
			get 
			{
				return (bool)base[this.beginGroup];
			}
		}

		/// <summary>
		/// Gets a collection of children band items.
		/// </summary>
		public CommandBarItemElementCollection Items
		{
			get 
			{
				return (CommandBarItemElementCollection)base[this.items];
			}
		}

        /// <summary>
        /// Gets the item displaying style.
        /// </summary>
        public ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return (ToolStripItemDisplayStyle)base[this.displayStyle];
            }
        }

		public CommandBarItem CreateBandItem()
		{
			CommandBarItem item = new CommandBarItem();
			item.Text = this.Text;
			item.BeginGroup = this.BeginGroup;
			item.Command = this.Command;
			// The command name doubles as the localization key, so items bound to the same command
			// share translations.
			item.LocalizationKey = this.Command;
            item.DisplayStyle = this.DisplayStyle;
			// An empty or missing iconKey attribute leaves the item's own icon key untouched.
			if(!string.IsNullOrEmpty(this.IconKey))
			{
				// localizable, use image key
				item.IconKey = this.IconKey;
			}
			// Child elements become nested items recursively, one level per nested items element.
			if(this.Items.Count > 0)
			{
                item.Items.AddRange(this.Items.CreateCommandBarItems());
			}			
			return item;
		}
	}
}
