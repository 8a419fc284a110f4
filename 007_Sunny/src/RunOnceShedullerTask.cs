/*
 * A scheduled task that fires a single time: when invoked, it removes itself from the shared
 * Sheduller singleton and then runs its optional callback. Setting Active notifies any
 * PropertyChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using System.Runtime.Serialization.Formatters.Binary;
using log4net.Core;
using Ionic.Zip;
using System.ComponentModel;


namespace Sunny
{
    public class RunOnceShedullerTask : IShedullerTask
    {
        #region IShedullerTask Members
        // ##############################
        // #####    Attributes    #######
        private string _Label;
        private DateTime _LastTime = DateTime.Now;
        private DateTime _NextTime;
        public CallBackAcion Action;
        private bool _Active = true;
        // ##############################

        // #################################
        // #####    Properties         #####
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        /// <summary>
        /// The setter discards its value, so LastTime stays at the moment this task object was
        /// created.
        /// </summary>
        public DateTime LastTime { get => _LastTime; set {  } }


        public DateTime NextTime
        {
            get { return _NextTime; }
            set { _NextTime = value; }
        }
        public void InvokeAction()
        {
            // Removal comes before the callback, so the task leaves the schedule even if Action
            // throws, and Action may schedule it again without that being undone afterwards.
            SingletonBase<Sheduller>.Instance.Remove(this); 
            if (Action != null) Action();
        }

        public bool Active
        {
            set
            {
                _Active = value;
                // Raised on every assignment, even when the value is unchanged.
                NotifyPropertyChanged("Active");
            }
            get
            {
                return _Active;
            }
        }

        // ################################

        // ##############################
        // #####    Methods        ######
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Keeps subscribers out of binary serialization of the task.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        // ##################################
    }
}
