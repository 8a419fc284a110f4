using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;

namespace WinSyncService {
	// Specify RunInstaller attribute.
	[System.ComponentModel.RunInstaller(true)]

	// Derive from the System.Configuration.Install.Installer class.
	public class WinSyncServiceInstaller : System.Configuration.Install.Installer {
		public WinSyncServiceInstaller() {
			// The event source must be registered at install time, because creating a source needs
			// rights the running service may not have. It is the source WinSyncServiceClass writes to.
			EventLogInstaller installer1 = new EventLogInstaller();
			installer1.Source = "SyncService";
			installer1.Log = "Application";

			// Create an instance of a ServiceProcessInstaller.
			ServiceProcessInstaller ProcessInstaller = new ServiceProcessInstaller();

			// Create an instance of a ServiceInstaller.
			ServiceInstaller ServiceInstaller = new ServiceInstaller();

			// Set the privileges.
			ProcessInstaller.Account = ServiceAccount.LocalSystem;

			// Set the service start mode
			ServiceInstaller.StartType = ServiceStartMode.Automatic;

			// Install and uninstall both look the service up by ServiceName.
			ServiceInstaller.ServiceName = "DrametiaSyncService";
			ServiceInstaller.DisplayName = "Drametia SyncService";
			// Add installers to collection.
			Installers.Add(installer1);
			// The process installer must be in the collection along with the service installer,
			// since it supplies the account the service runs under.
			Installers.Add(ProcessInstaller);
			Installers.Add(ServiceInstaller);
		}
	}
}
