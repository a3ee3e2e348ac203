/*
 * Maps an application configuration section that holds signing and cache settings and a keyed list
 * of servers. Section exposes string settings for the algorithm, the cache folder and the
 * certificate path, each with a default, along with a Servers collection and a default server. The
 * default server is stored only as a URL string. ServerElementCollection stores ServerElement
 * entries as "add" elements keyed by Url, and DefaultServer resolves the stored URL through that
 * collection on every read. Each ServerElement carries a URL, credentials and a keepPassword flag.
 */
using System;
using System.IO;
using System.Configuration;

namespace JALLELIX.Evnotia.WinControls.Configuration
{
	public class ServerElement : ConfigurationElement
	{
		/// <summary>
		/// Property descriptors are built for each instance; url is marked as the element key and
		/// keepPassword defaults to false.
		/// </summary>
		private ConfigurationProperty url, username, password, keepPassword;
		public ServerElement()
		{
			this.url = new ConfigurationProperty("url", typeof(string), null, ConfigurationPropertyOptions.IsKey);
			this.username = new ConfigurationProperty("username", typeof(string));
			this.password = new ConfigurationProperty("password", typeof(string));
			this.keepPassword = new ConfigurationProperty("keepPassword", typeof(bool), false);
			// The property collection is shared by all instances of the type (Mono adds every
			// instance's copies again, and then saves defaults), so it is filled once.
			if (this.Properties.Contains("url")) return;
			this.Properties.Add(url);
			this.Properties.Add(username);
			this.Properties.Add(password);
			this.Properties.Add(keepPassword);
		}
		public string Url
		{
			get{return (string)base[this.url];}
			set{base[this.url] = value;}
		}
		public string Username
		{
			get{return (string)base[this.username];}
			set{base[this.username] = value;}
		}
		public string Password
		{
			get{return (string)base[this.password];}
			set{base[this.password] = value;}
		}
		public bool KeepPassword
		{
			get{return (bool)base[this.keepPassword];}
			set{base[this.keepPassword] = value;}
		}
		/// <summary>
		/// Returns the URL so that lists and combo boxes show a server by its address.
		/// </summary>
		public override string ToString()
		{
			return this.Url;
		}
	}
	public class ServerElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new ServerElement();
		}

		/// <summary>
		/// With BasicMap and the element name "add", entries are written as add elements directly
		/// inside the servers element.
		/// </summary>
		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				return ConfigurationElementCollectionType.BasicMap;
			}
		}

		/// <summary>
		/// The key is the Url, so FindByUrl and Section.DefaultServer match servers by their exact
		/// URL string.
		/// </summary>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((ServerElement)element).Url;
		}

		protected override string ElementName
		{
			get
			{
				return "add";
			}
		}

		/// <summary>
		/// Url is set before BaseAdd because the collection reads the key from the element when it
		/// is inserted.
		/// </summary>
		internal ServerElement Add(string url)
		{
			ServerElement se = new ServerElement();
			se.Url = url;
			this.BaseAdd(se);
			return se;
		}
		internal ServerElement FindByUrl(string url)
		{
			// The "as" cast turns a missing element into null instead of throwing.
			return this.BaseGet(url) as ServerElement;
		}
	}
	public class Section : ConfigurationSection
	{
		private ConfigurationProperty servers, defaultServer,
			algorithm, cacheFolder, certsPath;
		public Section()
		{
			// The default cache folder is a subfolder of the user's personal folder, computed each
			// time a section is constructed.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tasdixlediklerim");
			this.certsPath = new ConfigurationProperty("certsPath", typeof(string), "Certs");
			this.algorithm = new ConfigurationProperty("algorithm", typeof(string), "SHA256");
			this.cacheFolder = new ConfigurationProperty("cacheFolder", typeof(string), folder);
			this.defaultServer = new ConfigurationProperty("defaultServer", typeof(string));
			this.servers = new ConfigurationProperty("servers", typeof(ServerElementCollection));
			// The guard is keyed on certsPath, the first of the five properties added, and follows
			// the same reasoning as in ServerElement.
			if (this.Properties.Contains("certsPath")) return;
			this.Properties.Add(this.certsPath);
			this.Properties.Add(this.cacheFolder);
			this.Properties.Add(this.defaultServer);
			this.Properties.Add(this.servers);
			this.Properties.Add(this.algorithm);
		}
		public string Algorithm
		{
			get{return (string)base[this.algorithm];}
			set{base[this.algorithm] = value;}
		}
		public string CacheFolder
		{
			get{return (string)base[this.cacheFolder];}
			set{base[this.cacheFolder] = value;}
		}
		public string CertsPath
		{
			get{return (string)base[this.certsPath];}
			set{base[this.certsPath] = value;}
		}
		/// <summary>
		/// Only the URL is persisted, and every read looks it up in Servers. A default whose URL
		/// was removed from the list therefore reads as null, and assigning null clears the stored
		/// URL.
		/// </summary>
		public ServerElement DefaultServer
		{
			get{return this.Servers.FindByUrl((string)base[this.defaultServer]);}
			set
			{
				if(value != null)
				{
					base[this.defaultServer] = value.Url;
				}
				else
				{
					base[this.defaultServer] = null;
				}
			}
		}
		/// <summary>
		/// This property is read-only, so callers add or find servers in the returned collection in
		/// place.
		/// </summary>
		public ServerElementCollection Servers
		{
			get{return (ServerElementCollection)base[this.servers];}
		}
	}
}
