/*
 * Shared runtime plumbing. Pool hands out a fixed set of preallocated objects behind a semaphore,
 * and WorkingThreadPool uses it to pair each message taken from the MessageQueue with a free
 * worker thread; the worker's OnComplete callback returns it to the pool. A small RPC layer
 * follows: TrpcClient sends a site name and then BinaryFormatter-serialized MethodCallDescriptor
 * objects, and RemoteClientThread invokes each one on its site by reflection and replies.
 * FileContainerWriter and FileContainerReader share one layout per entry: a serialized
 * FileInstanceInfo, then, for files only, an 8-byte length and the raw bytes. Notification posts
 * clones of its checked delivery templates to the MessageQueue, and Logger polls for messages
 * through LogGetterClient's RPC call.
 */
using System;
using System.Runtime;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using Sunny.Forms;

using Ionic.Zip;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Generic;

using log4net;

namespace Sunny.Forms
{
    /// <summary>
    /// Wraps a TrayNotificationForm so other threads can drive it. When InvokeRequired is true, the
    /// BackColor setter waits for the UI thread through Invoke, while Show queues its work with
    /// BeginInvoke and returns at once.
    /// </summary>
    public class TrayNotification
    {
        private TrayNotificationForm _Form;
        
        public TrayNotification()
        {
            _Form = new TrayNotificationForm();
        }

        public System.Drawing.Color BackColor
        {
            get { return _Form.BackColor; }
            set
            {
                // Invoke blocks until the UI thread has applied the color, so a get that follows
                // sees the new value.
                if (_Form.InvokeRequired)
                    _Form.Invoke(new MethodInvoker(delegate { _Form.BackColor = value; }));
                else
                    _Form.BackColor = value;
            }
        }

        public void Show(string pMessage, string pTitle)
        {
            // BeginInvoke does not wait, so Show returns before the form is shown, and any
            // exception from the form's Show surfaces on the UI thread rather than here.
            if (_Form.InvokeRequired)
                _Form.BeginInvoke(new MethodInvoker(delegate { _Form.Show(pMessage, pTitle); }));
            else
                _Form.Show(pMessage, pTitle);
        }
    }
}

namespace Sunny
{
    /// <summary>
    /// Hands out pCount instances of T that are created up front. The semaphore counts free slots:
    /// Get waits on it before scanning for a free flag, and Free releases it after clearing a flag,
    /// so at most pCount objects are out at once. Objects are matched back by Equals, so T's
    /// equality decides which slot Free clears.
    /// </summary>
    public class Pool<T> where T : new()
    {
        private T[] _Pool;
        /// <summary>
        /// Parallel to _Pool by index: true means the element at the same index is currently handed
        /// out.
        /// </summary>
        private bool[] _Busy;
        private System.Threading.Semaphore _Counter;

        private static readonly ILog _log = LogManager.GetLogger(typeof(Pool<T>));

        public Pool(int pCount)
        {
            // The initial and maximum counts are both pCount, so every slot starts free. A Release
            // that would push the count above pCount throws SemaphoreFullException.
            _Counter = new Semaphore(pCount, pCount);

            _Pool = new T[pCount];
            _Busy = new bool[pCount];

            for (int i = 0; i < pCount; i++)
            {
                _Busy[i] = false;
                // This call is why the type constraint requires a public parameterless
                // constructor.
                _Pool[i] = new T();
            }
        }

        public T Get()
        {
            // Blocks until a permit is free. With pCount 2 and two objects already out, a third
            // caller waits here until Free runs.
            _Counter.WaitOne();

            for (int i = 0; i < _Pool.Length; i++)
                if (!_Busy[i])
                {
                    _Busy[i] = true;
                    _log.Debug("Захват элемента в пуле " + typeof(T).ToString() + "[" + i + "]");
                    Print();
                    return _Pool[i];
                }

            // Returned when the scan finds no free flag; for a reference type this is null.
            return default(T);
        }

        public void Free(T pObject)
        {
            for (int i = 0; i < _Pool.Length; i++)
                if (_Pool[i].Equals(pObject))
                {
                    _Busy[i] = false;
                    _log.Debug("Освобождение элемента в пуле " + typeof(T).ToString() + "[" + i + "]");
                    Print();
                }

            // Returns one permit per Free call, letting one waiting Get continue.
            _Counter.Release();
        }

        /// <summary>
        /// Writes the Busy/Free state of every slot to the debug log; Get and Free call it after
        /// each change.
        /// </summary>
        public void Print()
        {
            _log.Debug("   Состояние пула " + typeof(T).ToString());
            for (int i = 0; i < _Busy.Length; i++)
            {
                _log.Debug(string.Format("     {0} = {1}", i, _Busy[i] ? "Busy" : "Free"));
            }                
        }
    }

