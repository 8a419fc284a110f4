namespace SConfig
{
	public class ProjectPropertiesEditor : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			listBox1 = new System.Windows.Forms.ListBox();
			PropertiesArea = new System.Windows.Forms.Panel();
			propertyPanel1 = new Sunny.UI.PropertyPanel();
			propertyBlockSheduller = new Sunny.UI.PropertyBlock();
			ControlTask = new Sunny.UI.Editors.PeriodicShedullerTaskControl();
			propertyBlockOriginalLocation = new Sunny.UI.PropertyBlock();
			ControlOriginalAddress = new Replica.OriginalAddressControl();
			propertyBlockExcludablePath = new Sunny.UI.PropertyBlock();
			ControlExcludablePaths = new Replica.DirectoryPathCollectionComponent();
			propertyBlockCommon = new Sunny.UI.PropertyBlock();
			LabelPath = new System.Windows.Forms.Label();
			ControlPath = new System.Windows.Forms.TextBox();
			LabelTag = new System.Windows.Forms.Label();
			ControlTag = new System.Windows.Forms.TextBox();
			buttonPath = new System.Windows.Forms.Button();
			propertyPanel1.SuspendLayout();
			propertyBlockSheduller.PropertiesArea.SuspendLayout();
			propertyBlockSheduller.SuspendLayout();
			propertyBlockOriginalLocation.PropertiesArea.SuspendLayout();
			propertyBlockOriginalLocation.SuspendLayout();
			propertyBlockExcludablePath.PropertiesArea.SuspendLayout();
			propertyBlockExcludablePath.SuspendLayout();
			propertyBlockCommon.PropertiesArea.SuspendLayout();
			propertyBlockCommon.SuspendLayout();
			SuspendLayout();
			// 
			// listBox1
			// 
			listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			listBox1.FormattingEnabled = true;
			listBox1.Location = new System.Drawing.Point(0, 0);
			listBox1.Name = "listBox1";
			listBox1.Size = new System.Drawing.Size(246, 108);
			listBox1.TabIndex = 0;
			// 
			// PropertiesArea
			// 
			PropertiesArea.Dock = System.Windows.Forms.DockStyle.Fill;
			PropertiesArea.Location = new System.Drawing.Point(0, 26);
			PropertiesArea.Name = "PropertiesArea";
			PropertiesArea.Size = new System.Drawing.Size(268, 118);
			PropertiesArea.TabIndex = 6;
			// 
			// propertyPanel1
			// 
			propertyPanel1.AutoScroll = true;
			propertyPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			propertyPanel1.Controls.Add(propertyBlockSheduller);
			propertyPanel1.Controls.Add(propertyBlockOriginalLocation);
			propertyPanel1.Controls.Add(propertyBlockExcludablePath);
			propertyPanel1.Controls.Add(propertyBlockCommon);
			propertyPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			propertyPanel1.Location = new System.Drawing.Point(0, 0);
			propertyPanel1.Name = "propertyPanel1";
			propertyPanel1.Size = new System.Drawing.Size(272, 508);
			propertyPanel1.TabIndex = 0;
			propertyPanel1.Paint += propertyPanel1_Paint;
			// 
			// propertyBlockSheduller
			// 
			propertyBlockSheduller.Active = false;
			propertyBlockSheduller.Dock = System.Windows.Forms.DockStyle.Top;
			propertyBlockSheduller.Expanded = true;
			propertyBlockSheduller.Location = new System.Drawing.Point(0, 376);
			propertyBlockSheduller.Name = "propertyBlockSheduller";
			// 
			// propertyBlockSheduller.PropertiesArea
			// 
			propertyBlockSheduller.PropertiesArea.Controls.Add(ControlTask);
			propertyBlockSheduller.PropertiesArea.Dock = System.Windows.Forms.DockStyle.Fill;
			propertyBlockSheduller.PropertiesArea.Location = new System.Drawing.Point(0, 26);
			propertyBlockSheduller.PropertiesArea.Name = "PropertiesArea";
			propertyBlockSheduller.PropertiesArea.Size = new System.Drawing.Size(270, 90);
			propertyBlockSheduller.PropertiesArea.TabIndex = 6;
			propertyBlockSheduller.Size = new System.Drawing.Size(270, 116);
			propertyBlockSheduller.TabIndex = 3;
			// 
			// ControlTask
			// 
			ControlTask.DataSource = null;
			ControlTask.Location = new System.Drawing.Point(11, 7);
			ControlTask.Name = "ControlTask";
			ControlTask.Size = new System.Drawing.Size(202, 83);
			ControlTask.TabIndex = 9;
			// 
			// propertyBlockOriginalLocation
			// 
			propertyBlockOriginalLocation.Active = false;
			propertyBlockOriginalLocation.Dock = System.Windows.Forms.DockStyle.Top;
			propertyBlockOriginalLocation.Expanded = true;
			propertyBlockOriginalLocation.Location = new System.Drawing.Point(0, 245);
			propertyBlockOriginalLocation.Name = "propertyBlockOriginalLocation";
			// 
			// propertyBlockOriginalLocation.PropertiesArea
			// 
			propertyBlockOriginalLocation.PropertiesArea.Controls.Add(ControlOriginalAddress);
			propertyBlockOriginalLocation.PropertiesArea.Dock = System.Windows.Forms.DockStyle.Fill;
			propertyBlockOriginalLocation.PropertiesArea.Location = new System.Drawing.Point(0, 26);
			propertyBlockOriginalLocation.PropertiesArea.Name = "PropertiesArea";
			propertyBlockOriginalLocation.PropertiesArea.Size = new System.Drawing.Size(270, 105);
			propertyBlockOriginalLocation.PropertiesArea.TabIndex = 6;
			propertyBlockOriginalLocation.Size = new System.Drawing.Size(270, 131);
			propertyBlockOriginalLocation.TabIndex = 2;
			// 
			// ControlOriginalAddress
			// 
			ControlOriginalAddress.DataSource = null;
			ControlOriginalAddress.Location = new System.Drawing.Point(5, 7);
			ControlOriginalAddress.Name = "ControlOriginalAddress";
			ControlOriginalAddress.Size = new System.Drawing.Size(212, 91);
			ControlOriginalAddress.TabIndex = 0;
			// 
			// propertyBlockExcludablePath
			// 
			propertyBlockExcludablePath.Active = false;
			propertyBlockExcludablePath.Dock = System.Windows.Forms.DockStyle.Top;
			propertyBlockExcludablePath.Expanded = true;
			propertyBlockExcludablePath.Location = new System.Drawing.Point(0, 99);
			propertyBlockExcludablePath.Name = "propertyBlockExcludablePath";
			// 
			// propertyBlockExcludablePath.PropertiesArea
			// 
			propertyBlockExcludablePath.PropertiesArea.Controls.Add(ControlExcludablePaths);
			propertyBlockExcludablePath.PropertiesArea.Dock = System.Windows.Forms.DockStyle.Fill;
			propertyBlockExcludablePath.PropertiesArea.Location = new System.Drawing.Point(0, 26);
			propertyBlockExcludablePath.PropertiesArea.Name = "PropertiesArea";
			propertyBlockExcludablePath.PropertiesArea.Size = new System.Drawing.Size(270, 120);
			propertyBlockExcludablePath.PropertiesArea.TabIndex = 6;
			propertyBlockExcludablePath.Size = new System.Drawing.Size(270, 146);
			propertyBlockExcludablePath.TabIndex = 1;
			// 
			// ControlExcludablePaths
			// 
			ControlExcludablePaths.AutoSize = true;
			ControlExcludablePaths.DataSource = null;
			ControlExcludablePaths.Dock = System.Windows.Forms.DockStyle.Fill;
			ControlExcludablePaths.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			ControlExcludablePaths.Location = new System.Drawing.Point(0, 0);
			ControlExcludablePaths.Name = "ControlExcludablePaths";
			ControlExcludablePaths.RootFolder = null;
			ControlExcludablePaths.Size = new System.Drawing.Size(270, 120);
			ControlExcludablePaths.TabIndex = 0;
			// 
			// propertyBlockCommon
			// 
			propertyBlockCommon.Active = false;
			propertyBlockCommon.Dock = System.Windows.Forms.DockStyle.Top;
			propertyBlockCommon.Expanded = true;
			propertyBlockCommon.Location = new System.Drawing.Point(0, 0);
			propertyBlockCommon.Name = "propertyBlockCommon";
			// 
			// propertyBlockCommon.PropertiesArea
			// 
			propertyBlockCommon.PropertiesArea.Controls.Add(LabelPath);
			propertyBlockCommon.PropertiesArea.Controls.Add(ControlPath);
			propertyBlockCommon.PropertiesArea.Controls.Add(LabelTag);
			propertyBlockCommon.PropertiesArea.Controls.Add(ControlTag);
			propertyBlockCommon.PropertiesArea.Controls.Add(buttonPath);
			propertyBlockCommon.PropertiesArea.Dock = System.Windows.Forms.DockStyle.Fill;
			propertyBlockCommon.PropertiesArea.Location = new System.Drawing.Point(0, 26);
			propertyBlockCommon.PropertiesArea.Name = "PropertiesArea";
			propertyBlockCommon.PropertiesArea.Size = new System.Drawing.Size(270, 73);
			propertyBlockCommon.PropertiesArea.TabIndex = 6;
			propertyBlockCommon.Size = new System.Drawing.Size(270, 99);
			propertyBlockCommon.TabIndex = 0;
			// 
			// LabelPath
			// 
			LabelPath.AutoSize = true;
			LabelPath.Location = new System.Drawing.Point(15, 40);
			LabelPath.Name = "LabelPath";
			LabelPath.Size = new System.Drawing.Size(29, 13);
			LabelPath.TabIndex = 13;
			LabelPath.Text = "Path";
			// 
			// ControlPath
			// 
			ControlPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			ControlPath.Location = new System.Drawing.Point(55, 38);
			ControlPath.Name = "ControlPath";
			ControlPath.Size = new System.Drawing.Size(159, 20);
			ControlPath.TabIndex = 1;
			// 
			// LabelTag
			// 
			LabelTag.AutoSize = true;
			LabelTag.Location = new System.Drawing.Point(15, 14);
			LabelTag.Name = "LabelTag";
			LabelTag.Size = new System.Drawing.Size(26, 13);
			LabelTag.TabIndex = 14;
			LabelTag.Text = "Tag";
			// 
			// ControlTag
			// 
			ControlTag.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			ControlTag.Location = new System.Drawing.Point(55, 12);
			ControlTag.Name = "ControlTag";
			ControlTag.Size = new System.Drawing.Size(159, 20);
			ControlTag.TabIndex = 0;
			// 
			// buttonPath
			// 
			buttonPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonPath.Location = new System.Drawing.Point(220, 38);
			buttonPath.Margin = new System.Windows.Forms.Padding(0);
			buttonPath.Name = "buttonPath";
			buttonPath.Size = new System.Drawing.Size(26, 20);
			buttonPath.TabIndex = 2;
			buttonPath.Text = "...";
			buttonPath.UseVisualStyleBackColor = true;
			buttonPath.Click += buttonPath_Click;
			// 
			// ProjectPropertiesEditor
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(propertyPanel1);
			Name = "ProjectPropertiesEditor";
			Size = new System.Drawing.Size(272, 508);
			Validated += ProjectPropertiesEditor_Validated;
			propertyPanel1.ResumeLayout(false);
			propertyBlockSheduller.PropertiesArea.ResumeLayout(false);
			propertyBlockSheduller.ResumeLayout(false);
			propertyBlockOriginalLocation.PropertiesArea.ResumeLayout(false);
			propertyBlockOriginalLocation.ResumeLayout(false);
			propertyBlockExcludablePath.PropertiesArea.ResumeLayout(false);
			propertyBlockExcludablePath.PropertiesArea.PerformLayout();
			propertyBlockExcludablePath.ResumeLayout(false);
			propertyBlockCommon.PropertiesArea.ResumeLayout(false);
			propertyBlockCommon.PropertiesArea.PerformLayout();
			propertyBlockCommon.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private Replica.DirectoryProject _Project;

		private Sunny.UI.PropertyPanel propertyPanel1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Panel PropertiesArea;
		private Sunny.UI.PropertyBlock propertyBlockCommon;
		private System.Windows.Forms.Label LabelPath;
		private System.Windows.Forms.TextBox ControlPath;
		private System.Windows.Forms.Label LabelTag;
		private System.Windows.Forms.TextBox ControlTag;
		private System.Windows.Forms.Button buttonPath;
		private Sunny.UI.PropertyBlock propertyBlockExcludablePath;
		private Replica.DirectoryPathCollectionComponent ControlExcludablePaths;
		private Sunny.UI.PropertyBlock propertyBlockOriginalLocation;
		private Sunny.UI.PropertyBlock propertyBlockSheduller;
		private Replica.OriginalAddressControl ControlOriginalAddress;
		private Sunny.UI.Editors.PeriodicShedullerTaskControl ControlTask;

		public ProjectPropertiesEditor()
		{
			InitializeComponent();
		}

		private void Bind()
		{
			if (_Project == null) return;

			ControlTag.DataBindings.Clear();
			ControlTag.DataBindings.DefaultDataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged;
			ControlTag.DataBindings.Add("Text", _Project, "Tag");

			ControlPath.DataBindings.Clear();
			ControlPath.DataBindings.DefaultDataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged;
			ControlPath.DataBindings.Add("Text", _Project, "Path");

			ControlExcludablePaths.DataSource = _Project.ExcludablePaths;
			ControlExcludablePaths.DataBindings.Clear();
			ControlExcludablePaths.DataBindings.Add("RootFolder", _Project, "Path");



			ControlOriginalAddress.DataSource = _Project.OriginalAddress;
			ControlTask.DataSource = _Project.Task;

		}

		public Replica.DirectoryProject Project
		{
			get { return _Project; }
			set
			{
				if (value == null)
					return;

				_Project = value;
				Bind();
			}
		}

		private void propertyPanel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void buttonPath_Click(object sender, System.EventArgs e)
		{
			Sunny.FolderNameEditor edit = new Sunny.FolderNameEditor();
			_Project.Path = (string)edit.EditValue(null, null, _Project.Path);
		}

		private void ProjectPropertiesEditor_Validated(object sender, System.EventArgs e)
		{

		}
	}
}
