/*
 * Carries a remote call as data (the method name, its argument array and the expected return type)
 * along with the host and port of the server. Both classes are marked Serializable.
 */
using System;
using System.Net;

namespace Sunny.TinyRPC
{
    /// <summary>
    /// Описание удаленного вызова: имя метода и параметры
    /// </summary>
    [Serializable]
    public class MethodCallDescriptor
    {
        public string Name;
        public object[] Params;
        public Type ReturnType;

        public MethodCallDescriptor(string pName, object[] pParams, Type pReturnType)
        {
            Name = pName;
            Params = pParams;
            ReturnType = pReturnType;
        }
    }

    /// <summary>
    /// Адрес сервера TinyRPC
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        public string Host;
        public int Port;

        public ConnectionInfo(string pHost, int pPort)
        {
            Host = pHost;
            Port = pPort;
        }

        public IPEndPoint EndPoint
        {
            // The host name is resolved on every read, and the first address returned is used.
            get { return new IPEndPoint(Dns.GetHostAddresses(Host)[0], Port); }
        }

        public override string ToString()
        {
            // For example, this gives "localhost:9000".
            return Host + ":" + Port;
        }
    }
}
