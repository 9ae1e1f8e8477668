using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Teradata.Net.Security.Cryptography;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security;

namespace Teradata.Net.Security.Mechanisms
{
    public sealed class Manager
    {
        /// <summary>
        /// The static initializer reads all configuration and builds the managers the first time
        /// Manager is touched, and any failure there surfaces as a TypeInitializationException on
        /// every later use.
        /// </summary>
        private static readonly Manager _Instance = new Manager();
        /// <summary>
        /// Initialized becomes true only after the constructor finishes, so every static accessor
        /// below refuses to run on a half-built Manager.
        /// </summary>
        private static bool Initialized;

        #region Public Methods

        /// <summary>
        /// Gets an Instance of the Manager.
        /// </summary>
        /// <value>An Instance of Manager.</value>
        public static Manager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Returns an Oid array that describes the list of mechanisms supported by the acceptor - machine/installation specific.
        /// </summary>
        public static ReadOnlyCollection<PridevikOid> MechanismOids
        {
            get
            {
                if (Initialized == false)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "MechanismOids");
                }
                // A new read-only wrapper is returned, so callers cannot add or remove entries in
                // the list.
                return new ReadOnlyCollection<PridevikOid>(Instance.SupportedMechanismOids);
            }
        }

        /// <summary>
        /// Returns the mechanism identified as the default mechanism.
        /// </summary>
        /// <remarks>
        /// If there is no default mechanism 'null' is returned.
        /// </remarks>
        public static PridevikMechanism DefaultMechanism
        {
            get
            {
                if (Initialized == false)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "DefaultMechanism");
                }
                if (Instance.DefaultMechanismManager == null)
                {
                    return null ;  
                }
                return Instance.DefaultMechanismManager.MechanismDefaults;
            }
        }

        /// <summary>
        /// Returns the mechanism identified as the default negotiating mechanism.
        /// </summary>
        /// <remarks>
        /// If there is no default negotiating mechanism 'null' is returned.
        /// </remarks>
        public static PridevikMechanism DefaultNegotiatingMechanism
        {
            get
            {
                if (Initialized == false)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "DefaultNegotiatingMechanism");
                }
                if (Instance.DefaultNegotiatingMechanismManager == null)
                {
                    return null;
                }
                return Instance.DefaultNegotiatingMechanismManager.MechanismDefaults;
            }
        }

        /// <summary>
        /// Returns a mechanism identified by a specific Oid.  Allows applications 
        ///     to determine attributes about and set attributes of a supported mechanism.
        /// </summary>
        /// <param name="mechanismOid">The Oid of the mechanism of interest.</param>
        /// <returns>The mechanism identified by the Oid or 'null' if not supported.</returns>
        public static PridevikMechanism GetMechanism(PridevikOid mechanismOid)
        {
            if (Initialized == false)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "GetMechanism");
            }

            if (mechanismOid == null)
            {
                throw new ArgumentNullException("mechanismOid");
            }

            PridevikMechanism mechanism = null;
            // Note the reason we ignore the possibility of plug-in mechanism here is that
            // we only need to get the default value of the mechanism.
            foreach (MechanismManager mechanismManager in Instance.SupportedMechanisms)
            {
                // Oids are compared with ==, which is reference equality unless PridevikOid defines
                // the operator.
                if (mechanismManager.MechanismDefaults.Oid == mechanismOid)
                {
                    mechanism = mechanismManager.MechanismDefaults;
                    break;
                }
            } 
            return mechanism;
        }

        /// <summary>
        /// Returns a mechanism identified by it's name.  Allows applications to 
        ///     determine attributes about and set attributes of a supported mechanism.
        /// </summary>
        /// <param name="mechanismName">The name of the mechanism.</param>
        /// <returns>The mechanism identified by the name or 'null' if not supported.</returns>
        public static PridevikMechanism GetMechanism(string mechanismName)
        {
            if (Initialized == false)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "GetMechanism");
            }

            // An empty name is refused with ArgumentNullException, the same as null.
            if (mechanismName == null || mechanismName == "")
            {
                throw new ArgumentNullException("mechanismName");
            }

            foreach (MechanismManager mechanismManager in Instance.SupportedMechanisms)
            {
                // Names match case-insensitively with invariant culture, so results do not depend
                // on the current culture.
                if (String.Compare(mechanismManager.MechanismDefaults.Name, mechanismName, true, CultureInfo.InvariantCulture) == 0)
                {
                    return mechanismManager.MechanismDefaults;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the session for the named mechanism.
        /// </summary>
        /// <param name="mechanismOid">The Oid of the mechanism for which to return a session.</param>
        public static PridevikSession GetSession(PridevikOid mechanismOid)
        {
            PridevikSession session = null;

            if (Initialized == false)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikNotInitialized"), "PridevikNotInitializedNumber", "GetSession");
            }

            if (mechanismOid == null)
            {
                throw new ArgumentNullException("mechanismOid");
            }
            for (int mechanismIndex = 0; mechanismIndex < Instance.SupportedMechanismOids.Count; mechanismIndex++)
            {
                // SupportedMechanisms and SupportedMechanismOids are filled together, so the same
                // index refers to the same mechanism in both.
                if (mechanismOid == Instance.SupportedMechanismOids[mechanismIndex])
                {
                    if (Instance.SupportedMechanisms[mechanismIndex].MechanismDefaults.Enabled == false)
                    {
                        // A disabled mechanism throws here rather than falling through to the
                        // bad-oid error below.
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikManagerMechanismNotEnabled"), "PridevikManagerMechanismNotEnabledNumber", Instance.SupportedMechanisms[mechanismIndex].MechanismDefaults.Name);
                    }
                    session = Instance.SupportedMechanisms[mechanismIndex].GetSession();
                    break;
                }
            }
            if (session == null)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikBadMechOid"), "PridevikBadMechOidNumber");
            }
            return session;
        }
        #endregion Public Methods

        #region Private Members

        private MechanismManager DefaultMechanismManager;
        private MechanismManager DefaultNegotiatingMechanismManager;
        private List<MechanismManager> SupportedMechanisms = new List<MechanismManager>();
        private List<PridevikOid> SupportedMechanismOids = new List<PridevikOid>();

        #endregion Private Members

        #region Private and Internal Methods

        private Manager()
        {
            TdatAssembly assembly = null;
            ElementToObjectMap tree = GetConfigurationTree(out assembly);
            // Cipher suites are set up from the tree before the mechanism managers are created.
            CipherSuites.Instantiate(tree);
            InstantiateMechanismManagers(tree, assembly);
            Initialized = true;
        }

        internal static ElementToObjectMap GetConfigurationTree(out TdatAssembly assembly)
        {
            const string fileRootPath = "Teradata.Net.Security.";
            const string libraryKLG3ConfigFileName = fileRootPath + "PridevikLibraryConfigFile.xml";
            const string userConfigFileName = fileRootPath + "PridevikUserConfigFile.xml";

            //Create an instance of the XML parser.
            Parser xmlParser = new Parser();

            //First parse the library configuration file.  The library config file 
            //always exists.   This must always go first since the user config
            //file is validated against it.  This produces
            //the tree for the default configuration of the library. 

            //Set up for XML parsing -- the startup assembly is the .NET mechanism framework Dll.
            TdatAssembly lAssembly = new TdatAssembly();
            lAssembly.Add(System.Reflection.Assembly.GetExecutingAssembly());

            //Parse configuration for the library mechanisms into a root.
            // Note: throws if errors found in schema.
            ElementToObjectMap LibraryRoot = xmlParser.ParseFileUsingSchema(libraryKLG3ConfigFileName, lAssembly);

            // The library tree is validated on its own first, because the user tree is later
            // checked against it.
            LibraryRoot.ValidateTree();

            //Next parse the user config file.
            TdatAssembly uAssembly = new TdatAssembly();
            bool uAssemblyAdded = true;
            try
            {
                // The user configuration is read only when the extensions assembly loads; if it is
                // absent the library defaults are used alone.
                uAssembly.Add("Teradata.Net.Security.PridevikExtensions.dll");
            }
            catch (FileNotFoundException)
            {
                uAssemblyAdded = false;
            }

            if (uAssemblyAdded)
            {
                // The executing assembly is added after the extensions so the user configuration
                // can also name library types.
                uAssembly.Add(Assembly.GetExecutingAssembly());

                ElementToObjectMap UserRoot = xmlParser.ParseFileUsingSchema(userConfigFileName, uAssembly);  //Produces the tree for user-specific configuration.

                //Since we now have a tree describing the default 
                //configuration and the user-specific configuration,
                //validate the user configuration tree structure against the
                //default tree structure.
                UserRoot.ValidateTree(LibraryRoot);

                ElementToObjectMap CombinedRoot = new ElementToObjectMap();
                CombinedRoot.MergeTree(LibraryRoot);
                // The user tree is merged after the library tree, so its values are applied on top
                // of the library defaults.
                CombinedRoot.MergeTree(UserRoot);
                assembly = lAssembly;
                // The extensions assembly is added to the assembly set passed on, so its mechanism
                // manager types can be created.
                assembly.Add("Teradata.Net.Security.PridevikExtensions.dll");
                return CombinedRoot;
            }
            else
            {
                assembly = lAssembly;
                return LibraryRoot;
            }
        }

        internal void InstantiateMechanismManagers(ElementToObjectMap CombinedRoot, TdatAssembly assemblies)
        {
            //Iterate over all of the mechanisms listed in this configuration: mechanism-specific work.
            List<NamedElementToObjectMap> MechanismNodes = CombinedRoot.LocateNamedElements("Mechanisms/Mechanism");
            int enabledMechanisms= 0;
            foreach (NamedElementToObjectMap Mechanism in MechanismNodes)
            {
                //For each of the mechanisms, determine its name, ObjectId and
                //properties from this set of configurations.
                string MechanismName
                        = Mechanism.GetAttributeValue("MechanismName");
                string ObjectId
                        = Mechanism.GetAttributeValue("ObjectId");

                object[] Args
                        = new object[] { Mechanism };
                // The manager type is found by name; for example MechanismName "TD2" gives
                // "Teradata.Net.Security.Mechanisms.TD2MechanismManager".
                string mechManagerName
                        = "Teradata.Net.Security.Mechanisms."
                          + MechanismName
                          + "MechanismManager";
                MechanismManager mechManager = (MechanismManager)assemblies.CreateInstance(mechManagerName, Args);
                if (mechManager == null)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikManagerNoMechanismManager"), "PridevikManagerNoMechanismManagerNumber", mechManagerName);
                }
                PridevikOid oid = new PridevikOid(ObjectId, "TODO");

                //Determine what mechanism properties exist for this
                //specific mechanism.
                ElementToObjectMap MechProperties = Mechanism.LocateElement("MechProperties");
                if (MechProperties == null)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikManagerNoMechProperties"), "PridevikManagerNoMechPropertiesNumber", MechanismName);
                }

                // Disabled mechanisms are still listed as supported but can never become a
                // default.
                if (MechProperties.GetAttributeValueAsBoolean("MechanismEnabled") == true)
                {
                    enabledMechanisms++;
                    if (MechProperties.GetAttributeValueAsBoolean("DefaultMechanism") == true)
                    {
                        // If several enabled mechanisms are marked default, the last in
                        // configuration order wins; the same holds for the negotiating default.
                        DefaultMechanismManager = mechManager;
                    }
                    if (MechProperties.GetAttributeValueAsBoolean("DefaultNegotiatingMechanism") == true)
                    {
                        DefaultNegotiatingMechanismManager = mechManager;
                    }
                }

                SupportedMechanisms.Add(mechManager);
                SupportedMechanismOids.Add(oid);
            }

            // Loading fails unless at least one mechanism is enabled.
            if (SupportedMechanisms.Count == 0 || enabledMechanisms == 0)
            {
                //Something must be supported and enabled.
                throw new PridevikException(PridevikError.Instance.GetString("PridevikManagerNoMechanisms"), "PridevikManagerNoMechanismsNumber");
            }
        }
        #endregion Private and Internal Methods
    }
}
