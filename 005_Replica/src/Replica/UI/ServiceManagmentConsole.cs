using System.Windows.Forms;
using Sunny.TraceNotification;

namespace Replica.UI
{
	/// <summary>
	/// Консоль сервиса: сообщения NMLogBox, полученные от сервиса, выводятся сюда
	/// </summary>
	public class ServiceManagmentConsole : RichTextBox
	{
		public ServiceManagmentConsole()
		{
			ReadOnly = true;
			UserNotification.Instance.Control = this;
		}
	}
}
