/*
 * Runs one replica-side synchronization for the project named in the queued SyncMessage. While
 * holding the project's WaitState mutex, it connects to the original's address and sends USER and
 * PASS. It then fetches the directory stamp, compares it with local state, sends back the part it
 * needs, and unloads the returned file container into the project cache. On success it sends QUIT
 * and queues the project for applying. Failures are reported through SynchronizationFailed
 * notifications, and the finally block resets SyncState and releases the mutex.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Collections;
using log4net;
using Sunny;

namespace Replica
{
	public class NetworkThreadReplica : WorkingThreadBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(NetworkThreadReplica));
		private DirectoryProject Project;
		public NetworkThreadReplica()
		{
		}
		
		protected override void WorkingProc()
		{
			IDictionary<string, string> dict = new Dictionary<string, string>();
			TcpClient CommandSocket = null;
			
			// _Object is cast to SyncMessage, and its tag selects the project from the current
			// configuration.
			Project = Configuration.Instance.GetProjectByTag(((SyncMessage) _Object).Tag) as DirectoryProject;
			try
			{
			try
			{
			_log.Debug("Sync попытка захватить мьютекс " + Project.Tag + ".WaitState");
			// Blocks while another thread holds this project's WaitState mutex, so two syncs of
			// one project do not overlap.
			Project.WaitState.WaitOne();
			_log.Debug("Sync захвачен мьютекс " + Project.Tag + ".WaitState");
		
			Project.SyncState = ProcState.Process;

			if (Project.OriginalAddress.Tag == null)
			{
				_log.Error("Не задан тег оригинала " + Project.Tag);
				dict.Add("Tag",Project.Tag);
				dict.Add("Reason",SingletonBase<Localization>.Instance["UndefinedOriginalTag"]);
				Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
				// Returning here still runs the finally block, which closes nothing (the socket is
				// still null), resets SyncState and releases the mutex.
				return;
			}
		
			dict.Add("Tag",Project.Tag);
			Configuration.Instance.NotificationConfig.StartSynchronization.Send(dict);

			Project.ProgressInfo.Reset();
			CommandSocket = new TcpClient();

			CL_Connect(CommandSocket);
			NetworkStream CommandStream = CommandSocket.GetStream();
			CL_Auth(CommandStream);
			string Result = CL_GetStamp(CommandStream); // Тяжелая функция. Выполняет основную работу

			// On "Error" nothing is queued for applying, and the finally block closes the socket.
			if (Result == "Ok") // То сразу отключаемся
			{
				Network.Write("QUIT",false, CommandStream);
				CommandSocket.Close();

				Project.AddToQueueForApply();
			}
			}
			catch(Exception E)
			{
				_log.Error("Ошибка при синхронизации " + Project.Tag, E);
	
				// The dictionary is cleared because it may already hold Tag from the start
				// notification, and Add throws on a duplicate key.
				dict.Clear();	
				dict.Add("Tag",Project.Tag);
				dict.Add("Reason", E.Message);
				Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
			}
			}
			finally
			{
			if (CommandSocket != null) CommandSocket.Close();
			Project.SyncState = ProcState.Idle;				
			Project.WaitState.ReleaseMutex();
			_log.Debug("Sync освободили мьютекс " + Project.Tag + ".WaitState");

			System.GC.Collect(); // Очистка
			System.GC.WaitForPendingFinalizers();
			}

		}

		/// <summary>
		/// Connects to the original's IP and port. On failure it sends a CouldNotConnect
		/// notification with the service address and rethrows, so the handler in WorkingProc sends
		/// a second SynchronizationFailed notification. Otherwise it returns the server's greeting
		/// line, which the caller ignores.
		/// </summary>
		private string CL_Connect(TcpClient CommandSocket)
		{
			IDictionary<String, String> dict;
			
			try
			{
				CommandSocket.Connect(Project.OriginalAddress.ServerIp, Project.OriginalAddress.ServerPort);
			}
			catch (Exception E)
			{
				dict = new Dictionary<String, String>();
				dict.Add("Reason", (string)SingletonBase<Localization>.Instance["CouldNotConnect"]);
				dict.Add("Tag", Project.Tag);
				dict.Add("Service", Project.OriginalAddress.ServerIp + ":" + Project.OriginalAddress.ServerPort);
				Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
				throw E;
			}
			
			string Answer = Network.Read(CommandSocket.GetStream());
			
			return Answer;
		}

		/// <summary>
		/// Sends USER with the original's tag and throws ProjectNotFoundException if the reply
		/// starts with '0'. Otherwise it sends PASS with the same tag and returns both replies
		/// joined. An empty first reply makes Answer[0] throw.
		/// </summary>
		private string CL_Auth(NetworkStream CommandStream)
		{
			Network.Write("USER " + Project.OriginalAddress.Tag, false, CommandStream);
			string Answer = Network.Read(CommandStream);
			if (Answer[0] == '0') // Если не распознан
			{
				IDictionary<String, String> dict = new Dictionary<string, string>();
				dict.Add("Tag", Project.Tag);
				dict.Add("Reason", (string)SingletonBase<Localization>.Instance["RemoteTagNotFound"]);
				Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
				
				throw new ProjectNotFoundException();
			}
			Network.Write("PASS " + Project.OriginalAddress.Tag, false, CommandStream);
			Answer = Answer + Network.Read(CommandStream);

			return Answer;
		}

		/// <summary>
		/// Requests the original's stamp, compares it with local state, sends back the needed part
		/// after ADDG, and unloads the returned files. It returns "Ok" when the files are unloaded
		/// and "Error" when the stamp read or the ADDG reply fails.
		/// </summary>
		private string CL_GetStamp(NetworkStream CommandStream)
			// Выполняет основную работу. Соединение должно быть кончено
		{
		
			IDictionary<String, String> dict = new Dictionary<String, String>();
			BinaryFormatter Cerealizier = new BinaryFormatter();
			// The binder is given DirectoryStamp.StampTypes, the list of types the stamp is built
			// from.
			Cerealizier.Binder = new TypeListBinder(DirectoryStamp.StampTypes);
			DirectoryStamp OriginalStamp = null;
		
			Network.Write("STMG", false, CommandStream);
			_log.Debug("Отправлен запрос на получение слепка директории");
			
			Project.ProgressInfo.CheckingForUpdates.Inc(8);
		
			DirectoryStamp CreateStamp;

			if (CommandStream.CanRead)
			{
				try
				{
					string Ans = Network.Read(CommandStream);
					if (Ans[0] == '0')
					{
						dict.Add("Tag", Project.Tag);
						// The reason is the text after the first '#' in the reply. With no '#',
						// IndexOf gives -1 and the whole reply is used.
						dict.Add("Reason", Ans.Substring(Ans.IndexOf('#') + 1));
						Configuration.Instance.NotificationConfig.SynchronizationFailed.Send(dict);
						
						_log.Error("Невозможно получить/десериализовать слепок директории. Удаленный компьютер ответил:");
						_log.Error(Ans);
						// This exception is caught just below, so a '0' reply sends the
						// notification and then returns "Error".
						throw new ProjectNotFoundException();					
					}
					OriginalStamp = Cerealizier.Deserialize(CommandStream) as DirectoryStamp;
				}
				catch (Exception E)
				{
					_log.Error("Невозможно получить/десериализовать слепок директории");
					_log.Error(E.Message);
					return "Error";
				}
			}
			else
			{
				_log.Error("Невозможно получить слепок директории");
			}
			
			Project.ProgressInfo.CheckingForUpdates.Inc(10);

			OriginalStamp = Project.RemoveExcludablePaths(OriginalStamp);
			Project.CompareStamps(OriginalStamp, out CreateStamp);
			
			//Закончили проверку на обновления
			Project.ProgressInfo.CheckingForUpdates.Finish();
			
			//Отправляем уведомление об окончании
			dict.Clear();
			dict.Add("Tag", Project.Tag);
			// ToUpdate adds the files in the returned CreateStamp to the directories in
			// Project.Cache.CreateStamp, so 12 files and 3 directories give 15. ToDelete is the
			// total of the cache's DeleteStamp.
			dict.Add("ToUpdate", (CreateStamp.FileTable.Count + Project.Cache.CreateStamp.DirectoryTable.Count).ToString());
			dict.Add("ToDelete", Project.Cache.DeleteStamp.TotalCount.ToString());
			Configuration.Instance.NotificationConfig.FinishCheckingForUpdates.Send(dict);

			Network.Write("ADDG", false, CommandStream);
		
			// The stamp goes out on the same stream right after the ADDG command, and the reply
			// line is checked before any container data is read.
			Cerealizier.Serialize(CommandStream, CreateStamp);

			string Result = Network.Read(CommandStream);

			if (Result[0] == '0')
			{
				_log.Error("Невозможно получить дополнение директории. Удаленный компьютер ответил:");
				_log.Error(Result);
				return "Error";
			}
			
			//Начинаем загрузку файлов
			Project.ProgressInfo.GettingUpdates.MaxValue = CreateStamp.FileTable.Count;
			
			FileContainerReader Container = new FileContainerReader(CommandStream);

			// The container is read straight from the command stream, and the number of files in
			// CreateStamp is passed along with it.
			Project.Cache.UnloadContainer(Container, CreateStamp.FileTable.Count);

			Project.ProgressInfo.GettingUpdates.Finish();

			CreateStamp.Clear(); // Очистка нафиг
			
			return "Ok";
		}
	
	}
}
