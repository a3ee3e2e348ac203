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

		public FileTransferHandlerElement()
		{
			this.type = new ConfigurationProperty( "type", typeof(string), null, ConfigurationPropertyOptions.IsRequired );
			// With no default given, an absent isDefault attribute reads back as false.
			this.isDefault = new ConfigurationProperty( "isDefault", typeof(bool) );
		
			// The property collection is shared by all instances of the type (Mono adds every
			// instance's copies again, and then saves defaults), so it is filled once.
			if (this.Properties.Contains("type")) return;
			base.Properties.Add( this.type );
			base.Properties.Add( this.isDefault );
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
