using System.ComponentModel;
using System.Configuration.Install;

namespace Teradata.Client.Provider.Install
{
    /// <summary>
    /// The installer an install tool finds in this assembly; it runs the design-time integration.
    /// </summary>
    [RunInstaller(true)]
    public sealed class TdVSInstaller : Installer
    {
        public TdVSInstaller()
        {
            this.Installers.Add(new TdVSIntegrationInstaller());
        }
    }
}