    /// <summary>
    /// Owns one thread, started in the constructor, that sleeps on a semaphore until Work supplies
    /// an object, then runs WorkingProc and calls OnComplete with this worker. The thread is not a
    /// background thread, so it keeps the process alive until RequestStop. Work must not be called
    /// again before OnComplete fires: with a maximum count of one, a Release while a signal is
    /// still pending throws SemaphoreFullException.
    /// </summary>
    public abstract class WorkingThreadBase
    {
        public delegate void OnCompleteDelegate(object pObject);
        public OnCompleteDelegate OnComplete;

        protected abstract void WorkingProc();
        /// <summary>
        /// Set by Work for WorkingProc to use; it also appears in the error log when WorkingProc
        /// throws.
        /// </summary>
        protected object _Object;
        protected System.Threading.Thread _SyncThread;

        private System.Threading.Semaphore _DoWork;

        /// <summary>
        /// volatile so the worker thread sees the flag written by RequestStop on another thread at
        /// its next check.
        /// </summary>
        volatile bool _shouldStop = false;

        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkingThreadBase));
        
        public WorkingThreadBase()
        {
            // Starting the thread here does not run WorkingProc early: the loop blocks on _DoWork
            // until the first Work call.
            _SyncThread = new Thread(MainProcBase);
            // Starts at zero so the thread blocks at once; a maximum of one allows one pending
            // request.
            _DoWork = new Semaphore(0, 1);
            _SyncThread.Start();
        }

        public void Work(object pObject)
        {
            _Object = pObject;
            // _Object is assigned before the Release, so the woken thread reads the new value once
            // it passes WaitOne.
            _DoWork.Release();
        }

        public void RequestStop()
        {
            // Set before the Release so the woken thread sees it at the check after WaitOne and
            // exits without running WorkingProc.
            _shouldStop = true;
            _DoWork.Release(); // будит поток, ждущий работы
        }

        /// <summary>
        /// Each turn waits for a signal, rechecks the stop flag, runs WorkingProc, logs any
        /// exception, and calls OnComplete in finally. That way a subscriber such as
        /// WorkingThreadPool gets the worker back even when WorkingProc throws.
        /// </summary>
        private void MainProcBase()
        {
            while (!_shouldStop)
            {
                _DoWork.WaitOne();
                // Without this check, the Release from RequestStop would run WorkingProc one more
                // time with the old _Object.
                if (_shouldStop) break;
                try
                {
                    WorkingProc();
                }
                catch (Exception ex)
                {
                    _log.Error("Ошибка при обработке объекта" + _Object, ex);
                }
                finally
                {
                    // Passes the worker itself, not _Object; WorkingThreadPool casts it back to
                    // TWorker to free its pool slot.
                    if (OnComplete != null) OnComplete(this);
                }
            }
        }
    }
}

namespace Sunny
{
    /// <summary>
    /// Singleton holding server settings. The attributes set how each property appears in a
    /// PropertyGrid. A public static TypeList is the shape RemoteClientThread looks up on a site
    /// type to build its list of allowed types.
    /// </summary>
    public class Settings : SingletonBase<Settings>
    {
        public Settings()
        {
            // "." makes the working folder the process's current directory by default.
            _WorkingFolder = ".";
        }

        private string _WorkingFolder;

        /// <summary>
        /// The Editor attribute gives the property a folder picker in a PropertyGrid; the other
        /// attributes set its label, help text and group.
        /// </summary>
        [Editor(typeof(Sunny.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Рабочая директория")]
        [Description("Путь к рабочей директории")]
        [Category("Сервер")]
        public string WorkingFolder
        {
            get { return _WorkingFolder; }
            set { _WorkingFolder = value; }
        }

        private string _BugReportUrl;

        [DisplayName("Bug report URL")]
        public string BugReportUrl
        {
            get { return _BugReportUrl; }
            set { _BugReportUrl = value; }
        }

        [XmlIgnore]
        public static string FileName
        {
            get { return "Settings.xml"; }
        }

        [XmlIgnore]
        public static System.Type[] TypeList
        {
            // A new array is built on every read, so a caller that changes it does not affect
            // later reads.
            get { return new System.Type[] { typeof(string) }; }
        }
    }
}

namespace Sunny
{
    public class Network
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Network));

        /// <summary>
        /// Appends CRLF, optionally writes the length as 4 bytes in BitConverter's machine byte
        /// order, then sends the ASCII bytes. The length counts characters, and ASCII gives one
        /// byte per character (non-ASCII characters become '?'), so the count matches the bytes
        /// sent. For example, "OK" becomes "OK\r\n": a prefix of 4, then 4 bytes.
        /// </summary>
        public static void Write(string Message, bool WriteLength, NetworkStream Stream)
        {
            {
                _log.Debug("WRITE: " + Message);

                // The CRLF is counted in the length prefix and arrives as part of the string that
                // Read returns.
                Message += "\r\n";
                if (Stream.CanWrite)
                {
                    // Calculate the length that our message is going to have, and write
                    // the length at the beginning of the message
                    if (WriteLength)
                        Stream.Write(BitConverter.GetBytes(Message.Length), 0, 4);

                    // Convert our message string to a byte array using ASCII encoding
                    byte[] outStream = Encoding.ASCII.GetBytes(Message);

                    // Write it to the NetworkStream
                    Stream.Write(outStream, 0, outStream.Length);
                }
                else
                {
                    _log.Error("Sorry.  You cannot write to this NetworkStream.");
                }                
            }
        }

