namespace JALLELIX
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Resources;
	using System.Configuration;

	using JALLELIX.Configuration;

	/// <summary>
	/// Reads resource strings from the resource assemblies that are specified from the configuration.
	/// </summary>
	internal class ResourceService : IResourceService, IService
	{
		/// <summary>
		/// This stays null when the "resources" section is missing. ResourceManager lookups with a
		/// null culture use the current UI culture.
		/// </summary>
		private CultureInfo currentCulture;
		private List<ResourceManager> managers = new List<ResourceManager>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceService"/> class.
		/// </summary>
		private ResourceService()
		{
			ResourceConfiguration configuration = (ResourceConfiguration)ConfigurationManager.GetSection("resources");

			//not to ruin instantiation process due to configuration settings of this interface
			//leave the configuration checking decision logic to it's consumers.
			if (configuration != null)
			{
				// Relative assembly paths are resolved against the folder of this assembly, not
				// the working directory.
				string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				foreach (AssemblyElement element in configuration.Assemblies)
				{
					string assemblyLocation = Path.IsPathRooted(element.Assembly) ? element.Assembly : Path.Combine(assemblyPath, element.Assembly);
					Assembly assembly = null;

					if (File.Exists(assemblyLocation))
					{
						assembly = Assembly.LoadFrom(assemblyLocation);
					}
					else
					{
						// If the file does not exist, the assembly is loaded by its name without
						// extension through normal probing. A failure here throws out of the
						// constructor.
						assembly = Assembly.Load(Path.GetFileNameWithoutExtension(element.Assembly));
					}

					this.AddResourceAssembly(assembly, element.BaseName);
				}

				// Language must be a valid culture name, or this constructor throws.
				this.currentCulture = new CultureInfo(configuration.Language);
			}
		}

		/// <summary>
		/// Adds a resource <paramref name="assembly"/>
		/// that contains resources with the specified <paramref name="baseName"/>.
		/// </summary>
		/// <param name="assembly">Assembly where JALLELIX resources are stored.</param>
		/// <param name="baseName">The root name of the JALLELIX Resources.</param>
		public void AddResourceAssembly(Assembly assembly, string baseName)
		{
			// Managers are searched in the order they were added, and the first one that has the
			// key wins.
			ResourceManager manager = new ResourceManager(baseName, assembly);
			this.managers.Add(manager);
		}

		/// <summary>
		/// Gets the culture which will be used during string retrival process.
		/// </summary>
		/// <value>The current culture.</value>
		public CultureInfo CurrentCulture
		{
			get
			{
				return this.currentCulture;
			}
		}

		/// <summary>
		/// Retrives a specific resource string by the <paramref name="prefix"/> and <paramref name="resourceKey"/>
		/// from one of the resource assemblies.
		/// </summary>
		/// <param name="prefix">The prefix to use for specifying a predefined function. (Could be null / empty string)</param>
		/// <param name="resourceKey">The resourceKey of the requested string resource.</param>
		/// <returns></returns>
		public string GetString(string prefix, string resourceKey)
		{
			string result = null;

			foreach (ResourceManager manager in this.managers)
			{
				// A null prefix joins as an empty string, so the key is looked up alone.
				result = manager.GetString(prefix + resourceKey, this.CurrentCulture);
				if (result != null)
				{
					break;
				}
			}

			if (result == null)
			{
				// The fallback is the bare resourceKey, without the prefix.
				result = resourceKey;
			}

			return result;
		}

		/// <summary>
		/// Retrives a specific resource string by the <paramref name="resourceKey"/>
		/// from one of the resource assemblies.
		/// </summary>
		/// <param name="resourceKey">The resourceKey of the requested string resource.</param>
		/// <returns></returns>
		public string GetString(string resourceKey)
		{
			return this.GetString(null, resourceKey);
		}

		/// <summary>
		/// Gets a string which is formatted before returning.
		/// </summary>
		/// <param name="prefix">The prefix to use for specifying a predefined function. (Could be null / empty string)</param>
		/// <param name="resourceKey">The resource key of the requested string.</param>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		public string GetString(string prefix, string resourceKey, params object[] args)
		{
			string unformatted = this.GetString(prefix, resourceKey);
			// When the key is not found, the key itself becomes the format string. Braces in it
			// that do not match args throw FormatException.
			return String.Format(this.CurrentCulture, unformatted, args);
		}

		/// <summary>
		/// Gets a stream from a preregistered resource assembly.
		/// </summary>
		/// <param name="resourceKey">The resource key of the requested stream.</param>
		/// <returns></returns>
		public Stream GetStream(string resourceKey)
		{
			Stream result = null;

			foreach (ResourceManager manager in this.managers)
			{
				// The result is null when no manager has the key, so callers must handle null.
				result = manager.GetStream(resourceKey, this.CurrentCulture);
				if (result != null)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Gets an object from a preregistered resource assembly.
		/// </summary>
		/// <param name="resourceKey">The resource key of the requested object.</param>
		/// <returns></returns>
		public object GetObject(string resourceKey)
		{
			object result = null;

			foreach (ResourceManager manager in this.managers)
			{
				// As with GetStream, the result is null when no manager has the key.
				result = manager.GetObject(resourceKey, this.CurrentCulture);
				if (result != null)
				{
					break;
				}
			}

			return result;
		}
	}
}
