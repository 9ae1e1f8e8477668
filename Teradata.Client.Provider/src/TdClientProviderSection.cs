namespace Teradata.Client.Provider
{
    using System.Configuration;

    /// <summary>
    /// The "teradata.client/provider" configuration section: named provider profiles.
    /// <code>
    /// &lt;teradata.client&gt;
    ///   &lt;provider&gt;
    ///     &lt;profiles&gt;
    ///       &lt;add name="default" CommandTimeout="60" /&gt;
    ///       &lt;add name="batch" CommandTimeout="0" ResponseBufferSize="1000000" /&gt;
    ///     &lt;/profiles&gt;
    ///   &lt;/provider&gt;
    /// &lt;/teradata.client&gt;
    /// </code>
    /// A connection uses the profile its ProfileName keyword names, or the one named "default";
    /// the profile's settings apply to every keyword the connection string leaves out.
    /// </summary>
    internal sealed class TdClientProviderSection : ConfigurationSection
    {
        private static readonly ConfigurationProperty _propProfiles = new ConfigurationProperty("profiles",
            typeof(TeraClientProviderProfileCollection), null, ConfigurationPropertyOptions.None);

        private static readonly ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection() { _propProfiles };

        public TdClientProviderSection()
        {
        }

        /// <summary>
        /// The profiles of the section.
        /// </summary>
        public TeraClientProviderProfileCollection Profiles
        {
            get { return (TeraClientProviderProfileCollection)base[_propProfiles]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }

    /// <summary>
    /// The profile elements of the provider section (add / remove / clear), keyed by name.
    /// </summary>
    [ConfigurationCollection(typeof(TeraClientProviderProfileElement))]
    internal sealed class TeraClientProviderProfileCollection : ConfigurationElementCollection
    {
        public TeraClientProviderProfileCollection()
            : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// The profile with the given name (compared without regard to case); null when absent.
        /// </summary>
        public new TeraClientProviderProfileElement this[string name]
        {
            get { return (TeraClientProviderProfileElement)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TeraClientProviderProfileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // A profile without a name is the default profile.
            return ((TeraClientProviderProfileElement)element).Name ?? KeyValuePairs.DefaultProfileName;
        }
    }
}
