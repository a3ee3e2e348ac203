using System;
using System.Configuration;

namespace JALLELIX.ESign.WinControls.Configuration
{
	/// <summary>
	/// One file handler entry in the configuration; its "type" attribute is required and also
	/// serves as the key of the enclosing collection.
	/// </summary>
	public class FileTransferHandlerElement : ConfigurationElement
	{	
		private ConfigurationProperty type;
		private ConfigurationProperty isDefault;		

		private ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection();

		/// <summary>
		/// Each instance keeps its own properties: Mono shares the base collection among all the
		/// instances of a type, so values were read back and saved under the wrong properties.
		/// </summary>
		protected override ConfigurationPropertyCollection Properties
		{
			get { return this.properties; }
		}

		public FileTransferHandlerElement()
		{
			this.type = new ConfigurationProperty( "type", typeof(string), null, ConfigurationPropertyOptions.IsRequired );
			// With no default given, an absent isDefault attribute reads back as false.
			this.isDefault = new ConfigurationProperty( "isDefault", typeof(bool) );
		
			this.Properties.Add( this.type );
			this.Properties.Add( this.isDefault );
		}

		public string Type
		{
			get { return (string)base[this.type]; }
			set { base[this.type] = (object)value; }
		}

		public bool IsDefault
		{
			get { return (bool)base[this.isDefault]; }
			set { base[this.isDefault] = (object)value; }
		}

	}
}
