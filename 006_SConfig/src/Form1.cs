/*
 * Main window of SConfig: a project grid, a property editor for the current project, a toolbar and
 * a status line. On load it connects to the local service's control site, replaces
 * Configuration.Instance with the service's copy, and subscribes to the service's log getter.
 * Toolbar actions then call the service through the same MCClient. Incoming messages are passed to
 * the UI thread and either update a project's progress or are shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Replica;
using Replica.UI;
using Replica.UI.ProjectComponents;
using Sunny;
using Sunny.TinyRPC;
using Sunny.TraceNotification;

namespace SConfig
{
    /// <summary>
    /// Главное окно: проекты сервиса и их свойства, мастер нового проекта, синхронизация,
    /// сохранение конфигурации, протокол, настройки и консоль сервиса
    /// </summary>
    public class Form1 : Form
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Form1));

        /// <summary>
        /// Shared by every toolbar action once Connect has run.
        /// </summary>
        private MCClient _Client = new MCClient();
        private ProjectGridView ProjectGrid = new ProjectGridView();
        private ProjectPropertiesEditor ProjectEditor = new ProjectPropertiesEditor();
        private ToolStrip Tools = new ToolStrip();
        private StatusStrip Status = new StatusStrip();
        private ToolStripStatusLabel StatusText = new ToolStripStatusLabel();
        private ServiceManagmentForm _ConsoleForm;

        public Form1()
        {
            Name = "Form1";
            Text = "SConfig";
            ClientSize = new Size(820, 540);
            ProjectGrid.Dock = DockStyle.Fill;
            ProjectEditor.Dock = DockStyle.Right;
            AddTool("buttonAddProject", "Add project", delegate { new AddProjectWizard().Show(this, _Client); });
            AddTool("buttonSynchronize", "Synchronize", delegate
            {
                if (ProjectGrid.CurrentProject != null) _Client.Sync(ProjectGrid.CurrentProject.Tag);
            });
            // Sends the whole local Configuration.Instance, including edits made in the grid, the
            // editor and the settings dialog.
            AddTool("buttonSaveConfiguration", "Save configuration", delegate { _Client.SetConfiguration(Configuration.Instance); });
            AddTool("buttonProtocol", "Protocol", delegate { ShowProtocol(); });
            AddTool("buttonSettings", "Service settings", delegate { ShowSettings(); });
            AddTool("buttonConsole", "Console", delegate
            {
                // One console window is reused until it is closed and disposed.
                if (_ConsoleForm == null || _ConsoleForm.IsDisposed) _ConsoleForm = new ServiceManagmentForm();
                _ConsoleForm.Show(this);
            });
            Status.Items.Add(StatusText);
            // Order matters for docking: the grid, added first, is docked last and fills whatever
            // the editor, toolbar and status strip leave.
            Controls.Add(ProjectGrid);
            Controls.Add(ProjectEditor);
            Controls.Add(Tools);
            Controls.Add(Status);
            ProjectGrid.CurrentCellChanged += delegate { EditProject(ProjectGrid.CurrentProject); };
            Localization.Instance.LocalizeControl(this);
            // Connecting on Load runs once the form's handle exists, which the BeginInvoke calls
            // in Connect need.
            Load += delegate { Connect(); };
        }

        private void AddTool(string pName, string pText, EventHandler pClick)
        {
            ToolStripButton button = new ToolStripButton(pText);
            button.Name = pName;
            button.Click += pClick;
            Tools.Items.Add(button);
        }

        /// <summary>
        /// Подключиться к сервису на этом компьютере (ControlPort из локальной конфигурации) и взять его конфигурацию
        /// </summary>
        private void Connect()
        {
            // Uses the ControlPort of the configuration present before the service's copy replaces
            // it.
            ConnectionInfo service = new ConnectionInfo("127.0.0.1", Configuration.Instance.ControlPort);
            try
            {
                _Client.Connect(service, "ControlConsole");
                // From here on, Configuration.Instance is the service's copy, so grid edits and
                // Save configuration work on it.
                Configuration.SetInstance(_Client.GetConfiguration());
                LogGetterClient logGetter = new LogGetterClient();
                logGetter.Connect(service, "RemoteLogGetter");
                new Logger(logGetter, delegate(NotificationMessage pMessage)
                {
                    // The logger callback is passed to the UI thread, and messages that arrive
                    // after the form is disposed are dropped.
                    if (!IsDisposed) BeginInvoke(new MethodInvoker(delegate { OnMessage(pMessage); }));
                });
                StatusText.Text = service.ToString();
            }
            catch (Exception e)
            {
                // Any failure lands here, including a log getter failure after the configuration
                // was already taken; the grid then shows whatever configuration is current.
                _log.Warn("Сервис недоступен", e);
                IDictionary<string, string> items = new Dictionary<string, string>();
                items.Add("Service", service.ToString());
                StatusText.Text = Localization.Instance.MacroLocalize("ServiceNotAvailable", items);
            }
            ProjectGrid.DataSource = Configuration.Instance.ProjectCollection;
            EditProject(ProjectGrid.CurrentProject);
        }

        /// <summary>
        /// A fresh editor for each project: under Mono a cleared binding still writes its box back
        /// to the project it was bound to, so rebinding one editor would overwrite the previous project
        /// </summary>
        private void EditProject(DirectoryProject pProject)
        {
            if (pProject == null || pProject == ProjectEditor.Project) return;
            ProjectPropertiesEditor editor = new ProjectPropertiesEditor();
            editor.Dock = DockStyle.Right;
            editor.Project = pProject;
            Localization.Instance.LocalizeControl(editor);
            Controls.Add(editor);
            // The new editor takes the old one's z-order slot, so docking lays it out in the same
            // place.
            Controls.SetChildIndex(editor, Controls.GetChildIndex(ProjectEditor));
            Controls.Remove(ProjectEditor);
            ProjectEditor.Dispose();
            ProjectEditor = editor;
        }

        /// <summary>
        /// Прогресс - проекту в списке, остальное - пользователю
        /// </summary>
        private void OnMessage(NotificationMessage pMessage)
        {
            NMProgress progress = pMessage as NMProgress;
            if (progress == null)
            {
                UserNotification.Instance.Show(pMessage);
                return;
            }
            DirectoryProject project = Configuration.Instance.GetProjectByTag(progress.Tag);
            // Setting Progress raises PropertyChanged for bound views; progress for unknown tags
            // is ignored.
            if (project != null) project.Progress = progress.Progress;
        }

        /// <summary>
        /// Протокол последней синхронизации текущего проекта; последние 8 байт - время файла
        /// </summary>
        private void ShowProtocol()
        {
            if (ProjectGrid.CurrentProject == null) return;
            string tag = ProjectGrid.CurrentProject.Tag;
            byte[] data = _Client.GetProtocol(tag, 0);
            if (data == null)
            {
                StatusText.Text = "No protocol for " + tag;
                return;
            }
            TextBox text = new TextBox();
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Both;
            text.Dock = DockStyle.Fill;
            // The text is everything but the last 8 bytes, read as UTF-8: with 100 bytes, bytes 0
            // to 91 are text and bytes 92 to 99 hold the time.
            text.Text = Encoding.UTF8.GetString(data, 0, data.Length - 8);
            Form view = new Form();
            // The last 8 bytes are read as Int64 ticks for the window title.
            view.Text = tag + " " + new DateTime(BitConverter.ToInt64(data, data.Length - 8));
            view.ClientSize = new Size(600, 400);
            view.Controls.Add(text);
            view.Show(this);
        }

        /// <summary>
        /// Настройки сервиса в PropertyGrid; на сервис уходят по Save configuration
        /// </summary>
        private void ShowSettings()
        {
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            // The grid edits the live configuration object itself, so changes remain after the
            // dialog closes; there is no copy to discard.
            grid.SelectedObject = Configuration.Instance;
            Form settings = new Form();
            settings.Text = "Service settings";
            settings.ClientSize = new Size(420, 460);
            settings.Controls.Add(grid);
            settings.ShowDialog(this);
        }
    }
}
