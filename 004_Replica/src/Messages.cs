using System.Net.Sockets;

namespace Replica
{
	/// <summary>
	/// Запрос синхронизации проекта (реплики)
	/// </summary>
	public class SyncMessage
	{
		public string Tag;
		public SyncMessage(string pTag)
		{
			Tag = pTag;
		}
	}

	/// <summary>
	/// Входящее соединение реплики к оригиналу
	/// </summary>
	public class SyncOriginMessage
	{
		public TcpClient CommandSocket;
		public SyncOriginMessage(TcpClient pCommandSocket)
		{
			CommandSocket = pCommandSocket;
		}
	}

	public enum Token
	{
		USER,
		PASS,
		QUIT,
		GET_STAMP,
		PUT_STAMP,
		GET_ADDITION,
		S_EOL,
		S_String
	}

	public enum ProcState
	{
		Idle,
		Process
	}
}
