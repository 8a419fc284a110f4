namespace Replica.UI
{
	public class ServiceManagmentForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ServiceManagmentConsole serviceManagmentConsole1;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			serviceManagmentConsole1 = new ServiceManagmentConsole();
			SuspendLayout();
			// 
			// serviceManagmentConsole1
			// 
			serviceManagmentConsole1.Dock = System.Windows.Forms.DockStyle.Fill;
			serviceManagmentConsole1.Location = new System.Drawing.Point(0, 0);
			serviceManagmentConsole1.Name = "serviceManagmentConsole1";
			serviceManagmentConsole1.Size = new System.Drawing.Size(555, 383);
			serviceManagmentConsole1.TabIndex = 0;
			// 
			// ServiceManagmentForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(555, 383);
			Controls.Add(serviceManagmentConsole1);
			Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			Name = "ServiceManagmentForm";
			ShowInTaskbar = false;
			Text = "ServiceManagmentForm";
			ResumeLayout(false);
		}

		#endregion

		public ServiceManagmentForm()
		{
			InitializeComponent();
		}
	}
}
