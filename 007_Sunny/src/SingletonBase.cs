/*
 * Gives each type T one lazily created, process-wide instance that is read from and written to an
 * XML file with XmlSerializer. The file name and extra serializer types come from static FileName
 * and TypeList properties found on T by reflection. Instance loads the file on first use under a
 * semaphore, and Load falls back to a default T when the file cannot be opened or parsed. Reload,
 * Deserialize, SetInstance and CreateDefault replace the held instance directly.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Threading;
using log4net;
using log4net.Util;

namespace Sunny
{
    /// <summary>
    /// Сингделтон для чтения конфигурации
    /// Наследники должны переопределить FileName - имя файла
    /// и реализовать конструктор по умолчанию 
    /// должны реализовать свойство <b>TypeList</b>
    /// </summary>
    [Serializable]
    public class SingletonBase<T> where T : new()
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SingletonBase<T>));

        /// <summary>
        /// Static fields of a generic type are separate for every T, so each derived singleton
        /// holds its own instance and semaphore.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private static T _instance = default(T);
        private static Semaphore _instanceSync = new Semaphore(1, 1);
        [XmlIgnore]
        public static string FileName
        {
            get
            {
                Type type = typeof(T);
                // When this lookup finds no FileName property on T, the name falls back to the
                // type name plus ".xml"; a type named Options would use "Options.xml".
                PropertyInfo pi = typeof(T).GetProperty("FileName");
                if (pi == null)
                {
                    _log.Debug("Type '" + typeof(T).Name + "' doesn't contain property FileName");
                    return typeof(T).Name + ".xml";
                }

                string vFileName = (string)pi.GetValue(type, new object[] { });
                return vFileName;
            }
        }

        [XmlIgnore]
        public static Type[] TypeList
        {
            get
            {
                Type type = typeof(T);
                // T must declare a static TypeList property, and its result is passed to every
                // XmlSerializer built here.
                Type[] vTypeList = (Type[])type.GetProperty("TypeList").GetValue(type, null);
                return vTypeList;
            }
        }

        /// <summary>
        /// Получить экземпляр конфigurации
        /// </summary>
        [XmlIgnore]
        public static T Instance
        {
            get
            {
                // The check runs once without the semaphore and again inside it, so concurrent
                // first callers load the file a single time.
                if (_instance == null)
                {
                    _instanceSync.WaitOne();
                    if (_instance == null)
                    {
                        // Load catches its own failures and assigns a fallback instance, so
                        // _instance is set by the time the semaphore is released.
                        Load(FileName);
                    }
                    _instanceSync.Release();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Перезагрузить
        /// </summary>
        public static void Reload()
        {
            // Reads the file again and replaces the instance even when one is already loaded,
            // without taking the semaphore.
            Load(FileName);
        }
        /// <summary>
        /// Загрузить конфигурацию
        /// </summary>
        /// <param name="pConfFileName"></param>
        public static void Load(string pConfFileName)
        {
            FileStream stream = null;
            try
            {
                _log.Info("Загрузка конфигурации из файла: " + pConfFileName);
                // Up to five attempts are made, with a 500 ms pause after each IOException, such
                // as while another process holds the file. A missing file is rethrown at once to
                // the outer catch.
                for (int i = 0; i < 5 && stream == null; i++)
                {
                    try
                    {
                        stream = new FileStream(pConfFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                    catch (FileNotFoundException e)
                    {
                        _log.Warn(e);
                        throw e;
                    }
                    catch (IOException e)
                    {
                        _log.Warn("Проблемы при загрузке файла " + pConfFileName + " ожидаем 500 мск");
                        _log.Warn(e);
                        Thread.Sleep(500);
                    }
                }
                // After five failed attempts, one more open is tried without the sharing flags; if
                // it throws, the outer catch builds the default instance.
                if (stream == null)
                    stream = new FileStream(pConfFileName, FileMode.Open);
                try
                {
                    _log.Info("Пытаемся десериализовать конфигурацию");
                    XmlSerializer xs = new XmlSerializer(typeof(T), TypeList);
                    _instance = (T)xs.Deserialize(stream);
                    _log.Info("Десериализация прошла успешно");
                }
                catch (Exception e)
                {
                    _log.Error("Десериализовать не удалось", e);
                    // default(T) is non-null only when T is a value type. For a class, the
                    // parameterless constructor required by new() is called, so an unreadable file
                    // yields an empty configuration.
                    _instance = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();
                }
                finally
                {
                    _log.Info("Закрываем файл конфигурации");
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch (Exception e)
            {
                _log.Error("Не удалось открыть файл конфигурации, создаем конфигурацию по умолчанию");
                _log.Error(e.Message);
                _instance = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();
            }
        }
        /// <summary>
        /// Сохранить конфигурацию в файл
        /// </summary>
        public static void Save()
        {
            // Instance is read before the file is truncated: a never loaded instance is loaded from it
            T instance = Instance;
            using (FileStream stream = new FileStream(FileName, FileMode.Create))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T), TypeList);
                xs.Serialize(stream, instance);
            }
        }
        /// <summary>
        /// Сериализовать текущее текущий экземпляр
        /// </summary>
        /// <param name="pStream"></param>
        public static void Serialize(Stream pStream)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T), TypeList);
            // Writes the field as it is, without triggering a load as Instance would.
            xs.Serialize(pStream, _instance);
        }
        /// <summary>
        /// Дессериализовать текущий экземпляр
        /// </summary>
        /// <param name="pStream"></param>
        public static void Deserialize(Stream pStream)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T), TypeList);
            // Unlike Load, parse errors propagate to the caller and no fallback is set.
            _instance = (T)xs.Deserialize(pStream);
        }

        /// <summary>
        /// Установить внутриний экземпляр на заданный 
        /// </summary>
        /// <param name="pInstance"></param>
        public static void SetInstance(T pInstance)
        {
            _instance = pInstance;
        }

        /// <summary>
        /// Создать инициализацию по умолчанию
        /// </summary>
        public static void CreateDefault()
        {
            _instance = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();
        }
    }
}
