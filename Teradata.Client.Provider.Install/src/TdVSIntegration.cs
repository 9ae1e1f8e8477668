/*
 * Adds and removes a data provider's integration with installed Visual Studio versions during
 * setup. TdVSIntegrationInstaller is the Installer hook and reads the InstallPath and
 * VSIntegration context parameters. Install clears integration from the older IDE versions it
 * finds, then removes or writes the current entries depending on whether VSIntegration is "YES".
 * Commit reruns the IDE setup so the changes are picked up, and Uninstall removes entries whose
 * stored version matches. VSIntegration detects installed IDE versions once, at type
 * initialization, compares the installer's assembly version with the provider version registered
 * in machine.config, and writes or deletes the HKLM registry keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace Teradata.Client.Provider.Install
{
    /// <summary>
    /// Installer hook whose three overrides rely on the context parameters InstallPath and
    /// VSIntegration; VSIntegration is compared with "YES" ignoring case, so "yes" and "Yes" also
    /// enable integration.
    /// </summary>
    internal sealed class TdVSIntegrationInstaller : Installer
    {
        public TdVSIntegrationInstaller()
        {
        }

        public override void Install(IDictionary stateSaver)
        {
            // A null state dictionary is rejected before base.Install runs, so nothing is
            // installed or recorded for a bad call.
            if (stateSaver == null)
            {
                throw new ArgumentNullException("stateSaver");
            }

            base.Install(stateSaver);

            VSIntegration vsIntegration = new VSIntegration();

            // The version of the assembly holding TdVSInstaller is treated as the version being
            // installed; its string form is stored as PID by VSIntegration.Install and compared by
            // UnInstall.
            Version installerVersion = typeof(TdVSInstaller).Assembly.GetName().Version;

            var installPath = this.Context.Parameters["InstallPath"];

            var vsIntegrationValue = this.Context.Parameters["VSIntegration"];

            /*In Automatic,Interactive scenarios vsIntegration value is taken from VSIntegration parameter and not from UI*/
            if (VSIntegration.UnsupportedVersions.Keys.Count > 0)
            {
                // Older IDE versions are cleaned when integration is requested or when the install
                // path exists; ignoreVersion is true, so their entries are removed whatever PID
                // they carry.
                if ((string.Compare(vsIntegrationValue, "YES", StringComparison.OrdinalIgnoreCase)) == 0
                    || (!string.IsNullOrEmpty(installPath) && Directory.Exists(installPath)))
                {
                    foreach (string vsVersion in VSIntegration.UnsupportedVersions.Keys)
                    {
                        Context.LogMessage("Uninstalling previous version of .NET Data Provider for Teradata Integration from Microsoft visual studio" + vsVersion);
                        try
                        {
                            // The dictionary value is the registry version number (such as
                            // "12.0"), which UnInstall substitutes into VsRegistryPath.
                            vsIntegration.UnInstall(installerVersion.ToString(), VSIntegration.UnsupportedVersions[vsVersion], true);
                            Context.LogMessage("Uninstalling previous version of .NET Data Provider for Teradata Integration from Microsoft visual studio" + vsVersion + " is complete");
                        }
                        catch (Exception ex)
                        {
                            // A failure for one IDE version is logged and the loop moves on, so
                            // one broken registry tree does not stop setup.
                            Context.LogMessage("visual studio " + vsVersion + " integration did not get removed due to : " + ex.Message);
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(vsIntegrationValue))
            {
                Context.LogMessage(".NET Data Provider for Teradata will not be integrated with Microsoft Visual Studio 2015"
                    + "as VSIntegration parameter value is not set");
            }
            // An empty or missing value also differs from "YES", so in that case both messages are
            // logged.
            if (string.Compare(vsIntegrationValue, "YES", StringComparison.OrdinalIgnoreCase) != 0)
            {
                Context.LogMessage(".NET Data Provider for Teradata will not be integrated with Microsoft Visual Studio 2015"
                    + "as VSIntegration parameter value is not set to Yes");
            }

            if ((string.Compare(vsIntegrationValue, "YES", StringComparison.OrdinalIgnoreCase) != 0))
            {
                if ((!string.IsNullOrEmpty(installPath)
                    && Directory.Exists(installPath))
                    && (installerVersion > vsIntegration.GetLatestVersionInstalled()))
                {
                    foreach (string vsVersion in VSIntegration.SupportedVersions.Keys)
                    {
                        Context.LogMessage("Uninstalling previous version of .NET Data Provider for Teradata Integration from Microsoft visual studio" + vsVersion);
                        try
                        {
                            vsIntegration.UnInstall(installerVersion.ToString(), VSIntegration.SupportedVersions[vsVersion], true);
                        }
                        catch (Exception ex)
                        {
                            Context.LogMessage("visual studio " + vsVersion + "integration did not get removed due to : " + ex.Message);
                        }
                        Context.LogMessage("Uninstalling previous version of .NET Data Provider for Teradata Integration from Microsoft visual studio" + vsVersion + " is complete");
                    }
                }
            }
            else
            {
                if (vsIntegration.GetLatestVersionInstalled() > installerVersion)
                {
                    Context.LogMessage("this version of .NET Data Provider for Teradata is not the latest,"
                        + " integration with Microsoft Visual Studio 2015 is skipped");
                    return;
                }
                foreach (string vsVersion in VSIntegration.SupportedVersions.Keys)
                {
                    try
                    {
                        // Writes the registry entries for one IDE version; an exception, such as a
                        // missing Menus key, is logged and the next version is still tried.
                        vsIntegration.Install(installerVersion.ToString(), VSIntegration.SupportedVersions[vsVersion]);
                    }
                    catch (Exception ex)
                    {
                        Context.LogMessage("visual studio " + vsVersion + " did not get integrated due to : " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a successful Install so that the IDE picks up the registry changes; nothing
        /// happens unless the install path exists on disk.
        /// </summary>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);

            var installPath = this.Context.Parameters["InstallPath"];
            var vsIntegrationValue = this.Context.Parameters["VSIntegration"];
            if (!string.IsNullOrEmpty(installPath)
                && Directory.Exists(installPath))
            {
                VSIntegration vsIntegration = new VSIntegration();
                Context.LogMessage("devenv/setup is run for refreshing the visual studio instances this step takes few minutes...");
                // Older versions are refreshed whenever any were detected, because Install may
                // have removed their entries; supported versions are refreshed only when
                // integration was requested.
                if (VSIntegration.UnsupportedVersions.Count > 0)
                {
                    vsIntegration.RefreshVisualStudios(VSIntegration.UnsupportedVersions);
                }
                if ((string.Compare(vsIntegrationValue, "YES", StringComparison.OrdinalIgnoreCase) == 0)
                    && (VSIntegration.SupportedVersions.Count > 0))
                {
                    vsIntegration.RefreshVisualStudios(VSIntegration.SupportedVersions);
                }
                Context.LogMessage("refreshing the visual studio instances is complete");
            }
        }

        /// <summary>
        /// Removes the integration only when VSIntegration is "YES". Both early returns happen
        /// before base.Uninstall, so in those cases the base uninstall step is not run either.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            var installPath = this.Context.Parameters["InstallPath"];

            var vsIntegrationValue = this.Context.Parameters["VSIntegration"];

            if (string.IsNullOrEmpty(vsIntegrationValue))
            {
                Context.LogMessage(".NET Data Provider for Teradata integration will not be removed from Microsoft Visual Studio 2015"
                    + " as VSIntegration parameter value is not set");
                return;
            }

            if ((string.Compare(vsIntegrationValue, "YES", StringComparison.OrdinalIgnoreCase) != 0))
            {
                Context.LogMessage(".NET Data Provider for Teradata integration will not be removed from Microsoft Visual Studio 2015"
                    + " as VSIntegration parameter value is not set to Yes");
                return;
            }

            base.Uninstall(savedState);

            VSIntegration vsIntegration = new VSIntegration();

            Version installerVersion = typeof(TdVSInstaller).Assembly.GetName().Version;

            // A newer registered provider owns the current integration, so its entries are left in
            // place.
            if (vsIntegration.GetLatestVersionInstalled() > installerVersion)
            {
                Context.LogMessage("This version of .NET Data Provider for Teradata is not the latest,"
                    + " removing integration from Microsoft Visual Studio 2015 is skipped");
                return;
            }
            foreach (string vsVersion in VSIntegration.SupportedVersions.Keys)
            {
                try
                {
                    // ignoreVersion is false here, so keys are deleted only when their PID equals
                    // this installer's version string or the PID cannot be read.
                    vsIntegration.UnInstall(installerVersion.ToString(), VSIntegration.SupportedVersions[vsVersion], false);
                }
                catch (Exception ex)
                {
                    Context.LogMessage("visual studio " + vsVersion + "integration did not get removed due to : " + ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Shared helper that detects installed IDE versions, reads the registered provider version and
    /// writes or deletes the integration registry keys under HKLM.
    /// </summary>
    internal sealed class VSIntegration
    {
        /// <summary>
        /// Static fields are initialized in textual order; this path must stay above
        /// SupportedVersions and UnsupportedVersions, whose initializers format it.
        /// </summary>
        public static readonly string VsRegistryPath = InitializeVsRegistryPath();
        /// <summary>
        /// Holds two format placeholders; formatting with two values ends the key name with them
        /// joined by a dot.
        /// </summary>
        public static readonly string AssemblyFoldersRegKey = InitializeAssemblyFoldersRegKey();
        /// <summary>
        /// Maps a display name to the registry version number and keeps only versions detected as
        /// installed, so it can be empty.
        /// </summary>
        public static readonly Dictionary<string, string> SupportedVersions = InitializeSupportedVersions();
        public static readonly Dictionary<string, string> UnsupportedVersions = InitializeUnsupportedVersions();

        /// <summary>
        /// The help dictionaries share the "VS2015" key with SupportedVersions so entries can be
        /// matched by display name.
        /// </summary>
        public static readonly Dictionary<string, string> SupportedHelpVersions = InitializeSupportedHelpVersions();
        /// <summary>
        /// The {0} placeholder takes the folder that holds helpcontentsetup.msha.
        /// </summary>
        public static readonly Dictionary<string, string> HelpInstallParameters = InitializeHelpInstallParameters();
        public static readonly Dictionary<string, string> HelpUnInstallParameters = InitializeHelpUnInstallParameters();
        /// <summary>
        /// Names the help manager executable to run with the install or uninstall arguments above.
        /// </summary>
        public static readonly Dictionary<string, string> HelpManagerName = InitializeHelpManagerName();

        /// <summary>
        /// On a 64-bit OS the 32-bit registry view path under Wow6432Node is used. For example,
        /// formatting with "14.0" gives SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0\, with a
        /// trailing backslash so subkey names can be appended directly.
        /// </summary>
        private static string InitializeVsRegistryPath()
        {
            if (Environment.Is64BitOperatingSystem)
            {
                return @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\{0}\";
            }
            return @"SOFTWARE\Microsoft\VisualStudio\{0}\";
        }

        private static string InitializeAssemblyFoldersRegKey()
        {
            if (Environment.Is64BitOperatingSystem)
            {
                return @"SOFTWARE\Wow6432Node\Microsoft\.NETFramework\v4.5.2\AssemblyFoldersEx\Teradata Data Provider {0}.{1}";
            }
            return @"SOFTWARE\Microsoft\.NETFramework\v4.5.2\AssemblyFoldersEx\Teradata Data Provider {0}.{1}";
        }

        //For each version the registry path is <RootKey>Software\Microsoft\VisualStudio"VS Version"\
        //Valid values for VSVersion
        //for VS2005 -8.0, VS2008 -9.0, VS2010 -10.0,VS2012 -11.0,VS2013 -12.0, VS2015 -14.0
        //The first element has keys that are used to identify the visual studio version
        //The second element of each list element is the visual studio version used in registry path

        private static Dictionary<string, string> InitializeSupportedVersions()
        {
            // The dictionary and the list name the same keys; the loop walks the list, not the
            // dictionary, so removing entries while looping does not invalidate the enumeration.
            Dictionary<string, string> dict = new Dictionary<string, string>() { { "VS2015", "14.0" } };
            List<string> vsList = new List<string>(new string[] { "VS2015" });

            foreach (string vs in vsList)
            {
                // For "VS2015" this checks SOFTWARE\...\VisualStudio\14.0\Setup\VS and drops the
                // entry if that IDE is not found.
                if (!IsVisualStudioInstalled(string.Format(VsRegistryPath, dict[vs])))
                {
                    dict.Remove(vs);
                }
            }
            return dict;
        }

        private static Dictionary<string, string> InitializeUnsupportedVersions()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "VS2005", "8.0" }, {"VS2008","9.0"}, {"VS2010","10.0"},{"VS2012", "11.0"},{"VS2013", "12.0"}
            };
            // The list mirrors the dictionary keys so entries can be removed while iterating; a
            // key added to the dictionary but not the list would never be checked and would stay
            // in.
            List<string> vsList = new List<string>(new string[] { "VS2005", "VS2008", "VS2010", "VS2012", "VS2013" });
            foreach (string vs in vsList)
            {
                if (!IsVisualStudioInstalled(string.Format(VsRegistryPath, dict[vs])))
                {
                    dict.Remove(vs);
                }
            }
            return dict;
        }


        private static Dictionary<string, string> InitializeSupportedHelpVersions()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Chooses the 32-bit registry view path on a 64-bit OS, as InitializeVsRegistryPath
            // does.
            if (Environment.Is64BitOperatingSystem)
            {
                dict.Add("VS2015", @"SOFTWARE\Wow6432Node\Microsoft\Help\v2.2");
            }
            else
            {
                dict.Add("VS2015", @"SOFTWARE\Microsoft\Help\v2.2");
            }
            return dict;
        }


        private static Dictionary<string, string> InitializeHelpInstallParameters()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "VS2015","/silent /operation install /catalogname VisualStudio14 /locale en-us /sourceuri \"{0}\\helpcontentsetup.msha\""}
            };
            return dict;
        }

        private static Dictionary<string, string> InitializeHelpUnInstallParameters()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
           { "VS2015", "/silent /operation Uninstall /catalogname VisualStudio14 /locale en-us /vendor \"Teradata\" /productName \".NET Data Provider for Teradata\" /booklist \".NET Data Provider for Teradata\"" }
        };
            return dict;
        }

        private static Dictionary<string, string> InitializeHelpManagerName()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>() { { "VS2015", "HlpCtntMgr.exe" } };
            return dict;
        }

        /// <summary>
        /// Starts each process at the same time, then waits for all of them. Keys are executable
        /// paths and values are their arguments, so one executable can appear once per call.
        /// </summary>
        public void ExecuteAtCommandPrompt(Dictionary<string, string> processTasks, string workingDirectory)
        {
            Process[] processArray = new Process[processTasks.Count];
            int index = 0;
            foreach (string process in processTasks.Keys)
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.WorkingDirectory = workingDirectory;
                info.FileName = process;
                info.Arguments = processTasks[process];
                // The index only reaches processTasks.Count, so the array is filled exactly once
                // per key.
                processArray[index++] = Process.Start(info);
            }
            bool processCompleted;
            // Polls HasExited repeatedly, without pausing or a timeout, until every started
            // process has exited; the method returns only after that.
            do
            {
                processCompleted = true;
                index = 0;
                for (; index < processTasks.Count; index++)
                {
                    if (!processArray[index].HasExited)
                    {
                        processCompleted = false;
                    }
                }
            } while (!processCompleted);
        }

        /// <summary>
        /// Runs the tasks in the process's current directory.
        /// </summary>
        public void ExecuteAtCommandPrompt(Dictionary<string, string> tasks)
        {
            ExecuteAtCommandPrompt(tasks, Environment.CurrentDirectory);
        }

        /// <summary>
        /// Runs each detected IDE's executable with "/setup" so it rebuilds its configuration from
        /// the registry. The keys of the built dictionary are executable paths, so two versions
        /// sharing one path would make Add throw.
        /// </summary>
        public void RefreshVisualStudios(Dictionary<string, string> vsVersions)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (string vs in vsVersions.Keys)
            {
                string vsRegistryPath = string.Format(VsRegistryPath, vsVersions[vs]);
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegistryPath + @"Setup\VS"))
                {
                    // EnvironmentPath holds the IDE executable path; IsVisualStudioInstalled has
                    // already confirmed the file exists for versions kept in the static
                    // dictionaries.
                    dict.Add(regKey.GetValue("EnvironmentPath").ToString(), "/setup");
                }
            }

            ExecuteAtCommandPrompt(dict);
        }

        /// <summary>
        /// Refreshes the supported versions first, then the older ones; each call waits for its
        /// processes to finish.
        /// </summary>
        public void RefreshVisualStudios()
        {
            if (SupportedVersions.Count > 0)
            {
                RefreshVisualStudios(SupportedVersions);
            }
            if (UnsupportedVersions.Count > 0)
            {
                RefreshVisualStudios(UnsupportedVersions);
            }
        }

        /// <summary>
        /// Treats a version as installed only when Setup\VS exists under its path and its
        /// EnvironmentPath value names an existing file.
        /// </summary>
        private static bool IsVisualStudioInstalled(string vsRegPath)
        {
            RegistryKey regKey = null;
            try
            {
                regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"Setup\VS");
                if (!(File.Exists(regKey.GetValue("EnvironmentPath").ToString())))
                    return false;
            }
            catch (Exception)
            {
                // A missing key gives a null regKey, and a missing value gives a null value; the
                // resulting exception lands here and reports the version as not installed.
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so an opened key is
                // closed.
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Lists the 17 keys that Install creates, with parents placed before their children.
        /// </summary>
        private List<string> VSIntegrationRegistryKeys(string vsRegPath)
        {
            string dataProviderSupportedObjectsKey = @"DataProviders\{0f22d690-e46d-11da-99a1-00132016887f}\SupportedObjects";
            string dataSourcesSupportingProvidersKey = @"DataSources\{0f22d68f-e46d-11da-99a1-00132016887f}\SupportingProviders\{0f22d690-e46d-11da-99a1-00132016887f}";
            // Menus is not in this list; Install opens it without creating it, so it must already
            // exist under the version path.
            List<string> regList = new List<string>()
            {
                vsRegPath + @"DataProviders\{0f22d690-e46d-11da-99a1-00132016887f}",
                vsRegPath + @"DataProviders\{0f22d690-e46d-11da-99a1-00132016887f}\SupportedObjects",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataConnectionPromptDialog",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataConnectionProperties",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataConnectionSupport",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataConnectionUIControl",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataObjectIdentifierResolver",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataObjectSupport",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataSourceInformation",
                vsRegPath + dataProviderSupportedObjectsKey + @"\DataViewSupport",
                vsRegPath + @"DataSources\{0f22d68f-e46d-11da-99a1-00132016887f}",
                vsRegPath + @"DataSources\{0f22d68f-e46d-11da-99a1-00132016887f}\SupportingProviders",
                vsRegPath + dataSourcesSupportingProvidersKey,
                vsRegPath + @"InstalledProducts\TdVSPackage",
                vsRegPath + @"Packages\{0f22d68d-e46d-11da-99a1-00132016887f}",
                vsRegPath + @"Services\{0f22d68e-e46d-11da-99a1-00132016887f}",
                vsRegPath + @"AutoLoadPackages\{adfc4e64-0397-11d1-9f4e-00a0c911004f}"
            };
            return regList;
        }

        public Version GetLatestVersionInstalled()
        {
            Version latestVersionInstalled = new Version("00.00.00.00");
            System.Configuration.ConfigurationSection dataSection = System.Configuration.ConfigurationManager.OpenMachineConfiguration().GetSection("system.data");
            if (dataSection == null) return latestVersionInstalled;

            SectionInformation info = dataSection.SectionInformation;
            if (info == null) return latestVersionInstalled;

            XmlDocument xd = new XmlDocument();
            xd.PreserveWhitespace = true; // keep order of configuration
            xd.LoadXml(info.GetRawXml());
            XmlNodeList xnl = xd.GetElementsByTagName("DbProviderFactories");
            if (xnl.Count == 0) return latestVersionInstalled;

            // Searches every "add" element in the section, not only those inside
            // DbProviderFactories, and stops at the first with the provider's invariant name.
            XmlNodeList xnl2 = xd.GetElementsByTagName("add");
            for (int i = 0; i < xnl2.Count; i++)
            {
                if (xnl2[i].Attributes["invariant"] != null &&
                    "Teradata.Client.Provider" == xnl2[i].Attributes["invariant"].Value)
                {
                    // The type attribute is an assembly-qualified name whose Version part is
                    // parsed below.
                    var typeVal = xnl2[i].Attributes["type"].Value;
                    latestVersionInstalled = GetVersionInTypeAttribute(typeVal);
                    return latestVersionInstalled;
                }
            }

            return latestVersionInstalled;
        }

        private Version GetVersionInTypeAttribute(string typeAttribute)
        {
            int verIndex = typeAttribute.IndexOf("Version", StringComparison.OrdinalIgnoreCase);
            int index = typeAttribute.IndexOf("=", verIndex, StringComparison.OrdinalIgnoreCase);
            int commaIndex = typeAttribute.IndexOf(",", index, StringComparison.OrdinalIgnoreCase);
            return new Version(typeAttribute.Substring(index + 1, commaIndex - (index + 1)).Trim());
        }

        /// <summary>
        /// Builds the path of mscoree.dll registered as InprocServer32 for the package.
        /// </summary>
        public static string InprocServer32Location()
        {
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment"))
            {
                // The architecture is read from the machine environment key in the registry, not
                // from the current process's environment.
                var processorArchitecture = regKey.GetValue("PROCESSOR_ARCHITECTURE").ToString();
                string inprocServer32Location = Environment.GetEnvironmentVariable("WinDir") + @"\{0}\mscoree.dll";
                // On AMD64 the 32-bit copy in SysWOW64 is used, for example
                // C:\Windows\SysWOW64\mscoree.dll when WinDir is C:\Windows; otherwise system32 is
                // used.
                if ((processorArchitecture == "AMD64"))
                {
                    inprocServer32Location = string.Format(inprocServer32Location, "SysWOW64");
                }
                else
                {
                    inprocServer32Location = string.Format(inprocServer32Location, "system32");
                }
                return inprocServer32Location;
            }
        }

        //In this function we post the registry entries when the user integrates TD.NET Provider to
        //VS 2015 during the installation. this allows the user to view TD Objects in the VS
        //server explorer(through the values). These values determine the various items (tables,view,
        //procedures, database) shown in the server explorer
        public void Install(string installerVersion, string vsRegistryName)
        {
            // vsRegistryName is a registry version number such as "14.0", not a display name like
            // "VS2015".
            string vsRegPath = string.Format(VsRegistryPath, vsRegistryName);

            // Creates the keys first, because the OpenSubKey calls below open them for writing and
            // would return null if they did not exist.
            foreach (string registryKey in VSIntegrationRegistryKeys(vsRegPath))
            {
                using (Registry.LocalMachine.CreateSubKey(registryKey))
                {
                }
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"DataProviders\{0f22d690-e46d-11da-99a1-00132016887f}", true))
            {
                string tdProvider = ".NET Data Provider for Teradata";
                regKey.SetValue("", tdProvider, RegistryValueKind.String);
                // Description, DisplayName and ShortDisplayName are resource references built from
                // installerVersion, so the assembly of that exact version must be installable for
                // them to resolve.
                regKey.SetValue("Description",
                    "Provider_Description, Teradata.Client.Provider.StringTable, Teradata.Client.Provider, Version=" + installerVersion + ", Culture=neutral, PublicKeyToken=76b417ee2e04956c",
                    RegistryValueKind.String);
                regKey.SetValue("DisplayName",
                    "Provider_DisplayName, Teradata.Client.Provider.StringTable, Teradata.Client.Provider, Version=" + installerVersion + ", Culture=neutral, PublicKeyToken=76b417ee2e04956c",
                    RegistryValueKind.String);
                regKey.SetValue("FactoryService", "{0f22d68e-e46d-11da-99a1-00132016887f}", RegistryValueKind.String);
                regKey.SetValue("InvariantName", "Teradata.Client.Provider", RegistryValueKind.String);
                regKey.SetValue("ShortDisplayName",
                    "Provider_ShortDisplayName, Teradata.Client.Provider.StringTable, Teradata.Client.Provider, Version=" + installerVersion + ", Culture=neutral, PublicKeyToken=76b417ee2e04956c",
                    RegistryValueKind.String);
                regKey.SetValue("Technology", "{77AB9A9D-78B9-4ba7-91AC-873F5338F1D2}",
                    RegistryValueKind.String);
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"DataSources\{0f22d68f-e46d-11da-99a1-00132016887f}", true))
            {
                regKey.SetValue("", "Teradata Database", RegistryValueKind.String);
                regKey.SetValue("DefaultProvider", "{0f22d690-e46d-11da-99a1-00132016887f}", RegistryValueKind.String);
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"InstalledProducts\TdVSPackage", true))
            {
                regKey.SetValue("", "#100", RegistryValueKind.String);
                regKey.SetValue("LogoID", "#106", RegistryValueKind.String);
                regKey.SetValue("Package", "{0f22d68d-e46d-11da-99a1-00132016887f}", RegistryValueKind.String);
                // PID stores the installer version; UnInstall reads it to decide whether these
                // entries belong to the version being removed.
                regKey.SetValue("PID", installerVersion, RegistryValueKind.String);
                regKey.SetValue("ProductDetails", "#102", RegistryValueKind.String);
                regKey.SetValue("UseInterface", 1, RegistryValueKind.DWord);
            }

            // Opened without creating it, so a missing Menus key gives a null regKey and an
            // exception that the caller logs.
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"Menus", true))
            {
                regKey.SetValue("{0f22d68d-e46d-11da-99a1-00132016887f}", ", 1000, 1", RegistryValueKind.String);
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"Packages\{0f22d68d-e46d-11da-99a1-00132016887f}", true))
            {
                regKey.SetValue("", "Teradata.Client.VS.Data.TdVSPackage, Teradata.Client.VS, Version=" + installerVersion + ", Culture=neutral, PublicKeyToken=76b417ee2e04956c",
                    RegistryValueKind.String);
                regKey.SetValue("AllowsBackgroundLoad", 1, RegistryValueKind.DWord);
                regKey.SetValue("Assembly", "Teradata.Client.VS, Version=" + installerVersion + ", Culture=neutral, PublicKeyToken=76b417ee2e04956c", RegistryValueKind.String);
                regKey.SetValue("Class", "Teradata.Client.VS.Data.TdVSPackage", RegistryValueKind.String);
                regKey.SetValue("CompanyName", "Teradata", RegistryValueKind.String);
                regKey.SetValue("ID", 104, RegistryValueKind.DWord);
                // Computed per call from the registry and WinDir.
                regKey.SetValue("InprocServer32", InprocServer32Location(), RegistryValueKind.String);
                regKey.SetValue("MinEdition", "Standard", RegistryValueKind.String);
                regKey.SetValue("ProductName", "TdVSPackage", RegistryValueKind.String);
                regKey.SetValue("ProductVersion", installerVersion, RegistryValueKind.String);
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"Services\{0f22d68e-e46d-11da-99a1-00132016887f}", true))
            {
                regKey.SetValue("", "{0f22d68d-e46d-11da-99a1-00132016887f}", RegistryValueKind.String);
                regKey.SetValue("Name", "Teradata Provider Object Factory", RegistryValueKind.String);
                regKey.SetValue("IsAsyncQueryable", 1, RegistryValueKind.DWord);
            }

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"AutoLoadPackages\{adfc4e64-0397-11d1-9f4e-00a0c911004f}", true))
            {
                regKey.SetValue("{0f22d68d-e46d-11da-99a1-00132016887f}", 2, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Deletes the integration keys for one IDE version when their PID matches installerVersion
        /// or when ignoreVersion is true.
        /// </summary>
        public void UnInstall(string installerVersion, string vsRegistryName, bool ignoreVersion)
        {
            string vsRegPath = string.Format(VsRegistryPath, vsRegistryName);
            // Starts equal to installerVersion, so if PID cannot be read the comparison below
            // succeeds and removal goes ahead.
            string pid = installerVersion;
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"InstalledProducts\TdVSPackage"))
                {
                    pid = regKey.GetValue("PID").ToString();
                }
            }
            catch (Exception)
            {
                //ignore
            }

            if ((installerVersion == pid) || ignoreVersion)
            {
                List<string> regList = new List<string>();
                // Deleting these five trees also removes the children Install created beneath
                // them, such as SupportedObjects and SupportingProviders.
                regList.Add(vsRegPath + @"DataProviders\{0f22d690-e46d-11da-99a1-00132016887f}");
                regList.Add(vsRegPath + @"DataSources\{0f22d68f-e46d-11da-99a1-00132016887f}");
                regList.Add(vsRegPath + @"InstalledProducts\TdVSPackage");
                regList.Add(vsRegPath + @"Packages\{0f22d68d-e46d-11da-99a1-00132016887f}");
                regList.Add(vsRegPath + @"Services\{0f22d68e-e46d-11da-99a1-00132016887f}");
                foreach (string reg in regList)
                {
                    try
                    {
                        // Errors for one tree, such as a key that does not exist, are ignored so
                        // the remaining trees are still deleted.
                        Registry.LocalMachine.DeleteSubKeyTree(reg);
                    }
                    catch (Exception)
                    {
                        //ignore exception
                    }
                }
                try
                {
                    // The Menus entry is a value on a shared key, so only the value is deleted and
                    // the key itself is kept.
                    using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(vsRegPath + @"Menus", true))
                    {
                        regKey.DeleteValue("{0f22d68d-e46d-11da-99a1-00132016887f}");
                    }
                }
                catch (Exception)
                {
                    //ignore exception
                }
            }
        }

        /// <summary>
        /// Creates a chain of nested keys under HKLM SOFTWARE, or under its Wow6432Node when
        /// is64Bit is true.
        /// </summary>
        public void CreateNestedRegistry(string[] registryEntry, bool is64Bit)
        {
            string regPath = "SOFTWARE";
            if (is64Bit)
                regPath = @"SOFTWARE\Wow6432Node";
            for (int entryLen = 0; entryLen < registryEntry.Length; ++entryLen)
            {
                // The path grows one segment per entry; for example, {"A","B"} with is64Bit
                // creates SOFTWARE\Wow6432Node\A and then SOFTWARE\Wow6432Node\A\B.
                regPath = regPath + @"\" + registryEntry[entryLen];
                using (Registry.LocalMachine.CreateSubKey(regPath))
                {
                    //Registry is created
                }
            }
        }
    }
}
