using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using log4net;

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Абстрактный класс для сообщения
    /// </summary>
    [Serializable]
    public abstract class NotificationMessage
    {
        /// <summary>
        /// Текст сообщения
        /// </summary>
        [XmlAttribute]
        public string Text;
        /// <summary>
        /// Уровень сообщения
        /// </summary>
        [XmlAttribute]
        public TraceMessageLevel Level;
        /// <summary>
        /// клонировать сообщение
        /// </summary>
        /// <returns></returns>
        public abstract NotificationMessage Clone();
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NotificationMessage() { }
        /// <summary>
        /// Конструктор заполняющий объект
        /// </summary>
        /// <param name="pText"></param>
        /// <param name="pLevel"></param>
        public NotificationMessage(string pText, TraceMessageLevel pLevel)
        {
            Text = pText;
            Level = pLevel;
        }
        /// <summary>
        /// Подготовить объект
        /// Вставляет вместо макросов значения
        /// </summary>
        /// <param name="pItems"></param>
        public virtual void Prepare(IDictionary<string, string> pItems)
        {
        }
        /// <summary>
        /// Описание объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Notification method";
        }
    }
}
