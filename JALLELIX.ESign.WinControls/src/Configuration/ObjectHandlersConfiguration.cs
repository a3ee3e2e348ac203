#region Using Directives

using System.Configuration;

#endregion

namespace JALLELIX.ESign.WinControls.Configuration
{
	#region File Content Handler Element

	/// <summary>
	/// Defines a configuration element for a file content handler.
	/// </summary>
	public class FileContentHandlerElement : ConfigurationElement
	{
		ConfigurationProperty fileTypes;
		ConfigurationProperty controlType;

		/// <summary>
		/// Both attributes are required, so a configured entry missing either one fails when the
		/// configuration is loaded.
		/// </summary>
		public FileContentHandlerElement()
		{
			fileTypes = new ConfigurationProperty("fileTypes", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
			controlType = new ConfigurationProperty("controlType", typeof(string), null, ConfigurationPropertyOptions.IsRequired);

			// The property collection is shared by all instances of the type (Mono adds every
			// instance's copies again, and then saves defaults), so it is filled once.
			if (this.Properties.Contains("fileTypes")) return;
			Properties.Add(fileTypes);
			Properties.Add(controlType);
		}

		public string FileTypes
		{
			get { return (string) base[fileTypes]; }
			set { base[fileTypes] = value; }
		}

		public string ControlType
		{
			get { return (string) base[controlType]; }
			set { base[controlType] = value; }
		}
	}

	#endregion

	#region File Content Handler Element Collection

	/// <summary>
	/// BasicMap with element name "add" means entries are written as add elements with fileTypes
	/// and controlType attributes.
	/// </summary>
	public class FileContentHandlerElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new FileContentHandlerElement();
		}

		public override ConfigurationElementCollectionType CollectionType
		{
			get	{ return ConfigurationElementCollectionType.BasicMap; }
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			// The key is the fileTypes value as one whole string; this collection does not split
			// it into single types.
			return ((FileContentHandlerElement) element).FileTypes;
		}

		protected override string ElementName
		{
			get	{ return "add"; }
		}
	}

	#endregion
}
