using System;
using log4net;
using System.Windows.Forms;

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Сообщение для записи в журнал
    /// </summary>
    [Serializable]
    public class NMLogBox : NotificationMessage
    {
        /// <summary>
        /// Описание объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The name shown for this notification method.
            return "Application log";
        }
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NMLogBox() { }
        /// <summary>
        /// Конструктор заполняющий объект
        /// </summary>
        /// <param name="pText"></param>
        /// <param name="pLevel"></param>
        public NMLogBox(string pText, TraceMessageLevel pLevel) { Text = pText; Level = pLevel; }
        /// <summary>
        /// клонировать сообщение
        /// </summary>
        /// <returns></returns>
        public override NotificationMessage Clone()
        {
            // Text and Level are a string and an enum, so the copy shares no mutable state with
            // the source.
            return new NMLogBox(this.Text, this.Level);
        }
    }
}
