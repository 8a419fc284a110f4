/*
 * Divides sync progress into three steps, weighted 0.3, 0.3 and 0.4, and adds them to Steps in the
 * order a sync runs them.
 */
using Sunny;

namespace Replica
{
	public class SyncProgressInfo : ProcessProgressInfo
	{
		/// <summary>
		/// Шаги синхронизации
		/// </summary>
		public StepProgressInfo CheckingForUpdates = new StepProgressInfo(40, 0.3);
		public StepProgressInfo GettingUpdates = new StepProgressInfo(1, 0.3);
		public StepProgressInfo ApplyingUpdates = new StepProgressInfo(1, 0.4);
		
		public SyncProgressInfo()
		{
			Steps.Add(CheckingForUpdates);
			Steps.Add(GettingUpdates);
			Steps.Add(ApplyingUpdates);
		}
	}
}
