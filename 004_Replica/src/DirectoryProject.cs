/*
 * Describes one synchronized directory and its runtime state. Tag, path, exclusions, origin
 * address and schedule task are serialized; the mutex, cache and progress are rebuilt by InitLive
 * after construction and after binary deserialization. GetStamp snapshots the directory into
 * relative-path tables minus excluded paths, and CompareStamps compares that snapshot with the
 * origin's stamp to fill the ProjectCache's create and delete stamps. The cache holds those stamps
 * and the downloaded files until they are applied. PathComparer orders paths deepest first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;
using Sunny;
using Sunny.MQ;

namespace Replica
{
	/// <summary>
	/// Проект синхронизации директории: оригинал или реплика
	/// </summary>
	[Serializable]
	public class DirectoryProject : INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized, so subscribers such as bound controls do not travel with the project.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		private string _Tag;
		[XmlAttribute]
		public string Tag
		{
			get { return _Tag; }
			set { _Tag = value; NotifyPropertyChanged("Tag"); }
		}

		private string _Path;
		[XmlAttribute]
		public string Path
		{
			get { return _Path; }
			set { _Path = value; NotifyPropertyChanged("Path"); }
		}

		private bool _Active = true;
		[XmlAttribute]
		public bool Active
		{
			get { return _Active; }
			set { _Active = value; NotifyPropertyChanged("Active"); }
		}

		public FixBindingList<string> ExcludablePaths = new FixBindingList<string>();
		public OriginalAddress OriginalAddress = new OriginalAddress();
		public PeriodicShedullerTask Task = new PeriodicShedullerTask();

		[NonSerialized]
		private double _Progress;
		[XmlIgnore]
		public double Progress
		{
			get { return _Progress; }
			set { _Progress = value; NotifyPropertyChanged("Progress"); }
		}

		[NonSerialized]
		private SyncProgressInfo _ProgressInfo;
		[XmlIgnore]
		public SyncProgressInfo ProgressInfo
		{
			get { return _ProgressInfo; }
		}

		[NonSerialized]
		private ProcState _SyncState;
		[XmlIgnore]
		public ProcState SyncState
		{
			get { return _SyncState; }
			set { _SyncState = value; }
		}

		[NonSerialized]
		private Mutex _WaitState;
		[XmlIgnore]
		public Mutex WaitState
		{
			get { return _WaitState; }
		}

		[NonSerialized]
		private ProjectCache _Cache;
		[XmlIgnore]
		public ProjectCache Cache
		{
			get { return _Cache; }
		}

		public DirectoryProject()
		{
			InitLive();
		}

		/// <summary>
		/// BinaryFormatter runs no constructor, so without this the mutex, cache and progress info
		/// would be null after deserialization.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			InitLive();
		}

		private void InitLive()
		{
			_WaitState = new Mutex();
			_Cache = new ProjectCache(this);
			_ProgressInfo = new SyncProgressInfo();
			// Прогресс расходится по очереди сообщений (NMProgress) при каждом изменении целого процента
			_ProgressInfo.PropertyChanged += delegate
			{
				// Only whole-percent changes go out: 41.2 to 41.9 sends nothing, while reaching 42
				// sets Progress and sends one NMProgress.
				int progress = (int)_ProgressInfo.Progress;
				if (progress == (int)_Progress) return;
				Progress = progress;
				MessageQueue.Instance.Send(new NMProgress(_Tag, progress));
			};
		}

		/// <summary>
		/// Поставить загруженные изменения в очередь на применение
		/// </summary>
		public void AddToQueueForApply()
		{
			MessageQueue.Instance.Send(new ApplyMessage(_Tag));
		}

		/// <summary>
		/// Слепок директории проекта; ключи - пути относительно директории проекта
		/// </summary>
		public DirectoryStamp GetStamp()
		{
			DirectoryStamp stamp = new DirectoryStamp();
			string root = System.IO.Path.GetFullPath(_Path);
			// Throws if the directory is missing; CompareStamps checks Directory.Exists before
			// calling.
			foreach (string entry in Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories))
			{
				FileInstanceInfo info = new FileInstanceInfo(entry);
				// Keys are the entry path minus the root and one separator: root C:\Data and entry
				// C:\Data\sub\a.txt give sub\a.txt, and TrimEnd makes a root given as C:\Data\
				// yield the same key.
				string key = info.Path.Substring(root.TrimEnd(System.IO.Path.DirectorySeparatorChar).Length + 1);
				if (info.IsDirectory)
					stamp.DirectoryTable[key] = info;
				else
					stamp.FileTable[key] = info;
			}
			return RemoveExcludablePaths(stamp);
		}

		/// <summary>
		/// Убрать из слепка исключенные пути и все, что лежит внутри них
		/// </summary>
		public DirectoryStamp RemoveExcludablePaths(DirectoryStamp pStamp)
		{
			foreach (string excluded in ExcludablePaths)
			{
				char separator = System.IO.Path.DirectorySeparatorChar;
				// Both slash kinds become the platform separator and outer separators are trimmed,
				// so \bin\ and bin/ both match the key bin.
				string path = excluded.Replace('\\', separator).Replace('/', separator).Trim(separator);
				// Keys are copied into an ArrayList first, since removing from a table while
				// enumerating its own Keys would throw; a key matches as the path itself or
				// anything under it, so bin removes bin and bin\x.dll but keeps binary.
				foreach (IDictionary table in new IDictionary[] { pStamp.DirectoryTable, pStamp.FileTable })
					foreach (string key in new ArrayList(table.Keys))
						if (key == path || key.StartsWith(path + separator))
							table.Remove(key);
			}
			return pStamp;
		}

		/// <summary>
		/// Сравнить слепок оригинала с директорией проекта. Кэш получает, что создать (новые и измененные
		/// по размеру или дате) и что удалить; pCreateStamp - копия того, что создать, для запроса файлов
		/// </summary>
		public void CompareStamps(DirectoryStamp pOriginal, out DirectoryStamp pCreateStamp)
		{
			// A missing project directory compares as empty, so every original entry is created
			// and nothing is deleted.
			DirectoryStamp local = Directory.Exists(_Path) ? GetStamp() : new DirectoryStamp();
			DirectoryStamp create = new DirectoryStamp();
			DirectoryStamp delete = new DirectoryStamp();

			foreach (DictionaryEntry entry in pOriginal.DirectoryTable)
				if (!local.DirectoryTable.ContainsKey(entry.Key))
					create.DirectoryTable.Add(entry.Key, entry.Value);
			// A file is recreated when it is missing, has another size, or is dated a millisecond
			// or more apart: 5,000 ticks (0.5 ms) apart counts as equal, 10,000 ticks does not.
			foreach (DictionaryEntry entry in pOriginal.FileTable)
			{
				FileInstanceInfo original = (FileInstanceInfo)entry.Value;
				FileInstanceInfo present = (FileInstanceInfo)local.FileTable[entry.Key];
				// время, установленное файлу реплики, может потерять доли микросекунды
				if (present == null || present.Size != original.Size
					|| Math.Abs((present.Date - original.Date).Ticks) >= TimeSpan.TicksPerMillisecond)
					create.FileTable.Add(entry.Key, original);
			}
			// Local entries the original lacks are deleted; excluded local paths never reach here,
			// since GetStamp dropped them.
			foreach (DictionaryEntry entry in local.DirectoryTable)
				if (!pOriginal.DirectoryTable.ContainsKey(entry.Key))
					delete.DirectoryTable.Add(entry.Key, entry.Value);
			foreach (DictionaryEntry entry in local.FileTable)
				if (!pOriginal.FileTable.ContainsKey(entry.Key))
					delete.FileTable.Add(entry.Key, entry.Value);

			_Cache.CreateStamp = create;
			_Cache.DeleteStamp = delete;
			// The caller gets Clone() of the create stamp rather than the object the cache now
			// holds.
			pCreateStamp = (DirectoryStamp)create.Clone();
		}

		private void NotifyPropertyChanged(string pName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(pName));
		}

		public override string ToString()
		{
			return _Tag;
		}
	}

	/// <summary>
	/// Адрес оригинала: сервис и тег проекта на нем
	/// </summary>
	[Serializable]
	public class OriginalAddress
	{
		private string _Tag;
		[XmlAttribute]
		public string Tag
		{
			get { return _Tag; }
			set { _Tag = value; }
		}

		private string _ServerIp;
		[XmlAttribute]
		public string ServerIp
		{
			get { return _ServerIp; }
			set { _ServerIp = value; }
		}

		private int _ServerPort;
		[XmlAttribute]
		public int ServerPort
		{
			get { return _ServerPort; }
			set { _ServerPort = value; }
		}
	}

	/// <summary>
	/// Упорядочивает пути так, что вложенные идут раньше родительских
	/// </summary>
	[Serializable]
	public class PathComparer : IComparer
	{
		/// <summary>
		/// Deeper paths sort first and ties fall back to ordinal order: a\b has depth 2 and a has
		/// depth 1, so Compare(a\b, a) is 1 - 2 = -1.
		/// </summary>
		public int Compare(object x, object y)
		{
			string a = (string)x, b = (string)y;
			int depth = Depth(b) - Depth(a);
			return depth != 0 ? depth : string.CompareOrdinal(a, b);
		}

		private static int Depth(string pPath)
		{
			return pPath.Split('\\', '/').Length;
		}
	}

	/// <summary>
	/// Кэш проекта: загруженные с оригинала файлы до их применения (WorkingFolder\Cache\Tag)
	/// </summary>
	public class ProjectCache
	{
		private DirectoryProject _Project;
		public DirectoryStamp CreateStamp = new DirectoryStamp();
		public DirectoryStamp DeleteStamp = new DirectoryStamp();

		public ProjectCache(DirectoryProject pProject)
		{
			_Project = pProject;
		}

		public string Folder
		{
			get { return SingletonBase<Settings>.Instance.WorkingFolder + "\\Cache\\" + _Project.Tag; }
		}

		/// <summary>
		/// Maps a stamp key to its cached copy: key sub\a.txt lands in
		/// WorkingFolder\Cache\Tag\sub\a.txt.
		/// </summary>
		public string GetFileName(string pKey)
		{
			return Folder + "\\" + pKey;
		}

		/// <summary>
		/// Выгрузить pCount файлов из контейнера в кэш
		/// </summary>
		public void UnloadContainer(FileContainerReader pReader, int pCount)
		{
			// pCount counts every entry read, directories included; directory entries get no file
			// and no progress step.
			for (int i = 0; i < pCount; i++)
			{
				FileInstanceInfo info = pReader.ReadInfo();
				if (info.IsDirectory) continue;
				string fileName = GetFileName(info.Path);
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
				// FileMode.Create overwrites a copy left by an earlier download.
				using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
					pReader.ReadBody(stream);
				_Project.ProgressInfo.GettingUpdates.Inc(1);
			}
		}

		/// <summary>
		/// Called by ApplicatorThread after the apply pass; removes the stamps and the downloaded
		/// files together.
		/// </summary>
		public void Clear()
		{
			CreateStamp.Clear();
			DeleteStamp.Clear();
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
		}
	}
}
