/*
 * Presents a KeyValueConfigurationCollection as a NameValueCollection. The constructor copies
 * every pair once, and each overridden mutator changes the configuration collection first and then
 * the local copy, so the two stay in step only while changes go through this wrapper.
 */
using System.Configuration;
using System.Collections.Specialized;

namespace JALLELIX.ESign.WinControls.Configuration
{	
	internal class NameValueCollectionWrapper : NameValueCollection
	{
		
		KeyValueConfigurationCollection root;

		public NameValueCollectionWrapper( KeyValueConfigurationCollection root )
		{
			this.root = root;

			foreach( KeyValueConfigurationElement e in root )
			{
				base.Add( e.Key, e.Value );
			}
		}

		/// <summary>
		/// An existing configuration element is updated in place and a new one is added only when
		/// the key is missing, so Set never makes a second entry in root.
		/// </summary>
		public override void Set(string name, string value)
		{
			KeyValueConfigurationElement e = root[name];

			if( e == null )
				root.Add( name, value );
			else
				e.Value = value;

			base.Set (name, value);
		}
		
		public override void Add(string name, string value)
		{
			root.Add( name, value );

			base.Add (name, value);
		}

		public override void Remove(string name)
		{
			root.Remove( name );

			base.Remove (name);
		}

		public override void Clear()
		{
			root.Clear();
		
			base.Clear ();
		}
	}
}
