/*
 * Maps a configuration collection of "add" elements onto FileTransferHandlerElement objects keyed
 * by their Type attribute. The configuration system identifies and merges handler entries by that
 * string, and CreateNewElement supplies the instances it fills while reading.
 */
using System;
using System.Configuration;

namespace JALLELIX.ESign.WinControls.Configuration
{
	public class FileTransferHandlerElementCollection : ConfigurationElementCollection
	{			
		
		public FileTransferHandlerElement this[int index]
		{
			get 
			{ 
				return BaseGet(index) as FileTransferHandlerElement;
			}
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return new FileTransferHandlerElement();
		}

		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				return ConfigurationElementCollectionType.BasicMap;
			}
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((FileTransferHandlerElement)element).Type;
		}

		protected override string ElementName
		{
			get
			{
				return "add";
			}
		}
	}
}
