using System;
using System.Threading;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using log4net;

namespace Sunny
{
     /// <summary>
    /// Расширение sheduller 
    /// </summary>
    /// <remarks>
    /// Задание должно реализовывать **IShedullerTask**
    /// Для запуска расписания его необходимо запустить с помощью вызова **Start**
    /// </remarks>
    public class Sheduller : SingletonBase<Sheduller>
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Sheduller));

        protected ArrayList Tasks;
        private Timer _timer = null;
        private IShedullerTask Next;
        private object _lockObject = new object();
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Sheduller()
        {
            Tasks = new ArrayList();
            Next = GetNextTask();
            // With no due time and no period the timer stays idle until Change is called. Next is
            // null at this point because the list is empty.
            _timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer));
        }
        /// <summary>
        /// Добавляет задание в расписание
        /// </summary>
        /// <param name="pTask">задание</param>
        public void Add(IShedullerTask pTask)
        {
            lock (_lockObject)
            {
                Tasks.Add(pTask);
                Next = GetNextTask();
                // Start recomputes Next and re-arms the timer. If no task is active, the timer
                // keeps its previous schedule.
                Start();
            }
        }
        /// <summary>
        /// Удаляет задание из расписания
        /// </summary>
        /// <param name="pTask"></param>
        public void Remove(IShedullerTask pTask)
        {
            lock (_lockObject)
            {
                Tasks.Remove(pTask);
                // The timer keeps its current due time; when it fires, OnTimer runs whatever Next
                // is at that moment.
                Next = GetNextTask();
            }
        }
        /// <summary>
        /// Запускает расписание
        /// </summary>
        public void Start()
        {
            Next = GetNextTask();
            if (Next == null) return;

            // задание, время которого уже прошло, запускается сразу
            _timer.Change(Math.Max(0L, (long)(Next.NextTime - DateTime.Now).TotalMilliseconds), -1L);
        }
        /// <summary>
        /// Возвращает следующее задание из списка
        /// </summary>
        /// <returns>задание</returns>
        private IShedullerTask GetNextTask()
        {
            // Picks the earliest NextTime among active tasks. On a tie the task with the older
            // LastTime wins, so tasks due together take turns. Returns null when none is active.
            IShedullerTask vResult = null;
            DateTime vNext = new DateTime();

            foreach (IShedullerTask p in Tasks)
            {
                if (p.Active)
                {
                    DateTime newNext = p.NextTime;
                    if (vResult == null)
                    {
                        vResult = p;
                        vNext = newNext;
                    }
                    else if (newNext < vNext || ((newNext == vNext) && (p.LastTime < vResult.LastTime)))
                    {
                        vResult = p;
                        vNext = newNext;
                    }
                }
            }
            return vResult;
        }
        /// <summary>
        /// Обработка сработки таймера
        /// </summary>
        /// <param name="state"></param>
        private void OnTimer(object state)
        {
            // The action runs with the lock held, so Add and Remove from other threads wait for
            // it. The lock is reentrant for this thread, so the action itself may call them.
            lock (_lockObject)
            {
                if (Next == null) return;
                // RunOnceShedullerTask.InvokeAction removes itself and so replaces Next
                IShedullerTask current = Next;
                current.InvokeAction();
                // Set after the action, so the tie-break in GetNextTask favours the other tasks.
                current.LastTime = DateTime.Now;

                // Taken before Next is replaced, for the log line.
                string label = current.Label;

                Next = GetNextTask();
                if (Next == null) return;
                TimeSpan tr = Next.NextTime - DateTime.Now;
                if (tr < TimeSpan.Zero) tr = TimeSpan.Zero; // время уже прошло: запуск сразу
                _log.Info(label + " -> " + Next.Label + " " + DateTime.Now.TimeOfDay + " " + Next.LastTime.TimeOfDay + " " + Next.NextTime.TimeOfDay + " " + tr);
                _timer.Change(tr, TimeSpan.FromMilliseconds(-1));
            }
        }
    }
}
