/*
 * Sends one NMMail as an email from MailFrom to MailTo through the configured SMTP server, with
 * the level in the subject and the text as the body.
 */
using System.IO;
using System.Net.Mail;
using log4net;
using Sunny;

namespace Replica
{
	/// <summary>
	/// Отправляет уведомления NMMail через SMTP-сервер из конфигурации
	/// </summary>
	public class NMMailThread : WorkingThreadBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(NMMailThread));

		protected override void WorkingProc()
		{
			NMMail Mail = (NMMail)_Object;
			Configuration Config = Configuration.Instance;
			using (MailMessage Message = new MailMessage(Config.MailFrom, Config.MailTo, "WinSyncService: " + Mail.Level, Mail.Text))
			{
				// A missing attachment file is skipped rather than failing the send.
				if (Mail.AttachmentFileName != null && File.Exists(Mail.AttachmentFileName))
					Message.Attachments.Add(new Attachment(Mail.AttachmentFileName));
				new SmtpClient(Config.SmtpServer, Config.SmtpPort).Send(Message);
			}
			_log.Info("Отправлено письмо " + Config.MailTo);
		}
	}
}
