/*
 * Serves one replica connection. After a greeting it reads commands in a loop: it looks the
 * project up on USER, sends the project's stamp on GET_STAMP, and on GET_ADDITION reads a stamp of
 * wanted files and streams them in a file container. Replies starting with 1 mean success and 0#
 * carries an error, and the socket is closed however the loop ends.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;
using Sunny;

namespace Replica
{
	/// <summary>
	/// Сторона оригинала в протоколе NetworkThreadReplica: команды приходят строками,
	/// ответы уходят с длиной (Network.Write(..., true))
	/// </summary>
	public class NetworkThreadOrigin : WorkingThreadBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(NetworkThreadOrigin));

		protected override void WorkingProc()
		{
			TcpClient CommandSocket = ((SyncOriginMessage)_Object).CommandSocket;
			DirectoryProject Project = null;
			BinaryFormatter Cerealizier = new BinaryFormatter();
			// The request stamp is deserialized through TypeListBinder with the stamp's own type
			// list.
			Cerealizier.Binder = new TypeListBinder(DirectoryStamp.StampTypes);
			try
			{
				NetworkStream CommandStream = CommandSocket.GetStream();
				CommandStreamScanner Scanner = new CommandStreamScanner(CommandStream);
				Network.Write("1 Replica origin", true, CommandStream);

				bool Quit = false;
				while (!Quit)
				{
					Scanner.Next();
					switch (Scanner.CurToken)
					{
						case Token.USER:
							Scanner.Next();
							Project = Configuration.Instance.GetProjectByTag(Scanner.CurLex);
							// An unknown tag ends the session after the error reply.
							Quit = Project == null;
							Network.Write(Quit ? "0#Project " + Scanner.CurLex + " not found" : "1 User accepted", true, CommandStream);
							break;
						case Token.PASS:
							Scanner.Next();
							Network.Write("1 Password accepted", true, CommandStream);
							break;
						case Token.GET_STAMP:
							// If this is sent before USER, Project is null and the exception is
							// answered like any other stamp failure.
							DirectoryStamp Stamp = null;
							try
							{
								Stamp = Project.GetStamp();
							}
							catch (Exception E)
							{
								_log.Error("Не удалось получить слепок директории", E);
								Network.Write("0#" + E.Message, true, CommandStream);
								Quit = true;
								break;
							}
							Network.Write("1 Stamp follows", true, CommandStream);
							// The stamp itself is written as raw BinaryFormatter output after the
							// reply line.
							Cerealizier.Serialize(CommandStream, Stamp);
							break;
						case Token.GET_ADDITION:
							Scanner.Next(); // конец строки, за ним слепок запрошенных файлов
							DirectoryStamp Request = (DirectoryStamp)Cerealizier.Deserialize(CommandStream);
							// Any rooted key or .. segment sets Quit, so a single bad key refuses
							// the whole request and ends the session.
							foreach (string Key in Request.FileTable.Keys) // отдаются только файлы из директории проекта
								Quit |= Path.IsPathRooted(Key) || Array.IndexOf(Key.Split('\\', '/'), "..") != -1;
							if (Quit)
							{
								Network.Write("0#Path outside the project", true, CommandStream);
								break;
							}
							Network.Write("1 Files follow", true, CommandStream);
							FileContainerWriter Container = new FileContainerWriter(CommandStream);
							foreach (DictionaryEntry Entry in Request.FileTable)
							{
								string FileName = Path.Combine(Project.Path, (string)Entry.Key);
								FileInstanceInfo Info = new FileInstanceInfo(FileName);
								// The path sent is the relative key, which the replica's
								// ProjectCache joins to its own cache folder.
								Info.Path = (string)Entry.Key;
								Container.Add(Info, FileName);
							}
							break;
						case Token.QUIT:
							Quit = true;
							break;
					}
				}
			}
			finally
			{
				CommandSocket.Close();
			}
		}
	}
}
