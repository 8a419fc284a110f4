/*
 * A notification message that reports a numeric progress value for a project tag. ToString gives,
 * for example, "Progress docs: 40".
 */
using System;
using Sunny;
using Sunny.TraceNotification;

namespace Replica
{
	[Serializable]
	public class NMProgress : NotificationMessage
	{
		public string Tag;
		public int Progress;
		public NMProgress(string pTag, int pProgress)
		{
			Tag = pTag;
			Progress = pProgress;
		}
		
		public override string ToString()
		{
			return string.Format("Progress {0}: {1}", Tag, Progress.ToString());
		}
		
		public override NotificationMessage Clone()
		{
			return new NMProgress(this.Tag, this.Progress);
		}
	}

}
