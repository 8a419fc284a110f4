/*
 * Wraps the service's TinyRPC calls by method name for SConfig. It also defines the
 * RemoteLogGetter site, configured with the log box, tray and progress message types.
 */
using Sunny.TinyRPC;
using Sunny.TraceNotification;

namespace Replica
{
	/// <summary>
	/// Клиент консоли управления сервисом (сайт "ControlConsole" = MCServer)
	/// </summary>
	public class MCClient : TrpcClient
	{
		public void Sync(string Tag)
		{
			Invoke(new MethodCallDescriptor("Sync", new object[] { Tag }, typeof(void)));
		}

		public Configuration GetConfiguration()
		{
			return (Configuration)Invoke(new MethodCallDescriptor("GetConfiguration", null, typeof(Configuration)));
		}

		public void SetConfiguration(Configuration pConfiguration)
		{
			Invoke(new MethodCallDescriptor("SetConfiguration", new object[] { pConfiguration }, typeof(void)));
		}

		public byte[] GetProtocol(string Tag, int revision)
		{
			// Form1 asks for revision 0 and treats a null reply as no protocol.
			return (byte[])Invoke(new MethodCallDescriptor("GetProtocol", new object[] { Tag, revision }, typeof(byte[])));
		}
	}

	/// <summary>
	/// Сайт "RemoteLogGetter": сообщения, которые показывает SConfig
	/// </summary>
	public class MCLogGetterServer : LogGetterServer
	{
		public MCLogGetterServer()
			: base(new object[] { typeof(NMLogBox), typeof(NMTray), typeof(NMProgress) })
		{
		}
	}
}
