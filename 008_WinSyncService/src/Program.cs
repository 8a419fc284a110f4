using System;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;

namespace WinSyncService {
	internal class Program {

		/// <summary>
		/// C типичным вызовом консольного приложения из .NET весьма затруднительно обнаружить, 
		/// что приложение запускается из шаблона Windows Forms Application или Windows сервиса,
		/// также работающего в среде C# .NET.
		/// В рамках данного приложения я выбрал самый простой способ проверки:
		/// если стандартный поток ввода равен StreamReader.Null, то StartedBySCM возвращает true.
		/// </summary>

		private static bool StartedBySCM() {
			// Under the service control manager the process has no console, so standard input is
			// StreamReader.Null; a console run with redirected-away input would also be taken for
			// a service.
			return (Console.In == StreamReader.Null);
		}

		/// <summary>
		/// The main entry point for the process
		/// </summary>

		private static void Main(string[] args) {
			// The same flag drives both the run mode and whether the instance writes to the event
			// log.
			bool AsService = StartedBySCM();
			var WinService = new WinSyncServiceClass(AsService);
			if (AsService)
				ServiceBase.Run(WinService);
			else
				WinService.CommonEntry();
		}
	}
}
