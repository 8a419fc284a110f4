/*
 * Describes a named message-queue subscriber: a filter of message types it accepts, an optional
 * linked queue element, and an event used to wake it.
 */
using System;
using System.Threading;
using System.Collections;

namespace Sunny.MQ
{
    [Serializable]
    public class MQToken
    {
        internal MQElement Element = null;
        /// <summary>
        /// Created in the signaled state, so the first wait on it returns at once.
        /// </summary>
        internal AutoResetEvent WakeUp = new AutoResetEvent(true);

        public Hashtable Filter = new Hashtable();

        private string _Name;
        public string Name
        {
            get { return _Name; }
        }

        public bool TestFilter(object pMessage)
        {
            // Matches the exact runtime type only, not base types or interfaces; a null message
            // throws.
            bool b = Filter.ContainsKey(pMessage.GetType());
            return b;
        }

        public override string ToString()
        {
            return _Name;
        }

        internal MQToken(string pName)
        {
            _Name = pName;
        }
    }
}
