/*
 * Tests UI binding and notifications: a project grid bound to a list, a log message that lands in
 * the service console, and a tray message that opens its popup. Each test shows real forms and
 * pumps Application.DoEvents so that queued UI work runs before the asserts.
 */
using System.Linq;
using System.Windows.Forms;
using Replica;
using Replica.UI;
using Replica.UI.ProjectComponents;
using Sunny;
using Sunny.TraceNotification;
using Xunit;

public class ControlsTests
{
	[Fact]
	public void ProjectGridViewShowsProjectsAndFollowsSelection()
	{
		FixBindingList<DirectoryProject> projects = new FixBindingList<DirectoryProject>();
		foreach (string tag in new[] { "docs", "photos" })
		{
			DirectoryProject project = new DirectoryProject();
			project.Tag = tag;
			project.Path = "/data/" + tag;
			projects.Add(project);
		}
		projects[1].Active = false;
		using (Form form = new Form())
		{
			ProjectGridView view = new ProjectGridView();
			view.Dock = DockStyle.Fill;
			form.Controls.Add(view);
			form.Show();
			view.DataSource = projects;
			projects[1].Progress = 40;
			// Pending messages are processed here so the progress change made after binding can
			// reach the grid before its cells are read.
			Application.DoEvents();

			DataGridViewRow row = view.ProjectGrid.Rows[1];
			// Cells are expected in the order active flag, tag, progress, path, with progress read
			// back as a double.
			Assert.Equal(new object[] { false, "photos", 40.0, "/data/photos" }, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
			Assert.Equal(true, view.ProjectGrid.Rows[0].Cells[0].Value);
			Assert.Same(projects[0], view.CurrentProject);
			// Moving the current cell into row 1 must change CurrentProject, and setting
			// CurrentProject must move the current row back.
			view.ProjectGrid.CurrentCell = row.Cells[3];
			Assert.Same(projects[1], view.CurrentProject);
			view.CurrentProject = projects[0];
			Assert.Equal(0, view.ProjectGrid.CurrentRow.Index);
		}
	}

	[Fact]
	public void LogBoxMessageLandsInServiceConsole()
	{
		using (ServiceManagmentForm form = new ServiceManagmentForm())
		{
			form.Show();
			UserNotification.Instance.Show(new NMLogBox("service says hello", TraceMessageLevel.Info));
			Application.DoEvents();
			RichTextBox console = form.Controls.OfType<ServiceManagmentConsole>().Single();
			Assert.Contains("service says hello", console.Text);
			Assert.True(console.ReadOnly);
		}
	}

	[Fact]
	public void TrayMessagePopsUpItsText()
	{
		UserNotification.Instance.Show(new NMTray("tray says hello", TraceMessageLevel.Info));
		Application.DoEvents();
		Form popup = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "TrayNotificationForm");
		Assert.True(popup.Visible);
		Assert.Equal("tray says hello", popup.Controls.OfType<RichTextBox>().Single().Text);
	}
}
