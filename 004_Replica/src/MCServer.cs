/*
 * Serves the control console's remote calls: queuing a sync for a project tag, reading and
 * replacing the configuration, and returning a stored protocol file. TypeList names the types the
 * console calls carry, which are the configuration and its parts. SetConfiguration installs the
 * new instance, saves the configuration and localization, reloads, and then reschedules, in that
 * order.
 */
using System;
using System.Collections.Generic;
using log4net;
using Sunny;
using Sunny.MQ;
using Sunny.TinyRPC;
using Sunny.TraceNotification;
using Replica;
using System.IO;

namespace Replica
{
	public class MCServer
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(MCServer));
		#region RPC Functions
		public MCServer()
		{
		}

		/// <summary>
		/// Типы, которые принимают вызовы консоли: конфигурация и все, из чего она состоит
		/// </summary>
		public static Type[] TypeList
		{
			get
			{
				return new Type[] { typeof(Configuration), typeof(FixBindingList<DirectoryProject>), typeof(List<DirectoryProject>), typeof(DirectoryProject),
					typeof(FixBindingList<string>), typeof(List<string>), typeof(OriginalAddress), typeof(PeriodicShedullerTask), typeof(NotificationConfig),
					typeof(Notification), typeof(FixBindingList<CheckedDelivery>), typeof(List<CheckedDelivery>), typeof(CheckedDelivery),
					typeof(NMLogBox), typeof(NMTray), typeof(NMMail), typeof(TraceMessageLevel) };
			}
		}

		public void Sync(string Tag)
		{
			_log.Debug("MCServer.Sync(" + Tag + ")");
			// Only queues a SyncMessage; the sync itself runs later on a worker of the pool that
			// SyncService types for NetworkThreadReplica and SyncMessage.
			MessageQueue.Instance.Send(new SyncMessage(Tag));
		}

		public Configuration GetConfiguration()
		{
			return Configuration.Instance;
		}
	
		public void SetConfiguration(Configuration pConfiguration)
		{
			Configuration.SetInstance(pConfiguration);
			Configuration.Save();
			Localization.Save();
			Configuration.Reload();
			Configuration.Instance.Shedule();
		}


		/// <summary>
		/// Returns the file's bytes followed by the 8 bytes that BitConverter gives for its
		/// LastWriteTime ticks, so a 100-byte file yields 108 bytes. Any failure, including a
		/// missing file, returns null.
		/// </summary>
		public byte[] GetProtocol(string Tag, int revision)
		{
			try 
			{
				if (Tag.IndexOfAny(new char[] { '/', '\\' }) != -1) // протокол читается только из папки Protocol
					return null;
				// The revision becomes the file extension, so tag "docs" with revision 3 reads
				// Protocol/docs.3.
				string fn = SingletonBase<Settings>.Instance.WorkingFolder + "/Protocol/" + Tag + "." + revision.ToString();
				FileInfo fi = new FileInfo(fn);
				FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				byte[] datetimex = BitConverter.GetBytes(fi.LastWriteTime.Ticks);
				byte[] data = new byte[fs.Length + datetimex.Length];
				fs.Read(data,0, (int) fs.Length);
				for (int i = 0;i<datetimex.Length;i++)
				{
					data[fs.Length + i] = datetimex[i];
				}
				fs.Close();
				return data;
			}
			catch
			{
				return null;
			}
		}

		#endregion
	}
}
