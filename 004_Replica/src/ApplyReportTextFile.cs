/*
 * Writes a plain-text protocol of one apply run. StartApply rolls a per-project file under the
 * working folder's Protocol subfolder, opens a writer on it and writes a header. The delete and
 * replace callbacks then append section titles, tab-indented paths and deeper-indented failure
 * messages. FinishApply writes a closing rule and closes the writer. StartApply must come first,
 * because every other writing method uses the stream it opens.
 */
using Sunny;
using System.IO;

namespace Replica
{
	public class ApplyReportTextFile : IApplyReport
	{
		private TextWriter ReportStream;
		private string FileName;

		#region IApplyReport Members

		public void StartApply(DirectoryProject pProject)
		{
			FileRoller FR = new FileRoller(SingletonBase<Settings>.Instance.WorkingFolder + "\\Protocol", pProject.Tag, 10);
			FR.Roll();
			FileName = FR.FullName;
			// Passing false overwrites the file, so if the roller yields a name that already
			// exists, its old contents are truncated.
			ReportStream = new StreamWriter(FR.FullName, false);
			ReportStream.WriteLine("{0} ({1})", pProject.Tag, pProject.Path);
			ReportStream.WriteLine("-------------------------------------------------------");
		}

		public void OnDeleteStart(DirectoryProject pProject)
		{
			ReportStream.WriteLine("Deleted:");
		}

		public void OnDelete(FileInstanceInfo fi)
		{
			ReportStream.WriteLine("\t" + fi.Path);
		}

		public void OnDeleteFail(FileInstanceInfo fi, string pMessage)
		{
			// Failure messages are indented one tab deeper than the path entries, so they read as
			// notes under a path.
			ReportStream.WriteLine("\t\t" + pMessage);
		}

		public void OnDeleteFinish(DirectoryProject pProject)
		{
			ReportStream.WriteLine("");
		}

		public void OnReplaceStart(DirectoryProject pProject)
		{
			ReportStream.WriteLine("Replaced:");
		}

		public void OnReplace(FileInstanceInfo fi)
		{
			ReportStream.WriteLine("\t" + fi.Path);
		}

		public void OnReplaceFail(FileInstanceInfo fi, string pMessage)
		{
			ReportStream.WriteLine("\t\t" + pMessage);
		}

		public void OnReplaceFinish(DirectoryProject pProject)
		{
			ReportStream.WriteLine("");
		}

		public void FinishApply(DirectoryProject pProject)
		{
			ReportStream.WriteLine("-------------------------------------------------------");
			ReportStream.Close();
		}

		public string GetFileName()
		{
			// Returns the path chosen in StartApply, or null if StartApply has not run.
			return FileName;
		}

		#endregion
	}

}
