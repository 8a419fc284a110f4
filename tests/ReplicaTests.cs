/*
 * Integration tests that drive the running sync service through its control console and check both
 * the copied files and the notifications it sends. AddLocalPair is the shared setup. It fetches
 * the configuration, adds an original and its replica that name each other's tag and point at the
 * service's own listener on loopback, and sends the configuration back. LogCollector subscribes to
 * the service's messages so a test can wait for a given text after starting a sync. Some tests
 * call AddLocalPair again only to switch a feature back off in the shared configuration, because
 * the same service serves every test in the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Replica;
using Sunny;
using Sunny.TinyRPC;
using Sunny.TraceNotification;
using Xunit;

public class ReplicaTests
{
	/// <summary>What a LogGetterClient hands on, as the tool's Logger receives it.</summary>
	public class LogCollector
	{
		/// <summary>
		/// Filled by the Logger callback on another thread, which takes the lock on this list
		/// before adding.
		/// </summary>
		public readonly List<NotificationMessage> Messages = new List<NotificationMessage>();

		public LogCollector()
		{
			LogGetterClient client = new LogGetterClient();
			client.Connect(new ConnectionInfo("127.0.0.1", TestEnv.ControlPort), "RemoteLogGetter");
			// The Logger is kept in no variable; it is created only to hook the callback onto the
			// connected client.
			new Logger(client, m => { lock (Messages) Messages.Add(m); });
			// Gives the subscription time to take hold before the test starts a sync.
			Thread.Sleep(200);
		}

		/// <summary>
		/// Returns the first collected text containing pText, or null after TestEnv.WaitFor's
		/// 20-second default. Each poll searches the whole list from the start, so a match left
		/// from an earlier sync also counts; tests clear Messages between syncs for this reason.
		/// </summary>
		public string WaitFor(string pText)
		{
			string found = null;
			TestEnv.WaitFor(() => { lock (Messages) found = Messages.Select(m => m.Text).FirstOrDefault(t => t != null && t.Contains(pText)); return found != null; });
			return found;
		}
	}

	/// <summary>
	/// Returns { source, destination }. The replica's tag is pTag + "_replica". The original has
	/// both Active and its schedule off; the replica has only its schedule off. "skip" is excluded
	/// on both projects.
	/// </summary>
	public static string[] AddLocalPair(string pTag, Action<Configuration> pEdit = null)
	{
		string source = TestEnv.NewFolder(pTag + "-src"), destination = TestEnv.NewFolder(pTag + "-dst");
		MCClient client = TestEnv.Console();
		Configuration config = client.GetConfiguration();
		DirectoryProject original = new DirectoryProject(), replica = new DirectoryProject();
		original.Tag = pTag;
		original.Path = source;
		original.Active = false;
		original.Task.Active = false;
		replica.Tag = pTag + "_replica";
		replica.Path = destination;
		replica.Task.Active = false;
		foreach (DirectoryProject p in new[] { original, replica })
		{
			p.ExcludablePaths.Add("skip");
			p.OriginalAddress.ServerIp = "127.0.0.1";
			p.OriginalAddress.ServerPort = config.ListenerPort;
		}
		original.OriginalAddress.Tag = replica.Tag;
		replica.OriginalAddress.Tag = original.Tag;
		config.ProjectCollection.Add(original);
		config.ProjectCollection.Add(replica);
		// The edit sees the whole fetched configuration, so it can change projects added by
		// earlier tests, not only this pair.
		if (pEdit != null) pEdit(config);
		client.SetConfiguration(config);
		return new[] { source, destination };
	}

	static void Write(string pFolder, string pName, string pText)
	{
		string path = Path.Combine(pFolder, pName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, pText);
	}

	[Fact]
	public void LocalPairSyncsThroughTheControlConsole()
	{
		string[] folders = AddLocalPair("pair");
		string src = folders[0], dst = folders[1];
		Assert.Contains("pair_replica", File.ReadAllText(Path.Combine(TestEnv.Folder, "Configuration.xml")));
		Assert.NotNull(TestEnv.Console().GetConfiguration().GetProjectByTag("pair_replica"));
		Write(src, "a.txt", "new a");
		Write(src, "sub/deep/c.txt", "c");
		Directory.CreateDirectory(Path.Combine(src, "empty"));
		Write(src, "skip/x.txt", "not copied");
		Write(dst, "a.txt", "older a");
		Write(dst, "old.txt", "deleted");
		Write(dst, "olddir/inner/y.txt", "deleted");
		Write(dst, "skip/local.txt", "kept");

		LogCollector log = new LogCollector();
		MCClient client = TestEnv.Console();
		client.Sync("pair_replica");
		Assert.NotNull(log.WaitFor("pair_replica: synchronization finished"));
		Assert.Contains("pair_replica: synchronization started", log.WaitFor("pair_replica: synchronization started"));
		// The counts fit treating folders as entries. The 5 updates are a.txt, sub, sub/deep,
		// sub/deep/c.txt and empty. The 4 deletions are old.txt, olddir, olddir/inner and
		// olddir/inner/y.txt. Neither count includes anything under skip.
		Assert.NotNull(log.WaitFor("pair_replica: 5 to update, 4 to delete"));
		Assert.True(TestEnv.WaitFor(() => log.Messages.OfType<NMProgress>().Any(m => m.Tag == "pair_replica" && m.Progress == 100)));

		Assert.Equal("new a", File.ReadAllText(Path.Combine(dst, "a.txt")));
		Assert.Equal("c", File.ReadAllText(Path.Combine(dst, "sub/deep/c.txt")));
		Assert.True(Directory.Exists(Path.Combine(dst, "empty")));
		Assert.False(File.Exists(Path.Combine(dst, "old.txt")));
		Assert.False(Directory.Exists(Path.Combine(dst, "olddir")));
		Assert.Equal("kept", File.ReadAllText(Path.Combine(dst, "skip/local.txt")));
		Assert.False(File.Exists(Path.Combine(dst, "skip/x.txt")));

		byte[] protocol = client.GetProtocol("pair_replica", 0);
		// The protocol arrives as UTF-8 text followed by 8 bytes. Those bytes are an Int64 holding
		// the protocol file's last-write time in ticks, checked on the next line.
		string text = Encoding.UTF8.GetString(protocol, 0, protocol.Length - 8);
		Assert.Equal(File.GetLastWriteTime(Path.Combine(TestEnv.Folder, "Protocol", "pair_replica.0")).Ticks, BitConverter.ToInt64(protocol, protocol.Length - 8));
		// Cuts out the section from the "Deleted:" header up to the "Replaced:" header.
		string deleted = text.Substring(text.IndexOf("Deleted:"), text.IndexOf("Replaced:") - text.IndexOf("Deleted:"));
		Assert.Contains(Path.Combine(dst, "old.txt"), deleted);
		Assert.Contains(Path.Combine(dst, "olddir"), deleted);
		Assert.Contains(Path.Combine(dst, "a.txt"), text.Substring(text.IndexOf("Replaced:")));
		Assert.DoesNotContain("skip", text);
		// A tag with relative path segments gets null instead of reaching a file through the
		// Protocol folder.
		Assert.Null(client.GetProtocol("../Protocol/pair_replica", 0));

		// unchanged: nothing to fetch; then one changed file is replaced and the protocol rolls
		log.Messages.Clear();
		client.Sync("pair_replica");
		Assert.NotNull(log.WaitFor("pair_replica: 0 to update, 0 to delete"));
		Assert.NotNull(log.WaitFor("pair_replica: synchronization finished"));
		Write(src, "sub/deep/c.txt", "changed c");
		log.Messages.Clear();
		client.Sync("pair_replica");
		Assert.NotNull(log.WaitFor("pair_replica: 1 to update, 0 to delete"));
		Assert.NotNull(log.WaitFor("pair_replica: synchronization finished"));
		Assert.Equal("changed c", File.ReadAllText(Path.Combine(dst, "sub/deep/c.txt")));
		// A protocol at index 1 exists only once the first sync's protocol has been moved up by a
		// later run.
		Assert.NotNull(client.GetProtocol("pair_replica", 1));
	}

	[Fact]
	public void UnknownRemoteTagFailsWithoutHangingTheOrigin()
	{
		// The replica asks its original for a tag that no project has.
		string[] folders = AddLocalPair("lost", c => c.GetProjectByTag("lost_replica").OriginalAddress.Tag = "nowhere");
		LogCollector log = new LogCollector();
		TestEnv.Console().Sync("lost_replica");
		Assert.Contains("the original has no project with this tag", log.WaitFor("lost_replica: synchronization failed"));

		// a peer that hangs up in the middle of a command does not hold the origin's worker either
		using (TcpClient peer = new TcpClient("127.0.0.1", TestEnv.ListenerPort))
			peer.GetStream().Write(Encoding.ASCII.GetBytes("US"), 0, 2);
		// the origin's only worker is free again: a good pair still syncs
		string[] good = AddLocalPair("after");
		// TestEnv sets ThreadPoolAmount to 1, so this sync can finish only if the hung-up peer
		// released the single worker.
		Write(good[0], "f.txt", "f");
		TestEnv.Console().Sync("after_replica");
		Assert.NotNull(log.WaitFor("after_replica: synchronization finished"));
		Assert.True(File.Exists(Path.Combine(good[1], "f.txt")));
	}

	[Fact]
	public void CheckedMailDeliveryReachesSmtpWithTheProtocol()
	{
		// A minimal SMTP server on a free loopback port. It takes one connection and answers 250
		// to every command. It keeps the DATA lines up to a lone "." and stops at QUIT.
		TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
		smtp.Start();
		string mail = null;
		Thread server = new Thread(() =>
		{
			using (TcpClient c = smtp.AcceptTcpClient())
			{
				StreamReader reader = new StreamReader(c.GetStream());
				StreamWriter writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
				writer.WriteLine("220 test");
				StringBuilder data = new StringBuilder();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("DATA")) { writer.WriteLine("354 go"); while ((line = reader.ReadLine()) != ".") data.AppendLine(line); writer.WriteLine("250 ok"); mail = data.ToString(); }
					else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
					else writer.WriteLine("250 ok");
				}
			}
		});
		server.Start();
		string[] folders = AddLocalPair("mailed", c =>
		{
			c.SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port;
			// Checks the mail delivery for the "synchronization finished" notification.
			c.NotificationConfig.FinishSynchronization.DeliveryTypeList.First(d => d.Delivery is NMMail).Checked = true;
		});
		Write(folders[0], "m.txt", "m");
		TestEnv.Console().Sync("mailed_replica");
		// The server thread ends only after it has handled QUIT, so a successful join means the
		// whole mail went through.
		Assert.True(server.Join(30000));
		smtp.Stop();
		// Unchecks mail delivery again in the shared configuration; the "unmailed" pair is only
		// the carrier for the edit.
		AddLocalPair("unmailed", c => c.NotificationConfig.FinishSynchronization.DeliveryTypeList.First(d => d.Delivery is NMMail).Checked = false);
		Assert.Contains("mailed_replica: synchronization finished", mail);
		// The attached protocol is named after the replica's tag with revision 0.
		Assert.Contains("filename=mailed_replica.0", mail);
	}

	[Fact]
	public void PeriodicTaskStartsASyncByItself()
	{
		string[] folders = AddLocalPair("timed", c =>
		{
			DirectoryProject replica = c.GetProjectByTag("timed_replica");
			replica.Task.Active = true;
			replica.Task.Interval = TimeSpan.FromSeconds(2);
		});
		Write(folders[0], "t.txt", "t");
		// No Sync call is made here: the file can arrive only through the 2-second schedule.
		Assert.True(TestEnv.WaitFor(() => File.Exists(Path.Combine(folders[1], "t.txt"))));
		// Turns the timed replica's schedule off so it stops syncing during later tests.
		AddLocalPair("untimed", c => c.GetProjectByTag("timed_replica").Task.Active = false);
	}

	[Fact]
	public void DownReportZipsConfiguration()
	{
		// Create returns the path of the zip it wrote.
		string zip = DownReport.Create();
		using (Ionic.Zip.ZipFile file = Ionic.Zip.ZipFile.Read(zip))
			Assert.Contains(file.EntryFileNames, n => n.EndsWith("Configuration.xml"));
	}
}
