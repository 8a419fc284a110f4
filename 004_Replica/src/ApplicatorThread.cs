/*
 * Applies a project's downloaded cache to its directory while holding the project's WaitState
 * mutex. It deletes what the delete stamp lists, creates the create stamp's directories, then
 * copies each cached file over its target and restores its write time. Every step and every
 * failure goes to an IApplyReport, and progress advances per file. The cache is cleared after the
 * pass, then a success or failure notification is sent, and the mutex is released in every case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using log4net;
using Sunny;

namespace Replica
{
	/// <summary>
	/// Применяет кэш проекта к его директории: удаление, затем создание директорий и замена файлов
	/// </summary>
	public class ApplicatorThread : WorkingThreadBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ApplicatorThread));

		protected override void WorkingProc()
		{
			DirectoryProject Project = Configuration.Instance.GetProjectByTag(((ApplyMessage)_Object).Tag);
			IApplyReport Report = new ApplyReportTextFile();
			IDictionary<string, string> dict = new Dictionary<string, string>();

			_log.Debug("Apply попытка захватить мьютекс " + Project.Tag + ".WaitState");
			// Held for the whole apply; WaitOne and ReleaseMutex run on this same thread, as a
			// Mutex requires.
			Project.WaitState.WaitOne();
			try
			{
				ProjectCache Cache = Project.Cache;
				Directory.CreateDirectory(SingletonBase<Settings>.Instance.WorkingFolder + "\\Protocol");
				Report.StartApply(Project);

				Report.OnDeleteStart(Project);
				// Files are deleted before directories; Directory.Delete is not recursive, so a
				// directory that still holds entries fails and is only reported.
				foreach (IDictionary table in new IDictionary[] { Cache.DeleteStamp.FileTable, Cache.DeleteStamp.DirectoryTable })
					foreach (DictionaryEntry entry in table)
					{
						FileInstanceInfo fi = (FileInstanceInfo)entry.Value;
						try
						{
							if (fi.IsDirectory)
								Directory.Delete(fi.Path);
							else
								File.Delete(fi.Path);
							Report.OnDelete(fi);
						}
						catch (Exception E)
						{
							Report.OnDeleteFail(fi, E.Message);
						}
					}
				Report.OnDeleteFinish(Project);

				Report.OnReplaceStart(Project);
				Project.ProgressInfo.ApplyingUpdates.MaxValue = Cache.CreateStamp.FileTable.Count;
				foreach (DictionaryEntry entry in Cache.CreateStamp.DirectoryTable)
					Directory.CreateDirectory(Path.Combine(Project.Path, (string)entry.Key));
				foreach (DictionaryEntry entry in Cache.CreateStamp.FileTable)
				{
					string target = Path.Combine(Project.Path, (string)entry.Key);
					try
					{
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						File.Copy(Cache.GetFileName((string)entry.Key), target, true);
						// The original's write time is restored so the next CompareStamps sees the
						// file as unchanged.
						File.SetLastWriteTime(target, ((FileInstanceInfo)entry.Value).Date);
						Report.OnReplace(new FileInstanceInfo(target));
					}
					catch (Exception E)
					{
						Report.OnReplaceFail(new FileInstanceInfo(target, (string)entry.Key, DateTime.Now, false), E.Message);
					}
					// Advanced even after a failed copy, so progress still reaches the file count
					// set as MaxValue.
					Project.ProgressInfo.ApplyingUpdates.Inc(1);
				}
				Report.OnReplaceFinish(Project);
				Report.FinishApply(Project);
				Project.ProgressInfo.ApplyingUpdates.Finish();
				Cache.Clear();

				dict.Add("Tag", Project.Tag);
				dict.Add("Attachment", Report.GetFileName());
				Configuration.Instance.NotificationConfig.FinishSynchronization.Send(dict);
			}
			catch (Exception E)
			{
				_log.Error("Ошибка при применении изменений " + Project.Tag, E);
				// The dictionary may already hold entries from the success path.
				dict.Clear();
				dict.Add("Tag", Project.Tag);
				dict.Add("Reason", E.Message);
				Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
			}
			finally
			{
				Project.WaitState.ReleaseMutex();
				_log.Debug("Apply освободили мьютекс " + Project.Tag + ".WaitState");
			}
		}
	}
}
