using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Sunny;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One working folder and one SyncService on loopback ports for the whole run; the tests play the
/// tool's part. The programs keep Settings, Localization and the configuration in singletons.
/// </summary>
static class TestEnv
{
	public static readonly string Folder;
	public static readonly int ControlPort, ListenerPort;

	public static Replica.MCClient Console()
	{
		Replica.MCClient client = new Replica.MCClient();
		client.Connect(new Sunny.TinyRPC.ConnectionInfo("127.0.0.1", ControlPort), "ControlConsole");
		return client;
	}

	static TestEnv()
	{
		Folder = Path.Combine(Path.GetTempPath(), "winsync-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
		ServiceHost.UseFolder(Folder, "test.log");
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Local.xml"), Path.Combine(Folder, "Local.xml"));
		Replica.Configuration.CreateDefault();
		Replica.Configuration.Instance.ListenerPort = ListenerPort = FreePort();
		Replica.Configuration.Instance.ControlPort = ControlPort = FreePort();
		Replica.Configuration.Instance.ThreadPoolAmount = 1;
		Replica.Configuration.Save();
		// the service runs in a process of its own, ServiceHost, which ends with the test run
		ProcessStartInfo start = new ProcessStartInfo("mono", "--debug \"" + typeof(TestEnv).Assembly.Location + "\" \"" + Folder + "\"");
		start.UseShellExecute = false;
		start.RedirectStandardInput = true;
		Process service = Process.Start(start);
		AppDomain.CurrentDomain.DomainUnload += delegate { if (!service.HasExited) service.Kill(); };
		WaitFor(() => { try { new TcpClient("127.0.0.1", ControlPort).Close(); return true; } catch { return false; } });
	}

	public static string NewFolder(string pName)
	{
		string path = Path.Combine(Folder, pName + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
		Directory.CreateDirectory(path);
		return path;
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static bool WaitFor(Func<bool> pCondition, int pSeconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(pSeconds);
		while (!pCondition())
		{
			if (DateTime.Now > end) return false;
			System.Threading.Thread.Sleep(50);
		}
		return true;
	}
}

/// <summary>
/// The service's process for the tests: the test assembly started with the working folder.
/// </summary>
static class ServiceHost
{
	static void Main(string[] args)
	{
		UseFolder(args[0], "service.log");
		// behind the licence check: the service's own start, as WinSyncServiceClass does it
		new Replica.SyncService();
		Console.In.ReadToEnd();
		Environment.Exit(0);
	}

	public static void UseFolder(string pFolder, string pLog)
	{
		Settings settings = new Settings();
		settings.WorkingFolder = pFolder;
		Settings.SetInstance(settings);
		log4net.Appender.FileAppender debugLog = new log4net.Appender.FileAppender();
		debugLog.File = Path.Combine(pFolder, pLog);
		debugLog.Layout = new log4net.Layout.PatternLayout("%date [%thread] %-5level %logger - %message%newline");
		debugLog.ActivateOptions();
		log4net.Config.BasicConfigurator.Configure(debugLog);
	}
}
