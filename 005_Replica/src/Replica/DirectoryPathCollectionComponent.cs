/*
 * Two WinForms controls for editing project settings: a path list with Add and Remove buttons that
 * stores chosen directories relative to a root, and a three-box editor bound to an
 * OriginalAddress. Both edit, in place, a data source object assigned from outside.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Sunny;

namespace Replica
{
	/// <summary>
	/// Список путей относительно RootFolder: добавить (выбор директории внутри RootFolder) и удалить
	/// </summary>
	public class DirectoryPathCollectionComponent : UserControl
	{
		private ListBox _List = new ListBox();
		private Button _Add = new Button(), _Remove = new Button();
		private BindingList<string> _DataSource;
		private string _RootFolder;

		public DirectoryPathCollectionComponent()
		{
			_Add.Text = "Add";
			_Remove.Text = "Remove";
			_Add.Dock = _Remove.Dock = DockStyle.Top;
			// The folder picker opens at _RootFolder, and its result is cast to string before
			// AddPath.
			_Add.Click += delegate { AddPath((string)new FolderNameEditor().EditValue(null, null, _RootFolder)); };
			_Remove.Click += delegate
			{
				if (_DataSource != null && _List.SelectedItem != null)
					_DataSource.Remove((string)_List.SelectedItem);
			};
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Right;
			buttons.Width = 70;
			buttons.Controls.Add(_Remove);
			// Controls added later dock first, so Add sits above Remove, and the button panel
			// claims the right edge before the list fills the rest.
			buttons.Controls.Add(_Add);
			_List.Dock = DockStyle.Fill;
			_List.IntegralHeight = false;
			Controls.Add(_List);
			Controls.Add(buttons);
		}

		public BindingList<string> DataSource
		{
			get { return _DataSource; }
			set
			{
				_DataSource = value;
				_List.DataSource = value;
			}
		}

		public string RootFolder
		{
			get { return _RootFolder; }
			set { _RootFolder = value; }
		}

		public FlatStyle FlatStyle
		{
			get { return _Add.FlatStyle; }
			set { _Add.FlatStyle = _Remove.FlatStyle = value; }
		}

		/// <summary>
		/// Добавить путь; путь внутри RootFolder хранится относительно него
		/// </summary>
		private void AddPath(string pPath)
		{
			if (_DataSource == null || string.IsNullOrEmpty(pPath) || pPath == _RootFolder) return;
			if (!string.IsNullOrEmpty(_RootFolder))
			{
				// The root gets exactly one trailing separator, so C:\Proj and C:\Proj\ both turn
				// C:\Proj\bin\Debug into bin\Debug, while a path outside the root is kept whole.
				string root = Path.GetFullPath(_RootFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(pPath);
				if (full.StartsWith(root)) pPath = full.Substring(root.Length);
			}
			// Duplicates are ignored.
			if (!_DataSource.Contains(pPath)) _DataSource.Add(pPath);
		}
	}

	/// <summary>
	/// Адрес оригинала: IP, порт сервиса и тег проекта
	/// </summary>
	public class OriginalAddressControl : UserControl
	{
		private TextBox _ServerIp = new TextBox(), _ServerPort = new TextBox(), _Tag = new TextBox();
		private OriginalAddress _DataSource;

		public OriginalAddressControl()
		{
			string[] names = { "Server IP", "Port", "Tag" };
			TextBox[] boxes = { _ServerIp, _ServerPort, _Tag };
			for (int i = 0; i < boxes.Length; i++)
			{
				Label label = new Label();
				label.Text = names[i];
				label.SetBounds(3, 8 + i * 28, 60, 20);
				boxes[i].Name = "textBox" + names[i].Replace(" ", "");
				boxes[i].SetBounds(66, 5 + i * 28, 140, 20);
				Controls.Add(label);
				Controls.Add(boxes[i]);
			}
		}

		public OriginalAddress DataSource
		{
			get { return _DataSource; }
			set
			{
				_DataSource = value;
				// Old bindings are dropped first so the boxes stop writing into the previous
				// address; null leaves them unbound.
				foreach (TextBox box in new TextBox[] { _ServerIp, _ServerPort, _Tag })
					box.DataBindings.Clear();
				if (value == null) return;
				// OnPropertyChanged writes each edit into the address as it is typed, not when the
				// box loses focus.
				_ServerIp.DataBindings.Add("Text", value, "ServerIp", false, DataSourceUpdateMode.OnPropertyChanged);
				_ServerPort.DataBindings.Add("Text", value, "ServerPort", false, DataSourceUpdateMode.OnPropertyChanged);
				_Tag.DataBindings.Add("Text", value, "Tag", false, DataSourceUpdateMode.OnPropertyChanged);
			}
		}
	}
}
