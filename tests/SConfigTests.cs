/*
 * UI tests that run the configuration tool's WinForms classes in this process against the test
 * service. Helpers find controls by name anywhere below a root, type text and then move focus so
 * the control's leave and validation handlers run, press buttons, and pump the message loop with
 * Application.DoEvents. The wizard tests open AddProjectWizard with the service's configuration
 * and walk its pages. They then read the result back through Saved, both from Configuration.xml on
 * disk and from the service. Other tests cover the properties editor, the main window with the
 * service reachable and unreachable, and the expired-licence start of the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Replica;
using Replica.UI.ProjectComponents;
using SConfig;
using Sunny.TinyRPC;
using Xunit;

public class SConfigTests
{
	static T Find<T>(Control pRoot, string pName) where T : Control
	{
		// Searches all descendants. First throws if no control has the name, and the cast throws
		// if the control has another type, so a renamed control fails the test here.
		return (T)pRoot.Controls.Find(pName, true).First();
	}

	/// <summary>Types into a box and moves on, as a user does: leaving the box validates it.</summary>
	static void Type(Control pRoot, string pName, string pText)
	{
		Control box = Find<Control>(pRoot, pName);
		box.Focus();
		box.Text = pText;
		// Moves forward over tab stops only, into nested containers and wrapping at the end, so
		// focus leaves the box and its Leave and Validating handlers run.
		pRoot.FindForm().SelectNextControl(box, true, true, true, true);
		Application.DoEvents();
	}

	static void Press(Control pRoot, string pName)
	{
		Find<Button>(pRoot, pName).PerformClick();
		Application.DoEvents();
	}

	static bool Pump(Func<bool> pCondition)
	{
		// Runs DoEvents before every check so work posted to the UI thread can proceed while the
		// test waits.
		return TestEnv.WaitFor(() => { Application.DoEvents(); return pCondition(); });
	}

	/// <summary>The wizard as Form1 opens it: with the service's configuration taken first; the
	/// user clicks the types in turn, the last one stays.</summary>
	static AddProjectWizard OpenWizard(params string[] pTypes)
	{
		MCClient client = TestEnv.Console();
		// The singleton holds the service's configuration before the wizard is constructed.
		Configuration.SetInstance(client.GetConfiguration());
		AddProjectWizard wizard = new AddProjectWizard();
		wizard.Show(null, client);
		// In one group, checking a button unchecks the one before, so only the last type stays
		// chosen. Each click still raises its own CheckedChanged, which is what the schedule
		// asserts below depend on.
		foreach (string type in pTypes)
			Find<RadioButton>(wizard, type).Checked = true;
		Press(wizard, "buttonNext");
		return wizard;
	}

	static void AssertPage(AddProjectWizard pWizard, string pPage)
	{
		Assert.Equal(pPage, Find<Sunny.UI.Wizard.WizardControl>(pWizard, "wizardControl").SelectedTab.Name);
	}

	static DirectoryProject Saved(string pTag)
	{
		// Checks the tag written in quotes in the file on disk, then returns the service's copy,
		// which is null if the service lacks the project.
		Assert.Contains("\"" + pTag + "\"", File.ReadAllText(Path.Combine(TestEnv.Folder, "Configuration.xml")));
		return TestEnv.Console().GetConfiguration().GetProjectByTag(pTag);
	}

	[Fact]
	public void WizardCreatesAnOriginal()
	{
		string folder = TestEnv.NewFolder("wizard-original");
		AddProjectWizard wizard = OpenWizard("radioButtonLocalSync", "radioButtonOriginal");
		Type(wizard, "ControlTag", "wizard_original");
		Press(wizard, "buttonNext");
		AssertPage(wizard, "PageSpecifyFolder");
		Type(wizard, "ControlPath", folder);
		Press(wizard, "buttonNext");
		Find<DirectoryPathCollectionComponent>(wizard, "ControlExcludablePaths").DataSource.Add("skip");
		Press(wizard, "buttonNext");
		// On the last page Next is disabled and only Finish goes on.
		Assert.False(Find<Button>(wizard, "buttonNext").Enabled);
		Press(wizard, "buttonFinish");
		Assert.False(wizard.Visible);

		DirectoryProject project = Saved("wizard_original");
		Assert.Equal(folder, project.Path);
		Assert.Equal(new[] { "skip" }, project.ExcludablePaths.ToArray());
		// the preselected choice switches the original's schedule off, as choosing Original does
		Assert.False(project.Task.Active);
	}

	[Fact]
	public void WizardCreatesAReplicaWithItsOriginalAddress()
	{
		// Original is clicked on the way and Replica is the type that stays chosen.
		AddProjectWizard wizard = OpenWizard("radioButtonLocalSync", "radioButtonOriginal", "radioButtonReplica");
		Type(wizard, "ControlTag", "wizard_far");
		Press(wizard, "buttonNext");
		AssertPage(wizard, "PageSpecifyFolder");
		Type(wizard, "ControlPath", TestEnv.NewFolder("wizard-replica"));
		Press(wizard, "buttonNext");
		Press(wizard, "buttonNext");
		Type(wizard, "textBoxServerIP", "localhost");
		Type(wizard, "textBoxPort", "7100");
		Type(wizard, "textBoxTag", "far");
		Press(wizard, "buttonNext");
		Press(wizard, "buttonNext");
		// Back and then Next must leave the typed address in place, which the final asserts
		// confirm.
		Press(wizard, "buttonBack");
		Press(wizard, "buttonNext");
		Press(wizard, "buttonFinish");

		OriginalAddress address = Saved("wizard_far").OriginalAddress;
		// Comparing all three values in one array shows every mismatch in a single failure.
		Assert.Equal(new object[] { "localhost", 7100, "far" }, new object[] { address.ServerIp, address.ServerPort, address.Tag });
		// Original clicked on the way switched the schedule off; the replica has it back on
		Assert.True(Saved("wizard_far").Task.Active);
	}

	[Fact]
	public void WizardCreatesALocalPair()
	{
		string source = TestEnv.NewFolder("wizard-src"), destination = TestEnv.NewFolder("wizard-dst");
		AddProjectWizard wizard = OpenWizard("radioButtonReplica", "radioButtonOriginal", "radioButtonLocalSync");
		Type(wizard, "ControlTag", "wizard");
		Press(wizard, "buttonNext");
		Type(wizard, "ControlSourcePath", source);
		Press(wizard, "buttonNext");
		Type(wizard, "ControlDestPath", destination);
		Press(wizard, "buttonNext");
		Find<DirectoryPathCollectionComponent>(wizard, "ControlExcludablePaths").DataSource.Add("skip");
		Press(wizard, "buttonNext");
		Press(wizard, "buttonNext");
		Press(wizard, "buttonFinish");

		DirectoryProject original = Saved("wizard"), replica = Saved("wizard_replica");
		Assert.False(original.Active);
		Assert.Equal(source, original.Path);
		Assert.Equal(destination, replica.Path);
		Assert.True(replica.Task.Active);
		Assert.Equal(new[] { "skip" }, original.ExcludablePaths.ToArray());
		Assert.Equal("wizard_replica", original.OriginalAddress.Tag);
		Assert.Equal("wizard", replica.OriginalAddress.Tag);
		// The wizard points the local replica at the service's own listener on loopback, not at
		// the port typed anywhere.
		Assert.Equal("127.0.0.1:" + TestEnv.ListenerPort, replica.OriginalAddress.ServerIp + ":" + replica.OriginalAddress.ServerPort);
		// the tool's own configuration, sent again by the next Save, holds the replica's tag too
		Assert.NotNull(Configuration.Instance.GetProjectByTag("wizard_replica"));
	}

	[Fact]
	public void PropertiesEditorWritesTypedValuesBack()
	{
		DirectoryProject project = new DirectoryProject();
		using (Form form = new Form())
		{
			ProjectPropertiesEditor editor = new ProjectPropertiesEditor();
			form.Controls.Add(editor);
			form.Show();
			editor.Project = project;
			// typed text reaches the project while the focus is still in the box
			Control path = Find<Control>(editor, "ControlPath");
			path.Focus();
			path.Text = "/data/typed";
			Assert.Equal("/data/typed", project.Path);
			Type(editor, "ControlTag", "edited");
			Type(editor, "ControlPath", "/data/edited");
			Type(editor, "textBoxServerIP", "localhost");
			Type(editor, "textBoxPort", "7100");
			// 1753-01-01 is the DateTimePicker minimum date. Only the 08:30 time of day is
			// expected to reach Task.FromTime.
			Find<Control>(editor, "ControlTask").Controls.OfType<DateTimePicker>().First().Value = new DateTime(1753, 1, 1, 8, 30, 0);
			// The first CheckBox in the task control is the schedule switch, and clearing it sets
			// Task.Active to false.
			Find<Control>(editor, "ControlTask").Controls.OfType<CheckBox>().First().Checked = false;
		}
		// These asserts run after the form is disposed, so the values must already have been
		// written into the project object.
		Assert.Equal("edited", project.Tag);
		Assert.Equal("/data/edited", project.Path);
		Assert.Equal("localhost", project.OriginalAddress.ServerIp);
		Assert.Equal(7100, project.OriginalAddress.ServerPort);
		Assert.Equal(new TimeSpan(8, 30, 0), project.Task.FromTime);
		Assert.False(project.Task.Active);
	}

	[Fact]
	public void MainWindowListsSyncsAndShowsTheProtocol()
	{
		string[] folders = ReplicaTests.AddLocalPair("window");
		File.WriteAllText(Path.Combine(folders[0], "w.txt"), "w");
		using (Form1 form = new Form1())
		{
			form.Show();
			ProjectGridView grid = form.Controls.OfType<ProjectGridView>().Single();
			// The grid fills from the service only while messages are pumped, so the test waits
			// until the new replica is listed.
			Assert.True(Pump(() => grid.DataSource != null && grid.DataSource.Any(p => p.Tag == "window_replica")));
			DirectoryProject replica = grid.DataSource.Single(p => p.Tag == "window_replica");
			grid.CurrentProject = replica;
			// StatusStrip derives from ToolStrip, so it is excluded to get the command bar.
			ToolStrip tools = form.Controls.OfType<ToolStrip>().Single(t => !(t is StatusStrip));
			tools.Items["buttonSynchronize"].PerformClick();
			// Waits both for the copied file and for the grid's own project object to report 100
			// percent.
			Assert.True(Pump(() => File.Exists(Path.Combine(folders[1], "w.txt")) && replica.Progress == 100));

			tools.Items["buttonProtocol"].PerformClick();
			// The protocol window is taken to be the form most recently owned by the main window.
			// Its title starts with the tag followed by a space, and its first control holds the
			// protocol text.
			Form protocol = form.OwnedForms.Last();
			Assert.StartsWith("window_replica ", protocol.Text);
			Assert.Contains(Path.Combine(folders[1], "w.txt"), protocol.Controls[0].Text);
		}
	}

	[Fact]
	public void MainWindowSaysWhenTheServiceIsAway()
	{
		// Nothing listens on the freshly freed port. The shared singleton's port is restored in
		// finally so later tests reach the service again.
		int port = Configuration.Instance.ControlPort;
		Configuration.Instance.ControlPort = TestEnv.FreePort();
		try
		{
			using (Form1 form = new Form1())
			{
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal("Service 127.0.0.1:" + Configuration.Instance.ControlPort + " is not available",
					form.Controls.OfType<StatusStrip>().Single().Items[0].Text);
			}
		}
		finally
		{
			Configuration.Instance.ControlPort = port;
		}
	}

	[Fact]
	public void ExpiredLicenceEndsTheProgramWhateverTheNoticeReturns()
	{
		// Removing every licence file puts the program in the expired-trial state.
		foreach (string f in Directory.GetFiles(TestEnv.Folder, "*.lic")) File.Delete(f);
		string notice = null;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 300;
		// Main runs synchronously on this thread, so this 300 ms timer answers the notice. It
		// records the notice's message and closes it with OK.
		timer.Tick += delegate
		{
			SConfig.License.RemindForm remind = Application.OpenForms.OfType<SConfig.License.RemindForm>().FirstOrDefault();
			if (remind == null) return;
			notice = remind.Message;
			remind.DialogResult = DialogResult.OK;
		};
		timer.Start();
		typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
		timer.Stop();
		Assert.Equal("Trial period has been expired!", notice);
		// After Main returns, no main window is left open.
		Assert.Empty(Application.OpenForms.OfType<Form1>());
	}
}
