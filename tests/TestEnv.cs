using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Sunny;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One working folder for the whole run: the programs keep Settings, Localization and the
/// configuration in process-wide singletons.
/// </summary>
static class TestEnv
{
	public static readonly string Folder;
	public static readonly int ControlPort;

	static TestEnv()
	{
		Folder = Path.Combine(Path.GetTempPath(), "winsync-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
		Settings settings = new Settings();
		settings.WorkingFolder = Folder;
		Settings.SetInstance(settings);
		ControlPort = FreePort();
		Sunny.TinyRPC.TrpcChannel.Listen(ControlPort);
		WaitFor(() => { try { new System.Net.Sockets.TcpClient("127.0.0.1", ControlPort).Close(); return true; } catch { return false; } });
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
