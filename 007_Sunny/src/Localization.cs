/*
 * Keeps translations keyed by term and culture and applies them to Windows Forms controls. Storage
 * maps each term to a LocalizationEntry whose Entries table maps culture name to text. The indexer
 * reads or writes the text for the current Culture and falls back to the term when no translation
 * exists. LocalizeControl walks a control tree through that indexer. The instance is loaded via
 * SingletonBase from Local.xml, with StorageSubst standing in for Storage in the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using log4net;
using System.ComponentModel;

namespace Sunny
{
    /// <summary>
    /// Доступ к локализации программы на основе термина
    /// </summary>
    /// <remarks>
    /// Файл локализаций является файлом на основе xml
    /// Предоставляет доступ к словарю для локализации
    /// доступные словари возвращаются свойством CultureList
    /// имя файла определяется как: WorkingFolder+"\Local.xml"
    /// текущую культуру определяет переменная _Culture.
    /// Чтение локализованной записи осуществляется с помощью оператора []
    /// например для текущего переменная termin содержит имя термина
    /// string Result= Localization.Instance[termin];
    /// </remarks>
    public class Localization : SingletonBase<Localization>
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Localization));

        /// <summary>
        /// Текущий язык локализации
        /// </summary>
        [XmlIgnore]
        private string _Culture;
        /// <summary>
        /// Хранилище объекта 
        /// </summary>
        [XmlIgnore]
        public Hashtable Storage;
        [XmlIgnore]
        protected ArrayList _CultureList = new ArrayList();
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Localization()
        {
            Storage = new Hashtable();
        }
        /// <summary>
        /// Пытается транслировать контрол
        /// </summary>
        /// <param name="pControl">контрол, который необходимо транслировать</param>
        public void LocalizeControl(Control pControl)
        {
            LocalizeControl(pControl, false);
        }
        /// <summary>
        /// Пытается транслировать контрол
        /// </summary>
        /// <param name="pControl">контрол, который необходимо транслировать</param>
        /// <param name="AllowModifyStorage">Разрешить пополнение базы локализованных данных из контрола</param>
        public void LocalizeControl(Control pControl, bool AllowModifyStorage)
        {
            string vText;
            // A ToolStrip is not a DataGridView, so after its items are handled it also falls into
            // the else branch below, which recurses into its Controls and localizes its own Text.
            if (pControl is ToolStrip)
            {
                ToolStrip tts = pControl as ToolStrip;
                if (tts.Items != null)
                    foreach (ToolStripItem line in tts.Items)
                    {
                        // Only items whose Name is a stored term get new text, so other items keep
                        // their designer text.
                        if (Storage.ContainsKey(line.Name))
                            line.Text = this[line.Name];
                        // Tooltips use a separate term built from the item name; for an item named
                        // saveButton the term is "saveButton.ToolTipText". Tooltips are read but
                        // never seeded into Storage.
                        vText = line.Name + ".ToolTipText";
                        if (Storage.ContainsKey(vText))
                            line.ToolTipText = this[vText];
                        if (AllowModifyStorage)
                            this[line.Name] = line.Text;
                    }
            }
            if (pControl is DataGridView)
            {
                DataGridView dgv = pControl as DataGridView;
                if (dgv.ColumnCount > 0)
                {
                    foreach (DataGridViewColumn c in dgv.Columns)
                    {
                        // The lookup runs before the ContainsKey test, so a column without a
                        // stored term logs an error yet keeps its HeaderText. Grids are not
                        // recursed into, and seeding has no effect on them.
                        vText = this[c.Name];
                        if (Storage.ContainsKey(c.Name))
                            c.HeaderText = vText;
                    }
                }
            }
            else
            {
                if (pControl.Controls != null)
                {
                    foreach (Control vControl in pControl.Controls)
                        LocalizeControl(vControl, AllowModifyStorage);
                }
                vText = this[pControl.Name];
                if (Storage.ContainsKey(pControl.Name))
                {
                    // A FormatException from the Text setter is logged and swallowed, so the rest
                    // of the tree is still localized.
                    try
                    {
                        pControl.Text = vText;
                    }
                    catch (FormatException e)
                    {
                        _log.Error("Control '" + pControl.Name + "' not localized becouse error:");
                        _log.Error(e.Message);
                    }
                }
                // With seeding on, the control's current Text is stored under its Name for the
                // current culture. After a successful lookup this rewrites the same value;
                // otherwise it records the designer text.
                if (AllowModifyStorage) this[pControl.Name] = pControl.Text;
            }
        }
        /// <summary>
        /// Перечень доступных культур
        /// </summary>
        public string[] CultureList
        {
            get
            {
                return (string[])_CultureList.ToArray(typeof(string));
            }
            set
            {
                _CultureList = new ArrayList(value);
            }
        }
        /// <summary>
        /// Текущая культура
        /// </summary>
        [TypeConverter(typeof(CultureTypeConverter))]
        public string Culture
        {
            get { return _Culture; }
            set { _Culture = value; }
        }
        /// <summary>
        /// Получить локализованную запись текущей культуры
        /// </summary>
        public string this[string Termin]
        {
            get
            {
                // A null term or an unset Culture yields an empty string, while a term missing
                // from Storage or lacking the current culture yields the term itself. For example,
                // with Culture "de" and an entry holding only "en", the term "btnOk" comes back as
                // "btnOk".
                if (Termin == null)
                {
                    _log.Error("Termin can't be null");
                    return "";
                }
                if (_Culture == null)
                {
                    _log.Error("Culture can't be null");
                    return "";
                }
                if (!Storage.ContainsKey(Termin))
                {
                    _log.Error("Localization storage not contains termin '" + Termin + "'");
                    return Termin;
                }
                LocalizationEntry le = (LocalizationEntry)Storage[Termin];
                if (!le.Entries.ContainsKey(_Culture))
                {
                    _log.Error("Localization for termin '" + Termin + "' not found in culture '" + _Culture + "'");
                    return Termin;
                }
                return (string)le.Entries[_Culture];
            }
            set
            {
                // Writes are dropped with a logged error when the value is null or Culture is
                // unset.
                if (value == null)
                {
                    _log.Error("Termin can't be null");
                    return;
                }
                if (_Culture == null)
                {
                    _log.Error("Culture can't be null");
                    return;
                }
                // The first write for a term creates its entry with Termin set, so StorageSubst
                // later saves it under that term. Writes for other cultures add to the same
                // Entries table.
                if (!Storage.ContainsKey(Termin))
                {
                    Storage[Termin] = new LocalizationEntry();
                    ((LocalizationEntry)Storage[Termin]).Termin = Termin;
                }
                ((LocalizationEntry)Storage[Termin]).Entries[_Culture] = value;
            }
        }
        /// <summary>
        /// Получить значение термина со вставкой данных определенных файлом
        /// </summary>
        /// <param name="pTermin">исходный термин</param>
        /// <param name="pItems">список элементов для вставки</param>
        /// <returns></returns>
        public string MacroLocalize(string pTermin, IDictionary<string, string> pItems)
        {
            // The template comes from the indexer, so a missing term serves as its own template.
            // Each pair replaces every occurrence of {Key}; for example, "Found {n} files" with
            // n=3 gives "Found 3 files". Pairs are applied in the dictionary's order.
            string vText = this[pTermin];
            foreach (KeyValuePair<string, string> pair in pItems)
            {
                vText = vText.Replace("{" + pair.Key + "}", pair.Value);
            }
            return vText;
        }
        /// <summary>
        /// Имя файла с локализацией
        /// </summary>
        [XmlIgnore]
        public new static string FileName 
        {
            get
            {
                // Hides SingletonBase's FileName. SingletonBase finds this property by reflection
                // on the type, so the file is Local.xml inside Settings' WorkingFolder.
                return SingletonBase<Settings>.Instance.WorkingFolder + "\\Local.xml";
            }
            
        }
        /// <summary>
        /// Перечень типо для сериализации
        /// </summary>
        [XmlIgnore]
        public new static Type[] TypeList
        {
            get { return new Type[] { typeof(LocalValue), typeof(LocalizationEntry) }; }
        }

        /// <summary>
        /// Обеспечивает возможность сериализации списка локализованных записей
        /// </summary>
        [TypeConverter(typeof(CollectionTypeConverter))]
        [XmlElement("Storage", Type = typeof(LocalizationEntry))]
        public LocalizationEntry[] StorageSubst
        {
            get
            {
                // The array is filled in the Hashtable's enumeration order, so the saved order of
                // entries is not fixed.
                LocalizationEntry[] vStorage = new LocalizationEntry[Storage.Count];
                int i = 0;
                foreach (DictionaryEntry vStore in Storage)
                {
                    vStorage[i] = (LocalizationEntry)vStore.Value;
                    i++;
                }
                return vStorage;
            }
            set
            {
                // The serializer calls this with the array read from the file. Storage is rebuilt
                // from scratch, and Hashtable.Add throws on a repeated or null Termin.
                Storage.Clear();
                if (value == null)
                    return;
                foreach (LocalizationEntry vEntry in value)
                {
                    Storage.Add(vEntry.Termin, vEntry);
                }
            }
        }
    }
}