        /// <summary>
        /// Reads a 4-byte length, then that many bytes, and decodes them as ASCII. This pairs with
        /// Write called with WriteLength set to true.
        /// </summary>
        public static string Read(NetworkStream Stream)
        {
            // Returned unchanged when CanRead is false.
            string ReturnValue = "nothing";

            if (Stream.CanRead)
            {
                // BinaryReader waits for all the bytes asked for, whatever parts they come in
                BinaryReader Reader = new BinaryReader(Stream);

                // Read the length of the message that we are receiving
                int messageLength = Reader.ReadInt32();

                // Read our message
                byte[] responseData = Reader.ReadBytes(messageLength);
                // ReadBytes returns fewer bytes than asked for if the stream ends first; whatever
                // arrived is decoded.
                ReturnValue = Encoding.ASCII.GetString(responseData);

                _log.Debug("READ: " + ReturnValue);
            }

            return ReturnValue;
        }

        /// <summary>
        /// Writes Src.Length as an 8-byte prefix, then copies from Src's current position in 1 MB
        /// chunks until Read returns 0. FileContainerReader.ReadBody reads the matching prefix. Src
        /// must be able to report Length, which for a FileStream is the file size.
        /// </summary>
        public static void Stream2Stream(Stream Src, Stream Dst)
        {
            {
                int BUF_SIZE = 1024 * 1024;
                byte[] buf = new byte[BUF_SIZE];
                int rval = 0;


                // 8 bytes because Length is a long; ReadBody reads it back with ReadInt64.
                Dst.Write(BitConverter.GetBytes(Src.Length), 0, 8);
                while ((rval = Src.Read(buf, 0, BUF_SIZE)) != 0)
                    Dst.Write(buf, 0, rval);
            }
        }
    }
}

namespace Sunny.TinyRPC
{
    /// <summary>
    /// Connect opens a TCP connection and sends the site name. Each Invoke then writes one
    /// descriptor and blocks for one deserialized reply on the same stream with the same formatter,
    /// so replies are matched to requests only by their order on the stream.
    /// </summary>
    public class TrpcClient
    {
        private ConnectionInfo _Server;

        public ConnectionInfo Server
        {
            get { return _Server; }
        }

        public delegate void OnConnectionLostDelegate();
        public OnConnectionLostDelegate OnConnectionLost;

        private static readonly ILog _log = LogManager.GetLogger(typeof(TrpcClient));
        
        private TcpClient Connection = null;
        private BinaryFormatter formatter = new BinaryFormatter();
        public TrpcClient()
        {
        }

        public void Connect(ConnectionInfo pServer, string pSiteName)
        {
            // Reconnecting closes the previous connection before opening the new one.
            if (Connection != null) Connection.Close();
            _Server = pServer;
            Connection = new TcpClient();
            Connection.Connect(pServer.EndPoint);
            // The first object on each connection is the site name as a serialized string, ahead
            // of any MethodCallDescriptor.
            formatter.Serialize(Connection.GetStream(), pSiteName);
        }

        /// <summary>
        /// Protected so subclasses such as LogGetterClient can wrap it in typed methods.
        /// </summary>
        protected object Invoke(MethodCallDescriptor pDescriptor)
        {
            object ret = null;
            try
            {
                formatter.Serialize(Connection.GetStream(), pDescriptor);
                ret = formatter.Deserialize(Connection.GetStream());
            }
            catch (IOException ex)
            {
                // NetworkStream wraps socket failures in an IOException. Those are logged as a
                // warning and other IOExceptions as an error, and both are rethrown.
                SocketException se = ex.InnerException as SocketException;
                if (se != null)
                {
                    _log.Warn("Ошибка связи", se);
                    // Only this socket error code raises OnConnectionLost; it is the same code
                    // RemoteClientThread logs as a client disconnect.
                    if (se.ErrorCode == 10054)
                        if (OnConnectionLost != null) OnConnectionLost();
                    throw ex;
                }
                else
                {
                    _log.Error("Ошибка удаленного вызова",ex);
                    throw ex;
                }
            }
            // NullType is what RemoteClientThread sends when the invoked method returns null or is
            // void; it becomes null again here.
            if (ret is NullType) ret = null;
            return ret;
        }
    }
}

