/*
 * Starts the whole service. It sets up logging, then starts worker pools for applying, for
 * incoming and outgoing syncs and for mail notifications. It then launches the sync listener on
 * its own thread, registers the console RPC endpoints, opens the control port and starts the
 * schedule. Any exception during startup is logged as fatal and produces a down report instead of
 * propagating.
 */
using System;
using System.IO;
using System.Threading;
using log4net;
using log4net.Config;
using Sunny;
using Sunny.TinyRPC;

namespace Replica
{
	public class SyncService
	{
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(SyncService));
		private WorkingThreadPool<ApplicatorThread, ApplyMessage> Applicator;
		private WorkingThreadPool<NetworkThreadReplica, SyncMessage> NetworkReplicaPool;
		private WorkingThreadPool<NetworkThreadOrigin, SyncOriginMessage> NetworkOriginPool;
		private WorkingThreadPool<NMMailThread, NMMail> MailNotificationPool;
		
		private SyncServer Server;
		private Thread ServerThread;

		public SyncService()
		{
			try
			{
				InitLog();

				Applicator = new WorkingThreadPool<ApplicatorThread, ApplyMessage>(Configuration.Instance.ThreadPoolAmount);
				Applicator.Start();

				NetworkOriginPool = new WorkingThreadPool<NetworkThreadOrigin, SyncOriginMessage>(Configuration.Instance.ThreadPoolAmount);
				NetworkOriginPool.Start();
				
				NetworkReplicaPool = new WorkingThreadPool<NetworkThreadReplica, SyncMessage>(Configuration.Instance.ThreadPoolAmount);
				NetworkReplicaPool.Start();
				
				// Mail notifications get a single worker, while the other pools use
				// ThreadPoolAmount.
				MailNotificationPool = new WorkingThreadPool<NMMailThread, NMMail>(1);
				MailNotificationPool.Start();

				Server = new SyncServer();
				// SyncServer.Start blocks in its accept loop, so it runs on a separate thread and
				// the constructor can continue.
				ServerThread = new Thread(new ThreadStart(Server.Start));
				ServerThread.Start();
				_log.Info("Сервер синхронизации стартовал");
				
				MCServer MCSrv = new MCServer();

				TrpcChannel.RpcServer.RegisterAsMultiply("RemoteLogGetter", typeof(MCLogGetterServer));
				TrpcChannel.RpcServer.RegisterAsSingleton("ControlConsole",typeof(MCServer));
				// Both names are registered before Listen, so they already exist when the control
				// port opens.
				TrpcChannel.Listen(Configuration.Instance.ControlPort);

				Configuration.Instance.Shedule();
			}
			catch(Exception E)
			{
				_log.Fatal("Необработанное исключение. Будет создан отчет",E);
				DownReport.Create();
			}
		}

		/// <summary>
		/// Configures log4net from replica.config in the current directory only when that file
		/// exists, and watches it for changes. Errors in this step are swallowed so that logging
		/// setup does not stop startup.
		/// </summary>
		private static void InitLog()
		{
			FileInfo fi = new FileInfo("replica.config");
			if (fi.Exists)
			{
				try
				{
					XmlConfigurator.ConfigureAndWatch(fi);
					_log.Info("Конфигурирование log4net окончено: " + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
				}
				catch
				{
				}
			}
		}

	}
}
