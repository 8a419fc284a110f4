/*
 * Tests of the Sunny library parts used by the service and the tool: the message queue and its
 * tokens, the scheduler and the periodic task's time window, localization from Local.xml, file
 * revision rolling, the file container format, length-prefixed network messages, and a TinyRPC
 * call end to end. Tests that change a singleton undo their change in finally, such as releasing
 * tokens, removing the periodic task or reloading localization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Sunny;
using Sunny.MQ;
using Sunny.TinyRPC;
using Xunit;

public class SunnyTests
{
	[Fact]
	public void MessageQueueGetTakesPeekSharesAndFiltersHold()
	{
		// Sent before any token exists, so no token created below receives it.
		MessageQueue.Instance.Send("before");
		MQToken worker1 = MessageQueue.Instance.CreateToken("w1"), worker2 = MessageQueue.Instance.CreateToken("w2");
		MQToken reader1 = MessageQueue.Instance.CreateToken("r1"), reader2 = MessageQueue.Instance.CreateToken("r2");
		// Every token filters on string, so the int sent next is passed over.
		foreach (MQToken t in new[] { worker1, worker2, reader1, reader2 }) t.Filter.Add(typeof(string), null);
		try
		{
			MessageQueue.Instance.Send(1);
			MessageQueue.Instance.Send("first");
			Assert.Equal("first", MessageQueue.Instance.Get(worker1));
			MessageQueue.Instance.Send("second");
			// the first message went to one worker only, and nothing sent before a token reaches it
			Assert.Equal("second", MessageQueue.Instance.Get(worker2));
			MessageQueue.Instance.Send("shared");
			Assert.Equal("shared", MessageQueue.Instance.Peek(reader1));
			// Peek leaves the message in place, so both readers see the same "shared".
			Assert.Equal("shared", MessageQueue.Instance.Peek(reader2));
		}
		finally
		{
			foreach (MQToken t in new[] { worker1, worker2, reader1, reader2 }) MessageQueue.Instance.ReleaseToken(t);
		}
	}

	[Fact]
	public void MessageQueueGetWaitsForTheMessage()
	{
		MQToken token = MessageQueue.Instance.CreateToken("waiting");
		token.Filter.Add(typeof(string), null);
		object got = null;
		// Get blocks on its own thread. The 200 ms sleep makes the Send come after Get has started
		// waiting.
		Thread reader = new Thread(() => got = MessageQueue.Instance.Get(token));
		reader.Start();
		Thread.Sleep(200);
		MessageQueue.Instance.Send("late");
		Assert.True(reader.Join(5000));
		Assert.Equal("late", got);
		MessageQueue.Instance.ReleaseToken(token);
	}

	[Fact]
	public void ShedullerRunsOnceTaskOnceAndPeriodicTaskAgain()
	{
		int once = 0, periodic = 0;
		RunOnceShedullerTask single = new RunOnceShedullerTask();
		single.Label = "once";
		single.NextTime = DateTime.Now.AddMilliseconds(300);
		single.Action = () => once++;
		PeriodicShedullerTask repeated = new PeriodicShedullerTask();
		repeated.Label = "periodic";
		repeated.Interval = TimeSpan.FromMilliseconds(400);
		repeated.Action = () => periodic++;
		Sheduller.Instance.Add(single);
		Sheduller.Instance.Add(repeated);
		// a task whose time has passed runs at once, and so does one due at the same time as another
		int late = 0;
		// -1000 ms is already past. 300 reuses single.NextTime exactly, so two tasks fall due at
		// the same instant.
		foreach (int ms in new[] { -1000, 300 })
		{
			RunOnceShedullerTask due = new RunOnceShedullerTask();
			due.NextTime = ms < 0 ? DateTime.Now.AddMilliseconds(ms) : single.NextTime;
			due.Action = () => late++;
			Sheduller.Instance.Add(due);
		}
		try
		{
			// Waits up to 10 seconds for three periodic runs. By then the run-once task has run
			// exactly once, and each of the two extra tasks once, giving late = 2.
			Assert.True(TestEnv.WaitFor(() => periodic >= 3, 10));
			Assert.Equal(1, once);
			Assert.Equal(2, late);
		}
		finally
		{
			Sheduller.Instance.Remove(repeated);
		}
	}

	[Fact]
	public void PeriodicTaskNextTimeKeepsToItsWindow()
	{
		PeriodicShedullerTask task = new PeriodicShedullerTask();
		task.LastTime = DateTime.Now.AddMinutes(-25);
		// With the defaults the period is 30 minutes: last run 25 minutes ago, next slot 5 minutes
		// from now.
		Assert.Equal(task.LastTime.AddMinutes(30), task.NextTime);

		// a slot past the window end moves to tomorrow's start
		task.ToTime = TimeSpan.Zero;
		// With the window ending at 00:00, any slot later today is past its end, and the expected
		// slot is 00:00 tomorrow.
		Assert.Equal(DateTime.Today.AddDays(1), task.NextTime);

		// a slot before the window start moves to today's start
		task.FromTime = task.ToTime = TimeSpan.FromDays(1) - TimeSpan.FromTicks(1);
		Assert.Equal(DateTime.Today + task.FromTime, task.NextTime);

		// a slot on a later day before the window start moves to that day's start, not back to today's
		task.FromTime = TimeSpan.FromHours(3);
		task.LastTime = DateTime.Now;
		// The interval makes LastTime + Interval exactly 01:00 tomorrow. With FromTime at 03:00,
		// the expected slot is 03:00 tomorrow.
		task.Interval = DateTime.Today.AddDays(1).AddHours(1) - task.LastTime;
		Assert.Equal(DateTime.Today.AddDays(1).AddHours(3), task.NextTime);
	}

	[Fact]
	public void LocalizationReadsTerminsAndMacrosFromLocalXml()
	{
		string file = Path.Combine(TestEnv.NewFolder("local"), "Local.xml");
		// Each Storage holds one termin and one Entries element for each culture.
		File.WriteAllText(file, "<Localization><Culture>en</Culture>"
			+ "<Storage Termin=\"Hello\"><Entries Culture=\"en\" Value=\"Hello, {Name}!\" /><Entries Culture=\"ru\" Value=\"Привет, {Name}!\" /></Storage>"
			+ "</Localization>");
		Localization.Load(file);
		try
		{
			Assert.Equal("Hello, {Name}!", Localization.Instance["Hello"]);
			// A termin with no storage comes back as the key itself.
			Assert.Equal("Missing", Localization.Instance["Missing"]);
			// {Name} is replaced by the dictionary value under the same key.
			Assert.Equal("Hello, Anna!", Localization.Instance.MacroLocalize("Hello", new Dictionary<string, string> { { "Name", "Anna" } }));
			Localization.Instance.Culture = "ru";
			Assert.Equal("Привет, {Name}!", Localization.Instance["Hello"]);

			// a control's texts, its children's too, fill the storage when that is allowed
			Panel panel = new Panel();
			panel.Controls.Add(new Button { Name = "buttonGo", Text = "Поехали" });
			// The true argument allows storing texts. The button's text is stored under its Name
			// and read back in the current culture, ru.
			Localization.Instance.LocalizeControl(panel, true);
			Assert.Equal("Поехали", Localization.Instance["buttonGo"]);
		}
		finally
		{
			Localization.Reload();
		}
	}

	[Fact]
	public void FileRollerMovesEachRevisionUp()
	{
		string folder = TestEnv.NewFolder("roll");
		// FullName is the current file, and 2 revisions are kept. After Roll, .1 holds the former
		// current file and .2 the former .1. The former .2 is dropped, so no .3 appears.
		FileRoller roller = new FileRoller(folder, "tag", 2);
		File.WriteAllText(roller.FullName, "zero");
		File.WriteAllText(Path.Combine(folder, "tag.1"), "one");
		File.WriteAllText(Path.Combine(folder, "tag.2"), "two");
		roller.Roll();
		Assert.False(File.Exists(roller.FullName));
		Assert.Equal("zero", File.ReadAllText(Path.Combine(folder, "tag.1")));
		Assert.Equal("one", File.ReadAllText(Path.Combine(folder, "tag.2")));
		Assert.False(File.Exists(Path.Combine(folder, "tag.3")));
	}

	[Fact]
	public void FileContainerCarriesFilesAndFolders()
	{
		string folder = TestEnv.NewFolder("container");
		string file = Path.Combine(folder, "a.txt");
		File.WriteAllText(file, "content of a");
		MemoryStream container = new MemoryStream();
		FileContainerWriter writer = new FileContainerWriter(container);
		// Entries are read back in the order they were added: the folder first, then the file.
		writer.Add(new FileInstanceInfo(folder), folder);
		writer.Add(new FileInstanceInfo(file), file);
		container.Position = 0;

		FileContainerReader reader = new FileContainerReader(container);
		Assert.True(reader.ReadInfo().IsDirectory);
		FileInstanceInfo info = reader.ReadInfo();
		// The file's entry carries only its file name, not its full path.
		Assert.Equal("a.txt", info.Name);
		MemoryStream body = new MemoryStream();
		reader.ReadBody(body);
		Assert.Equal("content of a", System.Text.Encoding.UTF8.GetString(body.ToArray()));

		// a container cut short ends the read instead of waiting for the rest forever
		FileContainerReader cut = new FileContainerReader(new MemoryStream(container.ToArray(), 0, (int)container.Length - 4));
		cut.ReadInfo();
		cut.ReadInfo();
		Exception error = null;
		// The body is read on a background thread so a read that never ends cannot hold up the
		// test run, and the 5-second join detects it.
		Thread read = new Thread(() => { try { cut.ReadBody(new MemoryStream()); } catch (Exception e) { error = e; } });
		read.IsBackground = true;
		read.Start();
		Assert.True(read.Join(5000));
		Assert.IsType<EndOfStreamException>(error);
	}

	[Fact]
	public void NetworkReadTakesTheWholeMessage()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		using (TcpClient writer = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
		using (TcpClient reader = listener.AcceptTcpClient())
		{
			string text = "0#" + new string('x', 3000);
			Network.Write(text, true, writer.GetStream());
			// Write with true adds a CRLF, which Read returns as part of the message.
			Assert.Equal(text + "\r\n", Network.Read(reader.GetStream()));

			// a message that arrives in two parts
			byte[] bytes = Encoding.ASCII.GetBytes("1 Stamp follows\r\n");
			// A frame is a 4-byte length in the machine's byte order followed by that many bytes.
			// The test sends the header and 5 bytes now and the rest 300 ms later, so Read must
			// keep reading until the stated length has arrived.
			writer.GetStream().Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			writer.GetStream().Write(bytes, 0, 5);
			new Thread(() => { Thread.Sleep(300); writer.GetStream().Write(bytes, 5, bytes.Length - 5); }).Start();
			Assert.Equal("1 Stamp follows\r\n", Network.Read(reader.GetStream()));
		}
		listener.Stop();
	}

	public class EchoSite
	{
		public string Echo(string pText) { return pText == null ? null : "echo " + pText; }
	}

	class EchoClient : TrpcClient
	{
		/// <summary>
		/// The call names the method, passes its arguments and states the expected return type; the
		/// result is cast to string.
		/// </summary>
		public string Echo(string pText) { return (string)Invoke(new MethodCallDescriptor("Echo", new object[] { pText }, typeof(string))); }
	}

	[Fact]
	public void TinyRpcCallsARegisteredSite()
	{
		int port = TestEnv.FreePort();
		// The site is registered under the name the client connects with below.
		TrpcChannel.RpcServer.RegisterAsSingleton("Echo", typeof(EchoSite));
		TrpcChannel.Listen(port);
		EchoClient client = new EchoClient();
		// Connect is retried until the listener accepts.
		Assert.True(TestEnv.WaitFor(() => { try { client.Connect(new ConnectionInfo("127.0.0.1", port), "Echo"); return true; } catch { return false; } }));
		Assert.Equal("echo hi", client.Echo("hi"));
		// A null argument reaches the site and its null result comes back.
		Assert.Null(client.Echo(null));
	}
}
