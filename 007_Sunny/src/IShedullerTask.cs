using System;
using System.ComponentModel;

namespace Sunny
{
    /// <summary>
    /// Действие, выполняемое заданием расписания
    /// </summary>
    public delegate void CallBackAcion();

    /// <summary>
    /// Задание для Sheduller
    /// </summary>
    public interface IShedullerTask : INotifyPropertyChanged
    {
        string Label { get; set; }
        DateTime LastTime { get; set; }
        DateTime NextTime { get; }
        bool Active { get; }
        void InvokeAction();
    }
}
