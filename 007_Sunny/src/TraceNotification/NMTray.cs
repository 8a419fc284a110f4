/*
 * Defines the message levels and the log-getter contract of the notification layer, along with
 * NMTray, a notification message that is shown as a popup in the tray.
 */
using System;

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Уровень сообщения
    /// </summary>
    public enum TraceMessageLevel
    {
        /// <summary>
        /// The levels take the values 0, 1 and 2 in the order Error, Info, Trace.
        /// </summary>
        Error,
        Info,
        Trace
    }

    /// <summary>
    /// Получатель сообщений журнала
    /// </summary>
    public interface ILogGetter
    {
        NotificationMessage Get();
    }

    public delegate void OnGetMessageDelegate(NotificationMessage pMessage);

    /// <summary>
    /// Сообщение, показываемое всплывающим окном в трее
    /// </summary>
    [Serializable]
    public class NMTray : NotificationMessage
    {
        public override string ToString()
        {
            return "Tray notification";
        }

        public NMTray() { }

        public NMTray(string pText, TraceMessageLevel pLevel) : base(pText, pLevel) { }

        public override NotificationMessage Clone()
        {
            // The copy is built from Text and Level through the two-argument constructor.
            return new NMTray(this.Text, this.Level);
        }
    }
}
