/*
 * Walks the user through creating a directory sync project and registers it in the shared
 * Configuration. The constructor makes one DirectoryProject and binds the tag, path, exclusion,
 * address and task controls to it. The type radio buttons then rewire the pages' Next links and
 * the task's Active flag. Entering the exclusions page points its root at whichever folder was
 * picked. On BeforeFinish the project is added to Configuration.Instance.ProjectCollection, or for
 * local sync an original/replica pair built from it. Saving goes through the MCClient, which only
 * the two-argument Show stores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sunny;
using Sunny.UI.Wizard;
using log4net;
using log4net.Config;
using Replica;

namespace SConfig
{
    public partial class AddProjectWizard : WizardForm
    {
        DirectoryProject _Project;
        MCClient ControlConsole;

        public AddProjectWizard()
        {
            InitializeComponent();
            // The designer leaves PageFinish selected, so the wizard is moved to the first page
            // here.
            wizardControl.SelectedTab = PageSelectType;
            _Project = new DirectoryProject();
            // Bind needs _Project to exist already; on null it does nothing.
            Bind();
        }

        void Bind()
        {
            if (_Project == null) return;
            ControlTag.DataBindings.Clear();
            // OnPropertyChanged writes each keystroke into _Project, so Tag and Path are already
            // current when BeforeFinish reads them.
            ControlTag.DataBindings.DefaultDataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            ControlTag.DataBindings.Add("Text", _Project, "Tag");
            
            ControlPath.DataBindings.Clear();
            ControlPath.DataBindings.DefaultDataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            ControlPath.DataBindings.Add("Text", _Project, "Path");

            ControlExcludablePaths.DataSource = _Project.ExcludablePaths;
            // Path still holds its initial value here; PageExcludePaths_Enter resets the root once
            // a folder has been chosen.
            ControlExcludablePaths.RootFolder = _Project.Path;

            ControlOriginalAddress.DataSource = _Project.OriginalAddress;
            
            ControlTask.DataSource = _Project.Task;
        
        }
        
        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void label1_Click_1(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            FolderNameEditor tFolderBrowser = new FolderNameEditor();
            // EditValue opens the folder picker on the current path and returns the folder to use.
            // That value is written to the project, not to the text box.
            _Project.Path = (string)tFolderBrowser.EditValue( null, null, _Project.Path); 
            
        }


        void Show(IWin32Window owner)
        {
            base.Show();
        }

        public void Show(IWin32Window owner, MCClient pControlConsole)
        {
            // Kept for BeforeFinish, which sends the configuration through it when saving is
            // checked.
            ControlConsole = pControlConsole;
            base.Show(owner);
        }


        private void wizardControl_Finish(object sender, EventArgs e)
        {

        }

        private void wizardControl_Load(object sender, EventArgs e)
        {

        }

        private void PageExcludePaths_Enter(object sender, EventArgs e)
        {
            // Exclusions are picked relative to the source folder for local sync and to the single
            // folder otherwise. The path is read from the text boxes each time the page is
            // entered.
            if (radioButtonLocalSync.Checked)
                ControlExcludablePaths.RootFolder = ControlSourcePath.Text;
            else
                ControlExcludablePaths.RootFolder = ControlPath.Text;
        }

        private void radioButtonReplica_CheckedChanged(object sender, EventArgs e)
        {
            // The choice of type rewires page order. Only the branch for the newly checked button
            // runs, so each handler sets every Next link its path relies on, and the replica's
            // auto-sync task is switched back on after Original turned it off.
            if (radioButtonReplica.Checked)
            {
                PageSpecifyTag.Next = PageSpecifyFolder;
                PageExcludePaths.Next = PageOriginalAddress;
                _Project.Task.Active = true;
            }
        
        }

        private void radioButtonOriginal_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonOriginal.Checked) 
            {
                PageSpecifyTag.Next = PageSpecifyFolder;
                PageExcludePaths.Next = PageFinish;
                _Project.Task.Active = false;
            } 
        
        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void button2_Click(object sender, EventArgs e)
        {
            FolderNameEditor tFolderBrowser = new FolderNameEditor();
            ControlSourcePath.Text = (string)tFolderBrowser.EditValue(null, null, ControlSourcePath.Text);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            FolderNameEditor tFolderBrowser = new FolderNameEditor();
            // For local sync _Project becomes the replica, so the destination is both shown and
            // stored as its Path.
            ControlDestPath.Text = _Project.Path = (string)tFolderBrowser.EditValue(null, null, ControlDestPath.Text);
            _Project.Path = ControlDestPath.Text;
        }

        private void radioButtonLocalSync_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonLocalSync.Checked)
            {
                // Local sync takes source and destination pages in place of the single folder
                // page, then goes on to scheduling; the replica's task is on.
                PageSpecifyTag.Next = PageSource;
                PageExcludePaths.Next = PageTask;
                _Project.Task.Active = true;
            }
            
        }

        private void wizardControl_BeforeFinish(object sender, EventArgs e)
        {
            // The preselected Original never raises CheckedChanged, so its task is switched off here.
            if (radioButtonOriginal.Checked)
                _Project.Task.Active = false;
            // Non-local types add the single bound project; local sync builds a pair instead.
            if (!radioButtonLocalSync.Checked)
                Configuration.Instance.ProjectCollection.Add(_Project);
            else
            {
                // Local sync splits into two projects on this machine. With tag "docs", the
                // original keeps "docs" at the source folder and _Project becomes "docs_replica"
                // at the destination.
                DirectoryProject tOriginal = new DirectoryProject();
                tOriginal.Tag = _Project.Tag;
                _Project.Tag += "_replica";
                tOriginal.Path = ControlSourcePath.Text;
                _Project.Path = ControlDestPath.Text;
                // Both sides get the same exclusions, which were chosen relative to the source
                // folder.
                _Project.ExcludablePaths.CopyTo(tOriginal.ExcludablePaths);
                // Each address names the other project's tag at loopback on this service's
                // listener port. The suffix is already applied, so the original points at
                // "docs_replica" and the replica at "docs".
                tOriginal.OriginalAddress.Tag = _Project.Tag;
                tOriginal.OriginalAddress.ServerIp = "127.0.0.1";
                tOriginal.OriginalAddress.ServerPort = Configuration.Instance.ListenerPort;
                _Project.OriginalAddress.Tag = tOriginal.Tag;
                _Project.OriginalAddress.ServerIp = "127.0.0.1";
                _Project.OriginalAddress.ServerPort = Configuration.Instance.ListenerPort;
                // The original is added inactive; the replica is added with its Active value
                // unchanged.
                tOriginal.Active = false;
                Configuration.Instance.ProjectCollection.Add(tOriginal);
                Configuration.Instance.ProjectCollection.Add(_Project);

            }
            // Saving sends the whole shared configuration, not just the new projects, through the
            // console set by Show.
            if (checkBoxSaveConfiguration.Checked)
                ControlConsole.SetConfiguration(Configuration.Instance);
        }

        private void AddProjectWizard_Load(object sender, EventArgs e)
        {

        }
    }
}