namespace Sunny
{
    /// <summary>
    /// Shows booleans as the localized "Yes" or "No" text. ConvertFrom returns true only for a
    /// string exactly equal to the localized "Yes"; any other string gives false. ConvertTo ignores
    /// destType and casts value to bool.
    /// </summary>
    public class BooleanTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            return (bool)value ? SingletonBase<Localization>.Instance["Yes"] : SingletonBase<Localization>.Instance["No"];
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return ((string)value == SingletonBase<Localization>.Instance["Yes"]);
        }
    }

    /// <summary>
    /// Keeps numbered copies of one file: the current file is pattern.0 in the folder. With
    /// RollCount 3, Roll moves .2 to .3, .1 to .2 and .0 to .1, deleting any existing target first.
    /// Afterwards .0 is absent until something writes it again, and any file numbered above
    /// RollCount is left alone.
    /// </summary>
    public class FileRoller
    {
        protected string _Folder;
        protected string _FileNamePattern;
        protected int _RollCount;
        /// <summary>
        /// Serializes Roll calls on this instance only; another FileRoller on the same folder has
        /// its own lock.
        /// </summary>
        protected object _Lock = new object();

        public FileRoller(string pFolder, string pFileNamePattern, int pRollCount)
        {
            _Folder = pFolder;
            _FileNamePattern = pFileNamePattern;
            _RollCount = pRollCount;
        }

        public string FileName
        {
            get { return _FileNamePattern + ".0"; }
        }

        public string FullName
        {
            get { return _Folder + "\\" + _FileNamePattern + ".0"; }
        }

        public void Roll()
        {
            lock (_Lock)
            {
                string SourceFileName;
                string DesctFileName;

                string BaseName = _Folder + "\\" + _FileNamePattern;

                // The descending order stops a move from overwriting a file that has not shifted
                // yet; moving .0 first would delete .1 before it was moved to .2.
                for (int i = _RollCount - 1; i >= 0; i--)
                {
                    SourceFileName = BaseName + '.' + i.ToString();
                    DesctFileName = BaseName + '.' + (i + 1).ToString();
                    if (File.Exists(SourceFileName))
                    {
                        // File.Move throws when the target exists, so the target is deleted first.
                        if (File.Exists(DesctFileName))
                            File.Delete(DesctFileName);
                        File.Move(SourceFileName, DesctFileName);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Creates a MessageQueue token filtered on TMessage, a Pool of TWorker, and a dispatcher
    /// thread that Start launches. The thread loops: it takes the next message, borrows a worker
    /// (blocking when all are busy), points the worker's OnComplete at this pool, and calls Work.
    /// </summary>
    public class WorkingThreadPool<TWorker,TMessage> where TWorker : WorkingThreadBase, new()
    {
        private Sunny.MQ.MQToken _Token;
        private Pool<TWorker> _Pool;
        private Thread _Thread;

        private object _LockObject = new object();

        private bool IsStarted = false;

        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkingThreadPool<TWorker,TMessage>));

        public WorkingThreadPool(int pPoolSize)
        {
            _log.Debug("Конструтор SyncClient в домене " + System.AppDomain.CurrentDomain.FriendlyName);
            
            _Token = SingletonBase<Sunny.MQ.MessageQueue>.Instance.CreateToken(this.ToString());
            _Token.Filter.Add(typeof(TMessage), null);

            _Pool = new Pool<TWorker>(pPoolSize);

            _Thread = new Thread(this.Proc);
        }

        public void Start()
        {
            lock (_LockObject)
            {
                // Checked under the lock, so a second Start returns without touching the thread,
                // which can only be started once.
                if (IsStarted) return;
                IsStarted = true;

                _Thread.Start();
            }
        }

        public override string ToString()
        {
            return "WorkingThreadPool<" + typeof(TWorker).ToString() + ">";
        }

        void Proc()
        {
            // Read on the dispatcher thread itself at every turn.
            while (_Thread.ThreadState == ThreadState.Running)
            {
                // The message is taken before a worker is borrowed, so when all workers are busy
                // one message waits in NextData until Pool.Get returns.
                object NextData = SingletonBase<Sunny.MQ.MessageQueue>.Instance.Get(_Token);
                TWorker NextWorker = _Pool.Get();
                // Reassigned on each dispatch, so a worker reports back to this pool.
                NextWorker.OnComplete = OnCompleteCallBack;
                NextWorker.Work(NextData);                
            }
        }

        /// <summary>
        /// Runs on the worker's thread from MainProcBase's finally block; freeing the slot lets a
        /// Pool.Get blocked in Proc continue.
        /// </summary>
        private void OnCompleteCallBack(object pObject)
        {
            _Pool.Free((TWorker)pObject);
            _log.Debug("Освобождение" + pObject);
        }
    }
}

namespace Sunny.MQ
{
    /// <summary>
    /// Doubly linked list node with a payload and an IsToken flag; marked Serializable so nodes can
    /// pass through BinaryFormatter.
    /// </summary>
    [Serializable]
    class MQElement
    {
        public MQElement Prev = null;
        public MQElement Next = null;
        public object Data = null;
        public bool IsToken = false;
    }
}

namespace Sunny.TinyRPC
{
    /// <summary>
    /// Serves one connection on its own thread, started in the constructor, against one site
    /// object. The loop deserializes a descriptor, invokes it on the site, and serializes the
    /// reply. The loop ends only by exception; the connection is then closed and the site is
    /// disposed if it implements IDisposable.
    /// </summary>
    class RemoteClientThread
    {
        private Thread _Thread;
        
        private TcpClient Connection;
        private static readonly ILog _log = LogManager.GetLogger(typeof(RemoteClientThread));

        object Site;
        
        public RemoteClientThread(System.Net.Sockets.TcpClient pConnection, object pSite)
        {
            Connection = pConnection;
            Site = pSite;
            _Thread = new Thread(ClientProc);
            _Thread.Start();
        }

        public void ClientProc()
        {
            MethodCallDescriptor Input = null;
            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                _log.Debug("Запуск RemoteClientThread " + Site.ToString());
                // принимаются только вызовы и типы, которые сайт перечислил в своем TypeList
                System.Reflection.PropertyInfo SiteTypes = Site.GetType().GetProperty("TypeList", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                // A site type without a public static TypeList allows only the two entries added
                // below. With Settings' TypeList, the allowed types are string,
                // MethodCallDescriptor and UnitySerializationHolder.
                List<Type> Allowed = new List<Type>(SiteTypes == null ? new Type[0] : (Type[])SiteTypes.GetValue(null, null));
                Allowed.Add(typeof(MethodCallDescriptor));
                Allowed.Add(Type.GetType("System.UnitySerializationHolder")); // так передается Type в MethodCallDescriptor
                // Assigned before the loop, so every object read on this connection goes through
                // TypeListBinder with this list.
                formatter.Binder = new TypeListBinder(Allowed.ToArray());
                while (true)
                {
                    // A root object that is not a MethodCallDescriptor becomes null here, and the
                    // null access in Invoke then ends the loop through the catch.
                    Input = formatter.Deserialize(Connection.GetStream()) as MethodCallDescriptor;
                    object ret = Invoke(Input);
                    // Null results, including those of void methods, go out as NullType, which
                    // TrpcClient.Invoke turns back into null.
                    if (ret == null) ret = new NullType();
                    formatter.Serialize(Connection.GetStream(), ret);
                }
            }
            catch (Exception ex)
            {
                // Only a SocketException directly inside the caught exception, with this code, is
                // logged as a client disconnect; everything else is logged as an error. Both paths
                // then close the connection and dispose the site.
                SocketException se = ex.InnerException as SocketException;
                if (se != null && se.ErrorCode == 10054)
                    _log.Warn("Удаленный клиент отключился");
                else
                    _log.Error("Произошла ошибка", ex);
                _log.Warn("Выполняется завершение потока и уничтожение сайта");
                Connection.Close();
                // The loop has no normal exit, so this disposal runs at the end of every
                // connection.
                IDisposable disposable = Site as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
        }

        /// <summary>
        /// Calls the public instance method named pDC.Name on the site, passing pDC.Params, and
        /// lets the default binder pick an overload by argument types. An exception thrown by the
        /// target arrives wrapped in TargetInvocationException and ends the connection in
        /// ClientProc.
        /// </summary>
        protected object Invoke(MethodCallDescriptor pDC)
        {
            Type ObjType = Site.GetType();
            
            object ret = ObjType.InvokeMember(pDC.Name,
                                              System.Reflection.BindingFlags.InvokeMethod |
                                              System.Reflection.BindingFlags.Instance |
                                              System.Reflection.BindingFlags.Public,
                                              null, Site, pDC.Params);
            return ret;
        }
    }
}
namespace Sunny
{
    /// <summary>
    /// Metadata for one file or folder entry. FileContainerWriter serializes it, and
    /// FileContainerReader reads it back through a binder that allows only this type and
    /// FileAttributes. The readonly fields can be set only by the constructors.
    /// </summary>
    [Serializable]
    public class FileInstanceInfo
    {
        [XmlAttribute]
        public string Path;
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public readonly DateTime Date;
        [XmlAttribute]
        public readonly long Size;
        [XmlAttribute]
        public readonly bool IsDirectory;
        [XmlAttribute]
        public FileAttributes Attributes;

        private static readonly ILog _log = LogManager.GetLogger(typeof(FileInstanceInfo));
        
        /// <summary>
        /// Size stays 0 and Attributes stays at its default. IsDirectory alone decides whether
        /// FileContainerWriter writes a body.
        /// </summary>
        public FileInstanceInfo(string pPath, string pName, DateTime pDate, bool pIsDirectory)
        {
            Path = pPath;
            Name = pName;
            Date = pDate;
            IsDirectory = pIsDirectory;
        }

        public FileInstanceInfo(string pPath)
        {
            System.IO.FileInfo fi = new FileInfo(pPath);
            Path = fi.FullName;
            Name = fi.Name;
            Date = fi.LastWriteTime;

            // Tested through the attribute bits because FileInfo.Length throws for a directory; a
            // directory keeps Size 0.
            if ((fi.Attributes & FileAttributes.Directory) != 0)
            {
                IsDirectory = true;
            }
            else
            {
                Size = fi.Length;
                IsDirectory = false;
            }
            
            Attributes = fi.Attributes;
        }
    }
}

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Drop-down PropertyGrid editor for Notification values. It loads the current value into a
    /// NotificationReasonControl, stores the editor service in the control's Tag, shows it, and
    /// reads back the edited value.
    /// </summary>
    public class NotificationEditor : System.Drawing.Design.UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService != null)
                {
                    NotificationReasonControl NotificationReason = new NotificationReasonControl();
                    NotificationReason.Value = (Notification)value;
                    NotificationReason.Tag = editorService;
                    // DropDownControl returns only after the drop-down closes, so the Value read
                    // next holds the user's edits.
                    editorService.DropDownControl(NotificationReason);
                    value = NotificationReason.Value;
                }
            }
            // The base EditValue returns value unchanged, so this returns the edited Notification,
            // or the original value when there is no context or service.
            return base.EditValue(context, provider, value);
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Without a context the base style, None, is returned, so no drop-down button appears.
            if (context != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }
    }
}

