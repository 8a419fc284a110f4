using System;
using System.Collections;

namespace Replica
{
	/// <summary>
	/// Sent by BinaryFormatter, which accepts only StampTypes; a field of a new type must be added
	/// there too.
	/// </summary>
	[Serializable]
	public class DirectoryStamp
		// Слепок директории. Кэшируется в файлах projectTag.cache
	{
		public SortedList DirectoryTable;
		public Hashtable FileTable;
		/// <summary>
		/// Типы, из которых состоит слепок: только они принимаются по сети
		/// </summary>
		public static readonly Type[] StampTypes = { typeof(DirectoryStamp), typeof(SortedList), new SortedList().Keys.GetType(), new SortedList().Values.GetType(), typeof(Hashtable), typeof(PathComparer), typeof(Sunny.FileInstanceInfo), typeof(System.IO.FileAttributes) };

		#region Methodes
		public int TotalCount
		{
			get
			{
				return FileTable.Count + DirectoryTable.Count;
			}
		}
		public void Clear()
		{
			DirectoryTable.Clear();
			FileTable.Clear();
		}

		#endregion

		/// <summary>
		/// Both tables are shallow copies, so the clone shares entry objects but can be cleared
		/// independently.
		/// </summary>
		public object Clone()
		{
			DirectoryStamp clone = new DirectoryStamp();
			clone.DirectoryTable = this.DirectoryTable.Clone() as SortedList;
			clone.FileTable = this.FileTable.Clone() as Hashtable;
			return clone;
		}

		public DirectoryStamp()
		{
			DirectoryTable = new SortedList(new PathComparer()); // Настраиваем его так, чтобы среди элементов сначала
			FileTable = new Hashtable();						// Шли вложенные, а потом простые
		}
	}
}
