using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using log4net;

namespace Sunny.TinyRPC
{
    /// <summary>
    /// Канал TrpcChannel - является серверной часть протокола TRPC.<br/>
    /// Содержит в себе список объектов зарегистрированных на сервере и доступных для вызова клиентами
    /// </summary>
    public class TrpcChannel
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrpcChannel));

        static TcpListener Server = null;
        static Thread _Thread;
        /// <summary>
        /// Список объектов зарегистрированных на сервере и доступных для вызова клиентами
        /// </summary>
        public static TrpcServer RpcServer = new TrpcServer();
        /// <summary>
        /// Запустить сервер на определенном порте
        /// </summary>
        /// <param name="pPort"></param>
        public static void Listen(int pPort)
        {
            // Listens on all IPv4 interfaces of the given port.
            Server = new TcpListener(IPAddress.Parse("0.0.0.0"), pPort);

            // A foreground thread, so it keeps the process alive while the loop runs.
            _Thread = new Thread(ListenerProc);
            _Thread.Start();
        }
        private static void ListenerProc()
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder rejects every type it is asked to bind, so only data that needs no type
            // binding, such as a string, can be read.
            bf.Binder = new StringOnlyBinder();
            string vInstance;
            object vT;
            try
            {
                Server.Start();
                while (true)
                {
                    TcpClient inStream = Server.AcceptTcpClient();
                    try
                    {
                        // The first object on a connection names the registered instance. A
                        // primitive other than string gives null here, and null is passed on to
                        // GetInstance.
                        vInstance = bf.Deserialize(inStream.GetStream()) as string;
                    }
                    catch (Exception ex) // недопустимый тип, обрыв связи: отклоняется только этот клиент
                    {
                        _log.Warn("Отклонен запрос с недопустимым типом данных", ex);
                        inStream.Close();
                        continue;
                    }

                    vT = RpcServer.GetInstance(vInstance);

                    // The connection and the object found for it are handed to RemoteClientThread;
                    // the stream is not closed here.
                    new RemoteClientThread(inStream, vT);
                }
            }
            catch (Exception e)
            {
                _log.Fatal("Необработанное исключение. Будет создан отчет", e);
                DownReport.Create();
            }
        }
        /// <summary>
        /// Запрещает десериализацию любых типов, кроме строк
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Тип '" + typeName + "' запрещен для десериализации");
            }
        }
    }
}