namespace Sunny.TinyRPC
{
    /// <summary>
    /// Maps site names to objects. A singleton site is constructed once at registration and shared
    /// by every GetInstance call. A multiply site stores only its type, and each GetInstance call
    /// builds a new object. An unknown name gives null, and a name in both tables resolves to the
    /// singleton because that table is checked first.
    /// </summary>
    public class TrpcServer
    {
        Hashtable MultiplySites;
        Hashtable SingletonSites;

        public TrpcServer()
        {
            MultiplySites = new Hashtable();
            SingletonSites = new Hashtable();
        }

        public void RegisterAsSingleton(string pSiteName, Type ObjectType)
        {
            // The type needs a public parameterless constructor; otherwise GetConstructor returns
            // null and the Invoke call throws NullReferenceException. Hashtable.Add throws
            // ArgumentException for a name already registered.
            SingletonSites.Add(pSiteName, ObjectType.GetConstructor(new Type[0]).Invoke(new object[0]));
        }

        public void RegisterAsMultiply(string pSiteName, Type ObjectType)
        {
            MultiplySites.Add(pSiteName, ObjectType);
        }

        public object GetInstance(string pSiteName)
        {
            if (SingletonSites.ContainsKey(pSiteName))
                return SingletonSites[pSiteName];
            else if (MultiplySites.ContainsKey(pSiteName))
                return (MultiplySites[pSiteName] as System.Type).GetConstructor(new System.Type[0]).Invoke(new object[0]);
            else
                return null;
        }

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        protected virtual void OnConnect()
        {}
    }
}
namespace Sunny
{
    /// <summary>
    /// The localized text is fetched once, when reflection constructs the attribute, so
    /// Localization must be loaded before property metadata is first read.
    /// </summary>
    public class DisplayNameLocalAttribute : DisplayNameAttribute
    {
        public DisplayNameLocalAttribute(string pTermin)
        {
            DisplayNameValue = SingletonBase<Localization>.Instance[pTermin];
        }
    }
}
namespace Sunny.TraceNotification
{
    /// <summary>
    /// Opens a MessageQueue token named "RemoteLogGetter" and adds each filter object to it with a
    /// null value. Get peeks the queue through that token, and Dispose releases the token.
    /// </summary>
    public class LogGetterServer : ILogGetter, IDisposable
    {
        private Sunny.MQ.MQToken _Token;

