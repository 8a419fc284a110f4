/*
 * Keeps a process-wide queue as one doubly linked list in which messages and reader markers
 * (MQToken) are interleaved, and each reader scans only forward from its own marker. Send appends
 * a message and signals the WakeUp of every marker. Get and Peek block in Receive until a message
 * after the marker passes the marker's filter. ReleaseToken removes the marker and wakes its
 * reader, so that a blocked call returns null. Every list change happens under _Lock, and after
 * each one Purge drops messages that no earlier marker would accept.
 */
using System.Collections.Generic;

namespace Sunny.MQ
{
    /// <summary>
    /// Очередь сообщений: связный список сообщений и маркеров читателей (MQToken).
    /// Читатель видит только сообщения, отправленные после создания его маркера.
    /// Get забирает сообщение из очереди, Peek лишь переносит маркер за сообщение.
    /// </summary>
    public class MessageQueue : SingletonBase<MessageQueue>
    {
        private MQElement _Head = null;
        private MQElement _Tail = null;
        private List<MQToken> _Tokens = new List<MQToken>();
        private object _Lock = new object();

        public MQToken CreateToken(string pName)
        {
            MQToken token = new MQToken(pName);
            // The marker's list element points back to its token, so Purge can recover the token
            // while it walks the list.
            token.Element = new MQElement();
            token.Element.IsToken = true;
            token.Element.Data = token;
            lock (_Lock)
            {
                // Appending at the tail places the marker after every message already queued, so
                // those messages stay out of its reach.
                Append(token.Element);
                _Tokens.Add(token);
            }
            return token;
        }

        public void ReleaseToken(MQToken pToken)
        {
            lock (_Lock)
            {
                if (_Tokens.Remove(pToken))
                {
                    Unlink(pToken.Element);
                    // Removing a marker can leave messages that only that marker would have taken,
                    // and Purge drops them.
                    Purge();
                }
            }
            // This is set after the lock is left, so a reader waiting in Receive wakes, finds its
            // token gone and returns null.
            pToken.WakeUp.Set();
        }

        public void Send(object pMessage)
        {
            MQElement element = new MQElement();
            element.Data = pMessage;
            lock (_Lock)
            {
                Append(element);
                // If no marker ahead of the new message accepts it, Purge removes the message at
                // once, so a send with no readers keeps nothing.
                Purge();
                foreach (MQToken token in _Tokens)
                    token.WakeUp.Set();
            }
        }

        /// <summary>
        /// Ждет сообщение, проходящее фильтр маркера, и забирает его из очереди
        /// </summary>
        public object Get(MQToken pToken)
        {
            return Receive(pToken, true);
        }

        /// <summary>
        /// Ждет сообщение, проходящее фильтр маркера, и переносит маркер за него; сообщение остается другим читателям
        /// </summary>
        public object Peek(MQToken pToken)
        {
            return Receive(pToken, false);
        }

        private object Receive(MQToken pToken, bool pTake)
        {
            while (true)
            {
                lock (_Lock)
                {
                    if (!_Tokens.Contains(pToken))
                        return null;
                    for (MQElement e = pToken.Element.Next; e != null; e = e.Next)
                    {
                        if (e.IsToken || !pToken.TestFilter(e.Data))
                            continue;
                        if (pTake)
                            Unlink(e);
                        else
                        {
                            // Peek moves the marker to just after the returned message. The next
                            // call then scans from there, and the message stays for any markers
                            // behind it.
                            Unlink(pToken.Element);
                            InsertAfter(e, pToken.Element);
                        }
                        Purge();
                        return e.Data;
                    }
                }
                // The wait happens outside the lock, so Send and ReleaseToken can take the lock
                // and signal.
                pToken.WakeUp.WaitOne();
            }
        }

        /// <summary>
        /// Удаляет сообщения, которые уже не получит ни один читатель
        /// </summary>
        private void Purge()
        {
            // before collects the markers passed so far, and a message is kept only if one of them
            // accepts it, since readers look only forward. Example: in the list T1, M1, T2, M2, M1
            // survives only if T1 accepts it, and M2 survives if either T1 or T2 does.
            List<MQToken> before = new List<MQToken>();
            MQElement e = _Head;
            while (e != null)
            {
                MQElement next = e.Next;
                if (e.IsToken)
                    before.Add((MQToken)e.Data);
                else if (!before.Exists(delegate(MQToken t) { return t.TestFilter(e.Data); }))
                    Unlink(e);
                e = next;
            }
        }

        private void Append(MQElement pElement)
        {
            pElement.Prev = _Tail;
            pElement.Next = null;
            if (_Tail == null) _Head = pElement; else _Tail.Next = pElement;
            _Tail = pElement;
        }

        private void InsertAfter(MQElement pAfter, MQElement pElement)
        {
            pElement.Prev = pAfter;
            pElement.Next = pAfter.Next;
            if (pAfter.Next == null) _Tail = pElement; else pAfter.Next.Prev = pElement;
            pAfter.Next = pElement;
        }

        private void Unlink(MQElement pElement)
        {
            if (pElement.Prev == null) _Head = pElement.Next; else pElement.Prev.Next = pElement.Next;
            if (pElement.Next == null) _Tail = pElement.Prev; else pElement.Next.Prev = pElement.Prev;
            pElement.Prev = pElement.Next = null;
        }
    }
}
