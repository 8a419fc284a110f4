/*
 * Packs the current log files and the XML files of the working folder into a time-stamped zip in
 * that folder and returns the zip's path. If anything fails, it logs the error and returns null.
 * Log files are found through the file appenders of the log4net repository and go under a Log
 * folder inside the archive, while the XML files sit at its root.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using Ionic.Zip;

namespace Sunny
{
    /// <summary>
    /// Отчет о падении: zip с журналами и конфигурацией в рабочей директории
    /// </summary>
    public static class DownReport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DownReport));

        public static string Create()
        {
            try
            {
                string folder = SingletonBase<Settings>.Instance.WorkingFolder;
                string fileName = Path.Combine(folder, "DownReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip");
                using (ZipFile zip = new ZipFile())
                {
                    foreach (IAppender appender in LogManager.GetRepository().GetAppenders())
                    {
                        FileAppender fileAppender = appender as FileAppender;
                        // Only appenders that write to a file whose file exists are packed, and
                        // all other appenders are skipped.
                        if (fileAppender != null && File.Exists(fileAppender.File))
                            AddFile(zip, fileAppender.File, "Log");
                    }
                    foreach (string file in Directory.GetFiles(folder, "*.xml"))
                        AddFile(zip, file, "");
                    zip.Save(fileName);
                }
                _log.Info("Создан отчет " + fileName);
                return fileName;
            }
            catch (Exception e)
            {
                _log.Error("Не удалось создать отчет", e);
                return null;
            }
        }

        private static void AddFile(ZipFile pZip, string pFileName, string pFolder)
        {
            // FileShare.ReadWrite lets a file be opened while a logger still holds it open for
            // writing. The whole file is read into memory and added as a single entry.
            using (FileStream stream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                pZip.AddEntry(Path.Combine(pFolder, Path.GetFileName(pFileName)), data);
            }
        }
    }
}
