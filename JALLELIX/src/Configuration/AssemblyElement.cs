/*
 * Maps one configuration entry that names an assembly and a base name, and a collection of such
 * entries keyed by the assembly value. Each element builds its two ConfigurationProperty objects
 * in its constructor and hands them to the configuration system through the Properties override.
 * Its getters then read the values back through the base indexer, using those same objects.
 */
using System.Configuration;
using System.Reflection;

namespace JALLELIX.Configuration
{
    class AssemblyElement : ConfigurationElement
    {
        private ConfigurationProperty baseName = null;
        private ConfigurationProperty assembly = null;
        private ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection();

        public AssemblyElement()
        {
            // Marked IsRequired with an empty-string default, so a configuration file entry
            // without this attribute makes the configuration system report an error when the
            // element is loaded.
            this.assembly = new ConfigurationProperty("assembly",
                typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);

            this.baseName = new ConfigurationProperty("baseName",
                typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);

            this.properties.Add(this.assembly);
            this.properties.Add(this.baseName);
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return this.properties;
            }
        }

        [ConfigurationProperty("baseName")]
        public string BaseName
        {
            get
            {
                return (string)base[this.baseName];
            }
        }

        [ConfigurationProperty("assembly")]
        public string Assembly
        {
            get
            {
                return (string)base[this.assembly];
            }
        }
    }

    class AssemblyElementCollection : ConfigurationElementCollection
    {
        public AssemblyElementCollection()
            : base()
        { }

        /// <summary>
        /// BasicMap lets each entry appear directly as a child element named by ElementName, with
        /// no add, remove or clear tags.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new AssemblyElement();
        }

        protected override string ElementName
        {
            get
            {
                return "assembly";
            }
        }

        /// <summary>
        /// Entries are keyed by their assembly attribute, not by baseName, so the assembly value
        /// identifies an entry within the collection.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((AssemblyElement)element).Assembly;
        }
    }
}
