namespace Replica.UI.ProjectComponents
{
	public class ProjectGridView : System.Windows.Forms.UserControl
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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			ProjectGrid = new System.Windows.Forms.DataGridView();
			dataGridViewProgressColumn1 = new Sunny.DataGridViewProgressColumn();
			EnableColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			TagColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ProgressColumn = new Sunny.DataGridViewProgressColumn();
			PathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)ProjectGrid).BeginInit();
			SuspendLayout();
			// 
			// ProjectGrid
			// 
			ProjectGrid.AllowUserToAddRows = false;
			ProjectGrid.AllowUserToDeleteRows = false;
			ProjectGrid.AllowUserToOrderColumns = true;
			ProjectGrid.AllowUserToResizeRows = false;
			ProjectGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			ProjectGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			ProjectGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			ProjectGrid.Columns.AddRange(EnableColumn, TagColumn, ProgressColumn, PathColumn);
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			ProjectGrid.DefaultCellStyle = dataGridViewCellStyle2;
			ProjectGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			ProjectGrid.Location = new System.Drawing.Point(0, 0);
			ProjectGrid.Name = "ProjectGrid";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			ProjectGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			ProjectGrid.RowHeadersVisible = false;
			ProjectGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			ProjectGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			ProjectGrid.Size = new System.Drawing.Size(545, 233);
			ProjectGrid.TabIndex = 0;
			ProjectGrid.CurrentCellDirtyStateChanged += ProjectGrid_CurrentCellDirtyStateChanged;
			// 
			// dataGridViewProgressColumn1
			// 
			dataGridViewProgressColumn1.DataPropertyName = "Progress";
			dataGridViewProgressColumn1.HeaderText = "Progress";
			dataGridViewProgressColumn1.Name = "dataGridViewProgressColumn1";
			dataGridViewProgressColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			dataGridViewProgressColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			dataGridViewProgressColumn1.Width = 200;
			// 
			// EnableColumn
			// 
			EnableColumn.DataPropertyName = "Active";
			EnableColumn.HeaderText = "Enable";
			EnableColumn.Name = "EnableColumn";
			EnableColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			EnableColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			EnableColumn.Width = 52;
			// 
			// TagColumn
			// 
			TagColumn.DataPropertyName = "Tag";
			TagColumn.HeaderText = "Tag";
			TagColumn.Name = "TagColumn";
			// 
			// ProgressColumn
			// 
			ProgressColumn.DataPropertyName = "Progress";
			ProgressColumn.HeaderText = "Progress";
			ProgressColumn.Name = "ProgressColumn";
			ProgressColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			ProgressColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			ProgressColumn.Width = 200;
			// 
			// PathColumn
			// 
			PathColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			PathColumn.DataPropertyName = "Path";
			PathColumn.HeaderText = "Path";
			PathColumn.MinimumWidth = 100;
			PathColumn.Name = "PathColumn";
			// 
			// ProjectGridView
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(ProjectGrid);
			Name = "ProjectGridView";
			Size = new System.Drawing.Size(545, 233);
			((System.ComponentModel.ISupportInitialize)ProjectGrid).EndInit();
			ResumeLayout(false);
		}
		private Sunny.DataGridViewProgressColumn dataGridViewProgressColumn1;
		private System.Windows.Forms.DataGridViewCheckBoxColumn EnableColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn TagColumn;
		private Sunny.DataGridViewProgressColumn ProgressColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn PathColumn;

		#endregion

		public System.Windows.Forms.DataGridView ProjectGrid;

		public ProjectGridView()
		{
			InitializeComponent();
			ProjectGrid.AutoGenerateColumns = false;
			ProjectGrid.DataBindings.DefaultDataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnValidation;
		}

		public System.ComponentModel.BindingList<DirectoryProject> DataSource
		{
			get
			{
				return ProjectGrid.DataSource as System.ComponentModel.BindingList<DirectoryProject>;
			}
			set
			{
				ProjectGrid.DataSource = value;
				if (value == null) return;
				if (ProjectGrid.Rows.Count > 0)
					ProjectGrid.CurrentCell = ProjectGrid[1, 0];
			}
		}

		public event System.EventHandler CurrentCellChanged
		{
			add { ProjectGrid.CurrentCellChanged += value; }
			remove { ProjectGrid.CurrentCellChanged -= value; }
		}

		public DirectoryProject CurrentProject
		{
			get { return ProjectGrid.CurrentRow == null ? null : ProjectGrid.CurrentRow.DataBoundItem as DirectoryProject; }
			set
			{
				for (int i = 0; i < ProjectGrid.Rows.Count; i++)
				{
					if (ProjectGrid.Rows[i].DataBoundItem == value)
					{
						ProjectGrid.CurrentCell = ProjectGrid[1, i];
						i = ProjectGrid.Rows.Count;
					}
				}
			}
		}

		private void ProjectGrid_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
		{
			if (ProjectGrid.IsCurrentCellDirty && ProjectGrid.Columns[ProjectGrid.CurrentCell.ColumnIndex] == EnableColumn)
			{
				ProjectGrid.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
			}
		}
	}
}
