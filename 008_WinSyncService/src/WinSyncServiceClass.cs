/*
 * Runs the sync service either under the Service Control Manager or from the console, as chosen by
 * the flag passed to the constructor. OnStart and console mode both go through CommonEntry, which
 * configures logging, checks the license and only then creates SyncService. Event log entries are
 * written only in service mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Replica;
using Sunny;
using Sunny.License;

 using log4net;
 using log4net.Config;

namespace WinSyncService {
	public class WinSyncServiceClass : ServiceBase {
		SyncService Service;
// Флаг AsService говорит, что программа устанавливается или запускается из SCM.
// Если AsService = false, значит программа запущена из командной строки, 
// в этом случае записи в журнал событий Windows не выполняются.

		 private bool AsService;
		 private static readonly ILog _log = LogManager.GetLogger(typeof(WinSyncServiceClass));

		 private static void InitLog() {

			FileInfo configFile = new FileInfo(Settings.Instance.WorkingFolder + "\\Logging.xml");
			if (configFile.Exists) {
				// Any failure here is swallowed, so the service keeps running with log4net left
				// unconfigured.
				try {
					log4net.ThreadContext.Properties["LogPath"] = Settings.Instance.WorkingFolder + @"\Log\SyncService.log";
					XmlConfigurator.ConfigureAndWatch(configFile);
					_log.Info("Конфигурирование log4net окончено");
				}
				catch {
				}
			}
		 }

		public WinSyncServiceClass(bool pAsService) {
			AsService = pAsService;
			if (AsService) EventLog.WriteEntry("SyncService", "Constructor");
		}
		
		public void CommonEntry() {
			if (AsService) EventLog.WriteEntry("SyncService", "Start");
			
	// Сделать рабочей текущую папку запущенного процесса
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);

			// Runs after the current directory is set, so logging is configured before the license
			// messages below are logged.
			InitLog();
			
			LicenseCheck License = new LicenseCheck();
			// A Checked value of -1 skips the license branch, 0 stops before SyncService is
			// created, and any other value is logged as the days left.
			if (License.Checked != -1) {
			 if (License.Checked == 0) {
				Thread.Sleep(5000);
				if (AsService) EventLog.WriteEntry("SyncService", "Trial period has been expired!");
				_log.Fatal("Trial period has been expired!"); 				
			 return; }

			 if (AsService) EventLog.WriteEntry("SyncService", string.Format("Before trial expiration {0} days", License.Checked));
			 _log.Fatal(string.Format("Before trial expiration {0} days",License.Checked)); 
			}


			Service = new SyncService();
		}

		protected override void OnStart(string[] args) {
			CommonEntry();
		}

		protected override void OnStop() {
			if (AsService) EventLog.WriteEntry("SyncService", "Stop");	
		}
	}
}
