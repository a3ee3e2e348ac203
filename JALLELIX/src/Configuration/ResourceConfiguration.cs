/*
 * Reads and writes a configuration section that holds a language string and a collection of
 * assembly entries. As in the element class, the constructor creates the property objects,
 * Properties exposes them, and the getters read values through the base indexer with the same
 * objects.
 */
using System.Configuration;

namespace JALLELIX.Configuration
{
    class ResourceConfiguration : ConfigurationSection
    {
        private ConfigurationProperty assemblies = null;
        private ConfigurationProperty language = null;
        private ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection();

        public ResourceConfiguration() : base()
        {
            // Typed as the collection class, so nested assembly entries are parsed through that
            // class's CreateNewElement.
            this.assemblies = new ConfigurationProperty("assemblies",
                typeof(AssemblyElementCollection), null);

            // Falls back to "en-US" when the section has no language attribute.
            this.language = new ConfigurationProperty("language",
                typeof(string), "en-US");

            this.properties.Add(this.language);
            this.properties.Add(this.assemblies);
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return this.properties;
            }
        }

        /// <summary>
        /// The section is always written whole: in Modified mode Mono leaves out the assemblies
        /// when only the language changed.
        /// </summary>
        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {
            // The saveMode argument is ignored, so unchanged and default values are written as
            // well.
            return base.SerializeSection(parentElement, name, ConfigurationSaveMode.Full);
        }

        [ConfigurationProperty("assemblies")]
        public AssemblyElementCollection Assemblies
        {
            get
            {
                return (AssemblyElementCollection)base[this.assemblies];
            }
        }

        [ConfigurationProperty("language")]
        public string Language
        {
            get
            {
                return (string)base[this.language];
            }
        }
    }
}
