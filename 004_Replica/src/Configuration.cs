/*
 * Holds the service's settings as a singleton: the project list, listener and control ports,
 * thread pool size, notification setup and mail server. GetProjectByTag resolves project tags for
 * the worker threads, and Shedule turns each active project's periodic task into a scheduled
 * SyncMessage. NotificationConfig builds the four service notifications, each with log box, tray
 * and mail deliveries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Sunny;
using Sunny.MQ;
using Sunny.TraceNotification;

namespace Replica
{
	/// <summary>
	/// Конфигурация сервиса: проекты, порты, уведомления и почта.
	/// Хранится в WorkingFolder\Configuration.xml и передается по TinyRPC
	/// </summary>
	[Serializable]
	public class Configuration : SingletonBase<Configuration>
	{
		private FixBindingList<DirectoryProject> _ProjectCollection = new FixBindingList<DirectoryProject>();
		[Browsable(false)]
		public FixBindingList<DirectoryProject> ProjectCollection
		{
			get { return _ProjectCollection; }
			set { _ProjectCollection = value; }
		}

		/// <summary>
		/// ControlPort is the port SConfig connects to on 127.0.0.1.
		/// </summary>
		private int _ListenerPort = 7001;
		[Category("Service")]
		public int ListenerPort
		{
			get { return _ListenerPort; }
			set { _ListenerPort = value; }
		}

		private int _ControlPort = 7002;
		[Category("Service")]
		public int ControlPort
		{
			get { return _ControlPort; }
			set { _ControlPort = value; }
		}

		private int _ThreadPoolAmount = 4;
		[Category("Service")]
		public int ThreadPoolAmount
		{
			get { return _ThreadPoolAmount; }
			set { _ThreadPoolAmount = value; }
		}

		private NotificationConfig _NotificationConfig = new NotificationConfig();
		[Category("Notification")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public NotificationConfig NotificationConfig
		{
			get { return _NotificationConfig; }
			set { _NotificationConfig = value; }
		}

		private string _SmtpServer = "127.0.0.1";
		[Category("Mail")]
		public string SmtpServer
		{
			get { return _SmtpServer; }
			set { _SmtpServer = value; }
		}

		private int _SmtpPort = 25;
		[Category("Mail")]
		public int SmtpPort
		{
			get { return _SmtpPort; }
			set { _SmtpPort = value; }
		}

		private string _MailFrom = "winsync@localhost";
		[Category("Mail")]
		public string MailFrom
		{
			get { return _MailFrom; }
			set { _MailFrom = value; }
		}

		private string _MailTo = "admin@localhost";
		[Category("Mail")]
		public string MailTo
		{
			get { return _MailTo; }
			set { _MailTo = value; }
		}

		/// <summary>
		/// Linear search that returns the first project with an equal tag, or null when none
		/// matches.
		/// </summary>
		public DirectoryProject GetProjectByTag(string pTag)
		{
			foreach (DirectoryProject project in _ProjectCollection)
				if (project.Tag == pTag)
					return project;
			return null;
		}

		/// <summary>
		/// Tasks last handed to the scheduler, kept so the next Shedule call can withdraw them;
		/// being static, one list is shared by every instance.
		/// </summary>
		private static List<IShedullerTask> _ShedulledTasks = new List<IShedullerTask>();

		/// <summary>
		/// Передает задания активных проектов в расписание вместо прежних: по заданию запускается синхронизация
		/// </summary>
		public void Shedule()
		{
			// Locked so overlapping calls cannot interleave removal and registration.
			lock (_ShedulledTasks)
			{
				foreach (IShedullerTask task in _ShedulledTasks)
					Sheduller.Instance.Remove(task);
				_ShedulledTasks.Clear();
				foreach (DirectoryProject project in _ProjectCollection)
				{
					if (!project.Active) continue;
					// Copied into a local declared inside the loop, so each delegate sends the tag
					// its own project had at scheduling time.
					string tag = project.Tag;
					project.Task.Label = tag;
					project.Task.Action = delegate { MessageQueue.Instance.Send(new SyncMessage(tag)); };
					_ShedulledTasks.Add(project.Task);
					Sheduller.Instance.Add(project.Task);
				}
			}
		}

		[XmlIgnore]
		public new static string FileName
		{
			get { return SingletonBase<Settings>.Instance.WorkingFolder + "\\Configuration.xml"; }
		}

		/// <summary>
		/// Hides the base member; lists the concrete types the configuration can hold,
		/// DirectoryProject and the three delivery types.
		/// </summary>
		[XmlIgnore]
		public new static Type[] TypeList
		{
			get { return new Type[] { typeof(DirectoryProject), typeof(NMLogBox), typeof(NMTray), typeof(NMMail) }; }
		}
	}

	/// <summary>
	/// Уведомления сервиса
	/// </summary>
	[Serializable]
	public class NotificationConfig
	{
		public NotificationConfig()
		{
			_StartSynchronization = Create("StartSynchronization", TraceMessageLevel.Info);
			_FinishCheckingForUpdates = Create("FinishCheckingForUpdates", TraceMessageLevel.Trace);
			_FinishSynchronization = Create("FinishSynchronization", TraceMessageLevel.Info);
			_SynchronizationFailed = Create("SynchronizationFailed", TraceMessageLevel.Error);
		}

		/// <summary>
		/// Each notification gets a log box delivery that is on, a tray delivery that is on unless
		/// the level is Trace, and a mail delivery that is off, so FinishCheckingForUpdates skips
		/// the tray by default.
		/// </summary>
		private static Notification Create(string pTermin, TraceMessageLevel pLevel)
		{
			FixBindingList<CheckedDelivery> deliveries = new FixBindingList<CheckedDelivery>();
			deliveries.Add(new CheckedDelivery(new NMLogBox(), true));
			deliveries.Add(new CheckedDelivery(new NMTray(), pLevel != TraceMessageLevel.Trace));
			deliveries.Add(new CheckedDelivery(new NMMail(), false));
			return new Notification(pTermin, pLevel, deliveries);
		}

		private Notification _StartSynchronization;
		public Notification StartSynchronization
		{
			get { return _StartSynchronization; }
			set { _StartSynchronization = value; }
		}

		private Notification _FinishCheckingForUpdates;
		public Notification FinishCheckingForUpdates
		{
			get { return _FinishCheckingForUpdates; }
			set { _FinishCheckingForUpdates = value; }
		}

		private Notification _FinishSynchronization;
		public Notification FinishSynchronization
		{
			get { return _FinishSynchronization; }
			set { _FinishSynchronization = value; }
		}

		private Notification _SynchronizationFailed;
		public Notification SynchronizationFailed
		{
			get { return _SynchronizationFailed; }
			set { _SynchronizationFailed = value; }
		}

		/// <summary>
		/// An empty string keeps the PropertyGrid from showing the type name next to the expandable
		/// entry.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
