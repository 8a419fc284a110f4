/*
 * Listens on all interfaces at the configured port and queues a SyncOriginMessage for each
 * accepted client, so connections are handed off without being processed here. The loop only ends
 * through an exception, which is logged as fatal and produces a down report.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using log4net;
using log4net.Config;
using Sunny;
using Sunny.MQ;

namespace Replica
{
	public class SyncServer
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SyncServer));
		private TcpListener Server;

		public void Start()
		{
			try
			{
			Server = new TcpListener(IPAddress.Parse("0.0.0.0"),Configuration.Instance.ListenerPort);
			Server.Start();
			_log.Info("Сервер инициализирован");
			_log.Info("Port:" +  Configuration.Instance.ListenerPort);
			_log.Info("Сервер запущен");

			while (true)
			{
				TcpClient CommandSocket = Server.AcceptTcpClient();
				MessageQueue.Instance.Send(new SyncOriginMessage(CommandSocket));
				_log.Info("Входящее соединение");
			}
			}
			catch(Exception E)
			{
				_log.Fatal("Необработанное исключение. Будет создан отчет",E);
				DownReport.Create();
			}
		}
	}
}
