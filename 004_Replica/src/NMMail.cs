/*
 * A mail notification message that can name an attachment file. Prepare takes the file name from
 * the "Attachment" item, and leaves it null if that item is absent.
 */
using System;
using System.Collections.Generic;
using Sunny;
using Sunny.TraceNotification;

namespace Replica
{
	[Serializable]
	public class NMMail : NotificationMessage
	{
		/// <summary>
		/// Файл, являющийся приложением к письму
		/// </summary>
		public string AttachmentFileName;
		
		public override string ToString()
		{
			return "Mail";
		}
		
		public NMMail()
		{
		}
		
		public NMMail(string pText, TraceMessageLevel pLevel)
		{
			Text = pText;
			Level = pLevel;
		}
		
		public override void Prepare(IDictionary<string, string> pItems)
		{
			pItems.TryGetValue("Attachment", out AttachmentFileName);
		}

		public override NotificationMessage Clone()
		{
			// The copy receives Text and Level only, so AttachmentFileName is not carried over.
			NMMail nm = new NMMail(this.Text, this.Level);
			return nm;
		}
	}
}
