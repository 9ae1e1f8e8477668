// Stand-in for the Windows install tool (installutil), run under Mono. Mono's own installutil hands
// the installers no /Name=Value parameters (and its InstallContext turns "YES" into "true"), so this
// host does what the install tool does: it loads the assembly, creates each [RunInstaller(true)]
// installer, gives it a context holding the parameters as written, and runs Install then Commit,
// or Uninstall with /u. Mono's Installer base class doesn't run the installers an installer holds,
// so the host walks them itself. Messages the installers log go to the console.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

internal static class Program
{
    private static int Main(string[] args)
    {
        bool uninstall = false;
        string assemblyPath = null;
        InstallContext context = new InstallContext(null, new[] { "LogtoConsole=true" });
        foreach (string arg in args)
        {
            if (arg == "/u" || arg == "/uninstall")
                uninstall = true;
            else if (arg.StartsWith("/") && arg.Contains("="))
                context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
            else
                assemblyPath = arg;
        }
        if (assemblyPath == null)
        {
            Console.Error.WriteLine("usage: InstallTool [/u] [/Name=Value ...] assembly");
            return 2;
        }
        foreach (Type type in Assembly.LoadFrom(assemblyPath).GetTypes())
        {
            RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
                continue;
            Installer installer = (Installer)Activator.CreateInstance(type);
            IDictionary state = new Hashtable();
            Console.WriteLine((uninstall ? "Uninstalling " : "Installing ") + type.FullName);
            if (uninstall)
            {
                Run(installer, context, i => i.Uninstall(state));
            }
            else
            {
                Run(installer, context, i => i.Install(state));
                Run(installer, context, i => i.Commit(state));
            }
        }
        return 0;
    }

    private static void Run(Installer installer, InstallContext context, Action<Installer> step)
    {
        installer.Context = context;
        step(installer);
        foreach (Installer child in installer.Installers)
            Run(child, context, step);
    }
}