        public LogGetterServer(object[] pFilter)
        {
            _Token = Sunny.MQ.MessageQueue.Instance.CreateToken("RemoteLogGetter");
            foreach (object o in pFilter)
                _Token.Filter.Add(o, null);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_Token != null)
                Sunny.MQ.MessageQueue.Instance.ReleaseToken(_Token);
        }

        #endregion

        #region ILogGetter Members

        public NotificationMessage Get()
        {
            // Throws InvalidCastException if the peeked item is not a NotificationMessage.
            return (NotificationMessage)Sunny.MQ.MessageQueue.Instance.Peek(_Token);
        }

        #endregion
    }
}

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Client side of ILogGetter: Get sends a "Get" call with no parameters through
    /// TrpcClient.Invoke and casts the reply. Connect must be called first.
    /// </summary>
    public class LogGetterClient : Sunny.TinyRPC.TrpcClient, ILogGetter
    {
        #region ILogGetter Members

        public NotificationMessage Get()
        {
            NotificationMessage ret=null;
            try
            {
                // A null reply, which arrives as NullType and is turned back into null by Invoke,
                // gives a null message.
                ret = (NotificationMessage)Invoke(new Sunny.TinyRPC.MethodCallDescriptor("Get", null, typeof(void)));
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        #endregion
    }
}

namespace Sunny
{
    /// <summary>
    /// Appends entries to a container stream in the layout FileContainerReader expects. The caller
    /// owns the stream and positions it.
    /// </summary>
    public class FileContainerWriter
    {
        Stream _Container;
        BinaryFormatter _Formatter;
        
        public FileContainerWriter(Stream pStream)
        {
            _Container = pStream;
            _Formatter = new BinaryFormatter();
        }

        public void Add(FileInstanceInfo pInfo, string pFileName)
        {
            // Opens the file with FileShare.ReadWrite so a file that another process holds open
            // for writing can still be read. For a directory the using statement holds null, which
            // C# allows.
            using (Stream rd = pInfo.IsDirectory ? null : new FileStream(pFileName, FileMode.Open, FileAccess.Read,FileShare.ReadWrite))
            {
                Add(pInfo, rd);
            }
        }

        public void Add(FileInstanceInfo pInfo, Stream pStream)
        {
            // The info always comes first; for files the 8-byte length and the bytes follow. The
            // reader must call ReadInfo and ReadBody in the same order.
            _Formatter.Serialize(_Container, pInfo);
            if (!pInfo.IsDirectory)
                Network.Stream2Stream(pStream, _Container);
        }
    }

    public class FileContainerReader
    {
        Stream _Container;
        BinaryFormatter _Formatter;

        public FileContainerReader(Stream pStream)
        {
            _Container = pStream;
            _Formatter = new BinaryFormatter();
            // Deserialization is limited by TypeListBinder to the two types that
            // FileInstanceInfo's fields need.
            _Formatter.Binder = new TypeListBinder(typeof(FileInstanceInfo), typeof(FileAttributes));
        }

        /// <summary>
        /// The caller checks IsDirectory on the result to decide whether ReadBody follows; reading
        /// a body after a directory entry would treat the next info record as a length.
        /// </summary>
        public FileInstanceInfo ReadInfo()
        {
            return (FileInstanceInfo)_Formatter.Deserialize(_Container);
        }

        /// <summary>
        /// Copies exactly the declared number of bytes, so the container is left at the start of
        /// the next entry. A 2.5 MB body asks for 1 MB, 1 MB, then 0.5 MB, and more turns follow
        /// whenever a Read returns less.
        /// </summary>
        public void ReadBody(Stream pStream)
        {
            const int BLOCK_SIZE = 1024 * 1024;
            byte[] buf = new byte[BLOCK_SIZE];
            Int64 SizeLeftToRead;
            int BlockSize = 0;

            // BinaryReader waits for all 8 bytes of the size, whatever parts they come in
            SizeLeftToRead = new BinaryReader(_Container).ReadInt64();

            while (SizeLeftToRead > 0)
            {
                // The request is capped at the bytes remaining, so the last block never reads into
                // the next entry's info.
                BlockSize = _Container.Read(buf, 0, (int)(SizeLeftToRead < buf.Length ? SizeLeftToRead : buf.Length));
                if (BlockSize == 0) throw new EndOfStreamException(); // контейнер кончился раньше заявленного размера
                pStream.Write(buf, 0, BlockSize);
                SizeLeftToRead -= BlockSize;
            }
        }

        /// <summary>
        /// Does nothing; the container stream belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
namespace Sunny.TraceNotification
{
    /// <summary>
    /// Pairs a delivery template with a flag that says whether it is used. The parameterless
    /// constructor lets XmlSerializer build it, and Checked is written as an attribute.
    /// </summary>
    [Serializable]
    public class CheckedDelivery
    {
        public CheckedDelivery(NotificationMessage pDelivery, bool pChecked)
        {
            Delivery = pDelivery;
            Checked = pChecked;
        }

        public CheckedDelivery()
        { }

        public NotificationMessage Delivery = null;
        [XmlAttribute]
        public bool Checked = false;
    }

    /// <summary>
    /// A localized termin, a level, and a list of delivery templates, each checked or not. Send
    /// clones each checked template, sets Level and Text, and posts it to the MessageQueue. The
    /// stored templates themselves are not modified.
    /// </summary>
    [Serializable]
    [Editor(typeof(NotificationEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class Notification
    {
        private string _Termin;
        
        [XmlAttribute]
        public string Termin
        {
            get { return _Termin; }
            set { _Termin = value; }
        }
        [XmlAttribute]
        public TraceMessageLevel _Level;
        
        /// <summary>
        /// Null after the parameterless constructor until something assigns it; Send and ToString
        /// iterate it.
        /// </summary>
        public FixBindingList<CheckedDelivery> DeliveryTypeList;

        public Notification()
        {}
        
        public Notification(string pTermin, TraceMessageLevel pLevel, FixBindingList<NotificationMessage> pDeliveryTypeList)
        {
            DeliveryTypeList = new FixBindingList<CheckedDelivery>();
            foreach (NotificationMessage NM in pDeliveryTypeList)
                DeliveryTypeList.Add(new CheckedDelivery(NM.Clone(), false));
            
            _Termin = pTermin;
            _Level = pLevel;
        }

        public Notification(string pTermin, TraceMessageLevel pLevel, FixBindingList<CheckedDelivery> pDeliveryTypeList)
        {
            DeliveryTypeList = new FixBindingList<CheckedDelivery>();
            pDeliveryTypeList.CopyTo(DeliveryTypeList);
            _Termin = pTermin;
            _Level = pLevel;
        }

        /// <summary>
        /// The text is built once by MacroLocalize from Termin and pItems and shared by all
        /// deliveries; each clone then gets Prepare(pItems) before it is sent.
        /// </summary>
        public void Send(IDictionary<string,string> pItems)
        {
            NotificationMessage ToBeSend=null;
            String MsgText = SingletonBase<Localization>.Instance.MacroLocalize(Termin, pItems);
            foreach (CheckedDelivery DT in DeliveryTypeList)
            {
                if (DT.Checked)
                {
                    // A fresh clone per send, so queued messages share no state with the stored
                    // template or with each other.
                    ToBeSend = DT.Delivery.Clone();
                    ToBeSend.Level = _Level;
                    ToBeSend.Text = MsgText;
                    ToBeSend.Prepare(pItems);
                    MQ.MessageQueue.Instance.Send(ToBeSend);
                }
            }
        }

        /// <summary>
        /// Uses a plain lookup of Termin with no macro items and skips Prepare.
        /// </summary>
        public void Send()
        {
            NotificationMessage ToBeSend = null;
            String MsgText = SingletonBase<Localization>.Instance[Termin];

            foreach (CheckedDelivery DT in DeliveryTypeList)
                if (DT.Checked)
                {
                    ToBeSend = DT.Delivery.Clone();
                    ToBeSend.Level = _Level;
                    ToBeSend.Text = MsgText;
                    MQ.MessageQueue.Instance.Send(ToBeSend);
                }
        }

        
        /// <summary>
        /// Lists the checked deliveries separated by commas, such as "A, B" for two, or "nothing"
        /// when none are checked.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder(1024);
            foreach (CheckedDelivery CD in DeliveryTypeList)
            {
                if (CD.Checked)
                {
                    if (ret.Length == 0)
                        ret.Append(CD.Delivery.ToString());
                    else
                        ret.AppendFormat(", {0}", CD.Delivery.ToString());
                }
            }
            if (ret.Length == 0) ret.Append("nothing");
            return ret.ToString();
        }
    }
}
namespace Sunny
{
    /// <summary>
    /// Looks up the termin with ".Description" appended, so "WorkingFolder" reads the entry
    /// "WorkingFolder.Description".
    /// </summary>
    public class DescriptionLocalAttribute : DescriptionAttribute
    {
        public DescriptionLocalAttribute(string pTermin)
        {
            DescriptionValue = SingletonBase<Localization>.Instance[pTermin + ".Description"];
        }
    }
}
namespace Sunny.TraceNotification
{
    /// <summary>
    /// Runs a background thread that calls LogGetterClient.Get in a loop and passes each result to
    /// OnGetMessage. The first exception shows a ServiceNotAvailable tray notification naming the
    /// server and ends the thread for good. As a background thread it does not keep the process
    /// alive.
    /// </summary>
    public class Logger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Logger));

        private OnGetMessageDelegate OnGetMessage;
        private Thread _Thread;
        private LogGetterClient _LogGetter;

        public Logger(LogGetterClient pLogGetter, OnGetMessageDelegate pOnGetMessage)
        {
            _LogGetter = pLogGetter;
            OnGetMessage = pOnGetMessage;

            _Thread = new Thread(Proc);
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        void Proc()
        {
            while (true)
            {
                NotificationMessage Message;

                try
                {
                    // Blocks until the server replies; any exception, including a lost connection,
                    // ends polling.
                    Message = _LogGetter.Get();
                }
                catch (Exception)
                {
                    IDictionary<string, string> Items = new Dictionary<string, string>();
                    // Server is the value that Connect stored; the "Service" item fills the macro
                    // in the ServiceNotAvailable text.
                    Items.Add("Service", _LogGetter.Server.ToString());
                    NotificationMessage msg = new NMTray("ServiceNotAvailable", TraceMessageLevel.Info);
                    msg.Text = SingletonBase<Localization>.Instance.MacroLocalize("ServiceNotAvailable", Items);
                    SingletonBase<UserNotification>.Instance.Show(msg);
                    // The thread ends here; polling resumes only if a new Logger is created.
                    return;
                }
                
                // The callback runs on this background thread and may receive null, so a callback
                // that touches UI must marshal the call itself, as TrayNotification does.
                if (OnGetMessage != null)
                    OnGetMessage(Message);
            }
        }
    }
}
