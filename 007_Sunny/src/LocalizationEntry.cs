using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections;

namespace Sunny
{
    /// <summary>
    /// Контейнер локализованного параметра
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct LocalValue
    {
        /// <summary>
        /// Название культуры
        /// </summary>
        [XmlIgnore]
        private string _Culture;
        /// <summary>
        /// Локализованное значение
        /// </summary>
        [XmlIgnore]
        private string _Value;
        /// <summary>
        /// Название культуры
        /// </summary>
        [XmlAttribute]
        [TypeConverter(typeof(CultureTypeConverter))]
        public string Culture
        {
            get { return _Culture; }
            set { _Culture = value; }
        }
        /// <summary>
        /// Локализованное значение
        /// </summary>
        [XmlAttribute]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// Описание
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shown as the element label in the property grid.
            return _Culture;
        }
    }
    /// <summary>
    /// Контейнер локализованной записи.
    /// Термин с локализованными значениями
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class LocalizationEntry
    {
        /// <summary>
        /// Термин
        /// </summary>
        private string _Termin;
        /// <summary>
        /// Термин
        /// </summary>
        [XmlAttribute]
        public string Termin
        {
            get { return _Termin; }
            set { _Termin = value; }
        }
        /// <summary>
        /// Список локализованных значений
        /// </summary>
        [XmlIgnore]
        public Hashtable Entries = new Hashtable();
        /// <summary>
        /// Обеспечивает возможность сериализации списка локализованных значений
        /// </summary>
        [XmlElement("Entries", Type = typeof(LocalValue))]
        public LocalValue[] EntriesSubst
        {
            get
            {
                // Array elements of a struct type are variables, so setting Culture through the
                // index writes into the array, not into a copy.
                LocalValue[] vEntries = new LocalValue[Entries.Count];
                int i = 0;
                foreach (DictionaryEntry vEntry in Entries)
                {
                    vEntries[i].Culture = (string)vEntry.Key;
                    vEntries[i].Value = (string)vEntry.Value;
                    i++;
                }
                return vEntries;
            }
            set
            {
                // Duplicate or null cultures make Hashtable.Add throw. A null array throws in
                // foreach after Entries has already been cleared.
                Entries.Clear();
                foreach (LocalValue vEntry in value)
                {
                    Entries.Add(vEntry.Culture, vEntry.Value);
                }
            }
        }
        /// <summary>
        /// Описание
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shown as the element label in the property grid.
            return _Termin;
        }
    }
}
