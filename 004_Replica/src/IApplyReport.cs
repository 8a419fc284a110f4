/*
 * Receives the steps of applying a project's cache: ApplicatorThread calls StartApply, the delete
 * phase, the replace phase and FinishApply, then sends GetFileName as the notification attachment.
 */
using Sunny;

namespace Replica
{
	/// <summary>
	/// Протокол применения изменений к проекту
	/// </summary>
	public interface IApplyReport
	{
		void StartApply(DirectoryProject pProject);
		void OnDeleteStart(DirectoryProject pProject);
		void OnDelete(FileInstanceInfo fi);
		void OnDeleteFail(FileInstanceInfo fi, string pMessage);
		void OnDeleteFinish(DirectoryProject pProject);
		void OnReplaceStart(DirectoryProject pProject);
		void OnReplace(FileInstanceInfo fi);
		void OnReplaceFail(FileInstanceInfo fi, string pMessage);
		void OnReplaceFinish(DirectoryProject pProject);
		void FinishApply(DirectoryProject pProject);
		string GetFileName();
	}
}
