/*
 * Installs or removes the Windows service from the command line. Main picks the action from the
 * first argument. Each path builds an installer context whose assemblypath points at
 * WinSyncService.exe in the application base directory, and hands that context to every child
 * installer before running. Installing also commits and starts the service, and rolls back if any
 * exception is thrown.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;

namespace WinSyncService
{
    class Program
    {
        private static void InstallService()
        {
            using (WinSyncServiceInstaller inst = new WinSyncServiceInstaller())
            {
                System.Collections.IDictionary state = new System.Collections.Hashtable();
                try
                {
                    inst.Context = new InstallContext();
                    inst.Context.Parameters.Add("assemblypath",
                        AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "WinSyncService.exe");

                    // Each child installer has its own Context, so this copy lets every one of
                    // them see the same assemblypath.
                    foreach (Installer installer in inst.Installers)
                    {
                        installer.Context = inst.Context;
                    }

                    inst.Install(state);
                    // Commit takes the same state dictionary that Install filled in.
                    inst.Commit(state);

                    ServiceController controller = new ServiceController("DrametiaSyncService");
                    controller.Start();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Rollback uses whatever Install had recorded in state before the failure.
                    inst.Rollback(state);
                }
            }
        }
        private static void RemoveService()
        {
            using (WinSyncServiceInstaller inst = new WinSyncServiceInstaller())
            {
                try
                {
                    inst.Context = new InstallContext();
                    inst.Context.Parameters.Add("assemblypath",
                        AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "WinSyncService.exe");

                    foreach (Installer installer in inst.Installers)
                    {
                        installer.Context = inst.Context;
                    }

                    // No saved state is passed, so uninstalling relies only on the context set up
                    // above.
                    inst.Uninstall(null);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        static void Main(string[] args)
        {
            // If there are no arguments, or the first one is neither flag, nothing happens.
            if (args.Length > 0)
            {
                if (args[0] == "-install")
                    InstallService();
                else if (args[0] == "-remove")
                    RemoveService();
            }
        }
    }
}
