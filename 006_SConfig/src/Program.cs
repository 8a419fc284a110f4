/*
 * Starts the configuration program: it sets up WinForms, configures log4net from Logging.xml in
 * the settings' working folder, and runs a license check before opening Form1. A check result of 0
 * ends the program, and a result below 5 shows a reminder first.
 */
using System;
using System.IO;
using Sunny.License;
using System.Windows.Forms;
using System.Threading;
using Replica;

namespace SConfig
{
    static class Program
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(SyncService));

        /// <summary>
        /// Configuration of log4net
        /// </summary>
        private static void InitLog()
        {
            // Both the config file and the log path come from this folder, so logging stays
            // unconfigured when Logging.xml is absent.
            string working_path = Sunny.SingletonBase<Sunny.Settings>.Instance.WorkingFolder;

            FileInfo fileInfo = new FileInfo(working_path + "\\Logging.xml");
            if (fileInfo.Exists)
            {
                try
                {
                    log4net.ThreadContext.Properties["LogPath"] = working_path + @"\Log\SConfig.log";
                    // ConfigureAndWatch also reloads the configuration when Logging.xml changes
                    // while the program runs.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(fileInfo);
                    _log.Info("Конфигурирование log4net окончено AppData=" + working_path);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window exists, so it comes before the license dialogs.
            Application.SetCompatibleTextRenderingDefault(false);

            InitLog();

            var check = new LicenseCheck();
            if (check.Checked != -1)
            {
                License.RemindForm remindForm = new License.RemindForm();
                if (check.Checked == 0)
                {
                    remindForm.Message = "Trial period has been expired!";
                    // The expired notice ends the program, whatever the dialog returns.
                    remindForm.ShowDialog();
                    // After the dialog closes, the process waits five seconds and then returns
                    // without ever opening Form1.
                    Thread.Sleep(5000);
                    return;
                }
                else
                    if (check.Checked < 5)
                {
                    // For example, Checked = 3 shows "Before trial expiration 3 days"; values of 5
                    // or more skip the dialog.
                    remindForm.Message = "Before trial expiration " + check.Checked + " days";
                    remindForm.ShowDialog();
                }
            }

            Application.Run(new Form1());
        }
    }
}
