namespace SConfig
{
    partial class AddProjectWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddProjectWizard));
            this.PageSelectType = new Sunny.UI.Wizard.WizardPage();
            this.radioButtonReplica = new System.Windows.Forms.RadioButton();
            this.radioButtonOriginal = new System.Windows.Forms.RadioButton();
            this.radioButtonLocalSync = new System.Windows.Forms.RadioButton();
            this.PageSpecifyTag = new Sunny.UI.Wizard.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.ControlTag = new System.Windows.Forms.TextBox();
            this.PageSpecifyFolder = new Sunny.UI.Wizard.WizardPage();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.ControlPath = new System.Windows.Forms.TextBox();
            this.PageExcludePaths = new Sunny.UI.Wizard.WizardPage();
            this.ControlExcludablePaths = new Replica.DirectoryPathCollectionComponent();
            this.label3 = new System.Windows.Forms.Label();
            this.PageFinish = new Sunny.UI.Wizard.WizardPage();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxSaveConfiguration = new System.Windows.Forms.CheckBox();
            this.PageOriginalAddress = new Sunny.UI.Wizard.WizardPage();
            this.PageTask = new Sunny.UI.Wizard.WizardPage();
            this.ControlTask = new Sunny.UI.Editors.PeriodicShedullerTaskControl();
            this.PageSource = new Sunny.UI.Wizard.WizardPage();
            this.button2 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.ControlSourcePath = new System.Windows.Forms.TextBox();
            this.PageDestination = new Sunny.UI.Wizard.WizardPage();
            this.button3 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.ControlDestPath = new System.Windows.Forms.TextBox();
            this.ControlOriginalAddress = new Replica.OriginalAddressControl();
            this.wizardControl.WizardPages.SuspendLayout();
            this.wizardControl.SuspendLayout();
            this.PageSelectType.SuspendLayout();
            this.PageSpecifyTag.SuspendLayout();
            this.PageSpecifyFolder.SuspendLayout();
            this.PageExcludePaths.SuspendLayout();
            this.PageFinish.SuspendLayout();
            this.PageOriginalAddress.SuspendLayout();
            this.PageTask.SuspendLayout();
            this.PageSource.SuspendLayout();
            this.PageDestination.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.SelectedTab = this.PageFinish;
            this.wizardControl.Size = new System.Drawing.Size(495, 359);
            // 
            // wizardControl.WizardPages
            // 
            this.wizardControl.WizardPages.Controls.Add(this.PageSelectType);
            this.wizardControl.WizardPages.Controls.Add(this.PageSpecifyTag);
            this.wizardControl.WizardPages.Controls.Add(this.PageSpecifyFolder);
            this.wizardControl.WizardPages.Controls.Add(this.PageExcludePaths);
            this.wizardControl.WizardPages.Controls.Add(this.PageFinish);
            this.wizardControl.WizardPages.Controls.Add(this.PageOriginalAddress);
            this.wizardControl.WizardPages.Controls.Add(this.PageTask);
            this.wizardControl.WizardPages.Controls.Add(this.PageSource);
            this.wizardControl.WizardPages.Controls.Add(this.PageDestination);
            this.wizardControl.WizardPages.SelectedTab = this.PageFinish;
            this.wizardControl.WizardPages.Size = new System.Drawing.Size(495, 310);
            this.wizardControl.Load += new System.EventHandler(this.wizardControl_Load);
            this.wizardControl.BeforeFinish += new System.EventHandler(this.wizardControl_BeforeFinish);
            // 
            // PageSelectType
            // 
            this.PageSelectType.Controls.Add(this.radioButtonReplica);
            this.PageSelectType.Controls.Add(this.radioButtonOriginal);
            this.PageSelectType.Controls.Add(this.radioButtonLocalSync);
            this.PageSelectType.Description = "Please select type of new project: ";
            this.PageSelectType.IsFinal = false;
            this.PageSelectType.Location = new System.Drawing.Point(4, 22);
            this.PageSelectType.Margin = new System.Windows.Forms.Padding(0);
            this.PageSelectType.Name = "PageSelectType";
            this.PageSelectType.Next = this.PageSpecifyTag;
            this.PageSelectType.Prev = null;
            this.PageSelectType.Size = new System.Drawing.Size(487, 284);
            this.PageSelectType.TabIndex = 0;
            this.PageSelectType.Text = "PageSelectType";
            this.PageSelectType.Title = "Type of directory project";
            this.PageSelectType.UseVisualStyleBackColor = true;
            // 
            // radioButtonReplica
            // 
            this.radioButtonReplica.AutoSize = true;
            this.radioButtonReplica.Location = new System.Drawing.Point(64, 140);
            this.radioButtonReplica.Name = "radioButtonReplica";
            this.radioButtonReplica.Size = new System.Drawing.Size(193, 17);
            this.radioButtonReplica.TabIndex = 3;
            this.radioButtonReplica.Text = "Replica for network synchronization";
            this.radioButtonReplica.UseVisualStyleBackColor = true;
            this.radioButtonReplica.CheckedChanged += new System.EventHandler(this.radioButtonReplica_CheckedChanged);
            // 
            // radioButtonOriginal
            // 
            this.radioButtonOriginal.AutoSize = true;
            this.radioButtonOriginal.Checked = true;
            this.radioButtonOriginal.Location = new System.Drawing.Point(64, 109);
            this.radioButtonOriginal.Name = "radioButtonOriginal";
            this.radioButtonOriginal.Size = new System.Drawing.Size(192, 17);
            this.radioButtonOriginal.TabIndex = 2;
            this.radioButtonOriginal.TabStop = true;
            this.radioButtonOriginal.Text = "Original for network synchronization";
            this.radioButtonOriginal.UseVisualStyleBackColor = true;
            this.radioButtonOriginal.CheckedChanged += new System.EventHandler(this.radioButtonOriginal_CheckedChanged);
            // 
            // radioButtonLocalSync
            // 
            this.radioButtonLocalSync.AutoSize = true;
            this.radioButtonLocalSync.Location = new System.Drawing.Point(64, 171);
            this.radioButtonLocalSync.Name = "radioButtonLocalSync";
            this.radioButtonLocalSync.Size = new System.Drawing.Size(218, 17);
            this.radioButtonLocalSync.TabIndex = 4;
            this.radioButtonLocalSync.Text = "Synchronize two folders on this computer";
            this.radioButtonLocalSync.UseVisualStyleBackColor = true;
            this.radioButtonLocalSync.CheckedChanged += new System.EventHandler(this.radioButtonLocalSync_CheckedChanged);
            // 
            // PageSpecifyTag
            // 
            this.PageSpecifyTag.Controls.Add(this.label1);
            this.PageSpecifyTag.Controls.Add(this.ControlTag);
            this.PageSpecifyTag.Description = "Input a tag for the new project";
            this.PageSpecifyTag.IsFinal = false;
            this.PageSpecifyTag.Location = new System.Drawing.Point(4, 22);
            this.PageSpecifyTag.Margin = new System.Windows.Forms.Padding(0);
            this.PageSpecifyTag.Name = "PageSpecifyTag";
            this.PageSpecifyTag.Next = this.PageSpecifyFolder;
            this.PageSpecifyTag.Prev = null;
            this.PageSpecifyTag.Size = new System.Drawing.Size(487, 284);
            this.PageSpecifyTag.TabIndex = 1;
            this.PageSpecifyTag.Text = "PageSpecifyTag";
            this.PageSpecifyTag.Title = "Specify the project tag";
            this.PageSpecifyTag.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(61, 120);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(272, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Type any tag you wish to use to specify the new project:";
            this.label1.Click += new System.EventHandler(this.label1_Click_1);
            // 
            // ControlTag
            // 
            this.ControlTag.Location = new System.Drawing.Point(64, 145);
            this.ControlTag.Name = "ControlTag";
            this.ControlTag.Size = new System.Drawing.Size(362, 20);
            this.ControlTag.TabIndex = 2;
            // 
            // PageSpecifyFolder
            // 
            this.PageSpecifyFolder.Controls.Add(this.button1);
            this.PageSpecifyFolder.Controls.Add(this.label2);
            this.PageSpecifyFolder.Controls.Add(this.ControlPath);
            this.PageSpecifyFolder.Description = "Please specify the folder";
            this.PageSpecifyFolder.IsFinal = false;
            this.PageSpecifyFolder.Location = new System.Drawing.Point(4, 22);
            this.PageSpecifyFolder.Margin = new System.Windows.Forms.Padding(0);
            this.PageSpecifyFolder.Name = "PageSpecifyFolder";
            this.PageSpecifyFolder.Next = this.PageExcludePaths;
            this.PageSpecifyFolder.Prev = null;
            this.PageSpecifyFolder.Size = new System.Drawing.Size(487, 284);
            this.PageSpecifyFolder.TabIndex = 2;
            this.PageSpecifyFolder.Text = "PageSpecifyFolder";
            this.PageSpecifyFolder.Title = "Specify folder";
            this.PageSpecifyFolder.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(400, 144);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(26, 21);
            this.button1.TabIndex = 6;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(61, 120);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(194, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Select folder  wich will be synchronized:";
            // 
            // ControlPath
            // 
            this.ControlPath.Location = new System.Drawing.Point(64, 145);
            this.ControlPath.Name = "ControlPath";
            this.ControlPath.Size = new System.Drawing.Size(335, 20);
            this.ControlPath.TabIndex = 4;
            // 
            // PageExcludePaths
            // 
            this.PageExcludePaths.Controls.Add(this.ControlExcludablePaths);
            this.PageExcludePaths.Controls.Add(this.label3);
            this.PageExcludePaths.Description = "Here you can specify folders and files which content will not be synchronized";
            this.PageExcludePaths.IsFinal = false;
            this.PageExcludePaths.Location = new System.Drawing.Point(4, 22);
            this.PageExcludePaths.Margin = new System.Windows.Forms.Padding(0);
            this.PageExcludePaths.Name = "PageExcludePaths";
            this.PageExcludePaths.Next = this.PageFinish;
            this.PageExcludePaths.Prev = null;
            this.PageExcludePaths.Size = new System.Drawing.Size(487, 284);
            this.PageExcludePaths.TabIndex = 3;
            this.PageExcludePaths.Text = "PageExcludePaths";
            this.PageExcludePaths.Title = "Excluded paths";
            this.PageExcludePaths.UseVisualStyleBackColor = true;
            this.PageExcludePaths.Enter += new System.EventHandler(this.PageExcludePaths_Enter);
            // 
            // ControlExcludablePaths
            // 
            this.ControlExcludablePaths.AutoSize = true;
            this.ControlExcludablePaths.DataSource = null;
            this.ControlExcludablePaths.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ControlExcludablePaths.Location = new System.Drawing.Point(64, 100);
            this.ControlExcludablePaths.Name = "ControlExcludablePaths";
            this.ControlExcludablePaths.RootFolder = "";
            this.ControlExcludablePaths.Size = new System.Drawing.Size(364, 188);
            this.ControlExcludablePaths.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(61, 78);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(309, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Add folder or files which will be ignored during of synchronization";
            // 
            // PageFinish
            // 
            this.PageFinish.Controls.Add(this.label6);
            this.PageFinish.Controls.Add(this.checkBoxSaveConfiguration);
            this.PageFinish.Description = "After pressing Finish button Project will be created ";
            this.PageFinish.IsFinal = true;
            this.PageFinish.Location = new System.Drawing.Point(4, 22);
            this.PageFinish.Margin = new System.Windows.Forms.Padding(0);
            this.PageFinish.Name = "PageFinish";
            this.PageFinish.Next = null;
            this.PageFinish.Prev = null;
            this.PageFinish.Size = new System.Drawing.Size(487, 284);
            this.PageFinish.TabIndex = 4;
            this.PageFinish.Text = "PageFinish";
            this.PageFinish.Title = "Finish";
            this.PageFinish.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(48, 149);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(391, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Note  that you need to save configuration for service can operate with this project";
            // 
            // checkBoxSaveConfiguration
            // 
            this.checkBoxSaveConfiguration.AutoSize = true;
            this.checkBoxSaveConfiguration.Checked = true;
            this.checkBoxSaveConfiguration.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSaveConfiguration.Location = new System.Drawing.Point(51, 174);
            this.checkBoxSaveConfiguration.Name = "checkBoxSaveConfiguration";
            this.checkBoxSaveConfiguration.Size = new System.Drawing.Size(115, 17);
            this.checkBoxSaveConfiguration.TabIndex = 3;
            this.checkBoxSaveConfiguration.Text = "Save configuration";
            this.checkBoxSaveConfiguration.UseVisualStyleBackColor = true;
            // 
            // PageOriginalAddress
            // 
            this.PageOriginalAddress.Controls.Add(this.ControlOriginalAddress);
            this.PageOriginalAddress.Description = "You a need to specify IP address, port of service there are original is registered and its Tag";
            this.PageOriginalAddress.IsFinal = false;
            this.PageOriginalAddress.Location = new System.Drawing.Point(4, 22);
            this.PageOriginalAddress.Margin = new System.Windows.Forms.Padding(0);
            this.PageOriginalAddress.Name = "PageOriginalAddress";
            this.PageOriginalAddress.Next = this.PageTask;
            this.PageOriginalAddress.Prev = null;
            this.PageOriginalAddress.Size = new System.Drawing.Size(487, 284);
            this.PageOriginalAddress.TabIndex = 5;
            this.PageOriginalAddress.Text = "PageOriginalAddress";
            this.PageOriginalAddress.Title = "Original address";
            this.PageOriginalAddress.UseVisualStyleBackColor = true;
            // 
            // PageTask
            // 
            this.PageTask.Controls.Add(this.ControlTask);
            this.PageTask.Description = "Here you can specify parameters for automatic start of synchronization";
            this.PageTask.IsFinal = false;
            this.PageTask.Location = new System.Drawing.Point(4, 22);
            this.PageTask.Margin = new System.Windows.Forms.Padding(0);
            this.PageTask.Name = "PageTask";
            this.PageTask.Next = this.PageFinish;
            this.PageTask.Prev = null;
            this.PageTask.Size = new System.Drawing.Size(487, 284);
            this.PageTask.TabIndex = 6;
            this.PageTask.Text = "PageTask";
            this.PageTask.Title = "Shedulling";
            this.PageTask.UseVisualStyleBackColor = true;
            // 
            // ControlTask
            // 
            this.ControlTask.DataSource = null;
            this.ControlTask.Location = new System.Drawing.Point(142, 104);
            this.ControlTask.Name = "ControlTask";
            this.ControlTask.Size = new System.Drawing.Size(202, 76);
            this.ControlTask.TabIndex = 2;
            // 
            // PageSource
            // 
            this.PageSource.Controls.Add(this.button2);
            this.PageSource.Controls.Add(this.label4);
            this.PageSource.Controls.Add(this.ControlSourcePath);
            this.PageSource.Description = "Please specify the source folder";
            this.PageSource.IsFinal = false;
            this.PageSource.Location = new System.Drawing.Point(4, 22);
            this.PageSource.Margin = new System.Windows.Forms.Padding(0);
            this.PageSource.Name = "PageSource";
            this.PageSource.Next = this.PageDestination;
            this.PageSource.Prev = null;
            this.PageSource.Size = new System.Drawing.Size(487, 284);
            this.PageSource.TabIndex = 7;
            this.PageSource.Text = "PageSource";
            this.PageSource.Title = "Specify source";
            this.PageSource.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(400, 144);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(26, 21);
            this.button2.TabIndex = 9;
            this.button2.Text = "...";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(61, 120);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(201, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Select folder wich will be used as source:";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // ControlSourcePath
            // 
            this.ControlSourcePath.Location = new System.Drawing.Point(64, 145);
            this.ControlSourcePath.Name = "ControlSourcePath";
            this.ControlSourcePath.Size = new System.Drawing.Size(335, 20);
            this.ControlSourcePath.TabIndex = 7;
            // 
            // PageDestination
            // 
            this.PageDestination.Controls.Add(this.button3);
            this.PageDestination.Controls.Add(this.label5);
            this.PageDestination.Controls.Add(this.ControlDestPath);
            this.PageDestination.Description = "Please specify the destination folder";
            this.PageDestination.IsFinal = false;
            this.PageDestination.Location = new System.Drawing.Point(4, 22);
            this.PageDestination.Margin = new System.Windows.Forms.Padding(0);
            this.PageDestination.Name = "PageDestination";
            this.PageDestination.Next = this.PageExcludePaths;
            this.PageDestination.Prev = null;
            this.PageDestination.Size = new System.Drawing.Size(487, 284);
            this.PageDestination.TabIndex = 8;
            this.PageDestination.Text = "PageDestination";
            this.PageDestination.Title = "Specify destination";
            this.PageDestination.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(400, 144);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(26, 21);
            this.button3.TabIndex = 9;
            this.button3.Text = "...";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(61, 120);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(223, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Select folder  wich will be used as destination:";
            // 
            // ControlDestPath
            // 
            this.ControlDestPath.Location = new System.Drawing.Point(64, 145);
            this.ControlDestPath.Name = "ControlDestPath";
            this.ControlDestPath.Size = new System.Drawing.Size(335, 20);
            this.ControlDestPath.TabIndex = 7;
            // 
            // ControlOriginalAddress
            // 
            this.ControlOriginalAddress.DataSource = null;
            this.ControlOriginalAddress.Location = new System.Drawing.Point(137, 97);
            this.ControlOriginalAddress.Name = "ControlOriginalAddress";
            this.ControlOriginalAddress.Size = new System.Drawing.Size(212, 91);
            this.ControlOriginalAddress.TabIndex = 2;
            // 
            // AddProjectWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 359);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AddProjectWizard";
            this.Text = " Folder Project Wizard";
            this.wizardControl.WizardPages.ResumeLayout(false);
            this.wizardControl.ResumeLayout(false);
            this.PageSelectType.ResumeLayout(false);
            this.PageSelectType.PerformLayout();
            this.PageSpecifyTag.ResumeLayout(false);
            this.PageSpecifyTag.PerformLayout();
            this.PageSpecifyFolder.ResumeLayout(false);
            this.PageSpecifyFolder.PerformLayout();
            this.PageExcludePaths.ResumeLayout(false);
            this.PageExcludePaths.PerformLayout();
            this.PageFinish.ResumeLayout(false);
            this.PageFinish.PerformLayout();
            this.PageOriginalAddress.ResumeLayout(false);
            this.PageTask.ResumeLayout(false);
            this.PageSource.ResumeLayout(false);
            this.PageSource.PerformLayout();
            this.PageDestination.ResumeLayout(false);
            this.PageDestination.PerformLayout();
            this.ResumeLayout(false);

        }

        private Sunny.UI.Wizard.WizardPage PageSelectType;
        private Sunny.UI.Wizard.WizardPage PageSpecifyTag;
        private Sunny.UI.Wizard.WizardPage PageSpecifyFolder;
        private System.Windows.Forms.TextBox ControlTag;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox ControlPath;
        private Sunny.UI.Wizard.WizardPage PageExcludePaths;
        private Replica.DirectoryPathCollectionComponent ControlExcludablePaths;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton radioButtonLocalSync;
        private System.Windows.Forms.RadioButton radioButtonReplica;
        private System.Windows.Forms.RadioButton radioButtonOriginal;
        private Sunny.UI.Wizard.WizardPage PageFinish;
        private Sunny.UI.Wizard.WizardPage PageOriginalAddress;
        private Replica.OriginalAddressControl ControlOriginalAddress;
        private Sunny.UI.Wizard.WizardPage PageTask;
        private Sunny.UI.Editors.PeriodicShedullerTaskControl ControlTask;
        private Sunny.UI.Wizard.WizardPage PageSource;
        private Sunny.UI.Wizard.WizardPage PageDestination;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox ControlSourcePath;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox ControlDestPath;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBoxSaveConfiguration;
    }
}
