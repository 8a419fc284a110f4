/*
 * Holds one repeating job that may only run inside a daily time window. FromTime and ToTime bound
 * the hours of the day, Interval spaces the runs, and LastTime anchors them. NextTime works out
 * the coming run from LastTime, the interval and the current clock, then pushes it into the
 * window. Callers run the job through InvokeAction, which calls whatever callback is attached to
 * Action. The editable properties raise PropertyChanged for bound UI, and XML persistence goes
 * through the tick-valued Subst attributes because the TimeSpan and DateTime properties are
 * excluded from XML.
 */
namespace Sunny
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable]
    public class PeriodicShedullerTask : IShedullerTask, INotifyPropertyChanged
    {
        // Fields
        protected TimeSpan _FromTime;
        protected TimeSpan _ToTime;
        protected TimeSpan _Interval;
        protected DateTime _LastTime;
        protected DateTime _NextTime;
        private string _Label;
        /// <summary>
        /// The callback is kept out of both XML and binary serialization, so a deserialized task
        /// has no callback until one is assigned again.
        /// </summary>
        [XmlIgnore, NonSerialized]
        public CallBackAcion Action;

        // Methods
        public PeriodicShedullerTask()
        {
            // The defaults are a 10-minute interval and a window covering the whole day. ToTime is
            // one tick short of 24 hours, which is the largest value TimeOfDay can return, so with
            // these defaults NextTime never pushes a slot to the next day.
            this.Interval = TimeSpan.FromMinutes(10.0);
            this._FromTime = TimeSpan.FromTicks(0L);
            this.ToTime = TimeSpan.FromTicks(TimeSpan.FromDays(1.0).Ticks - 1L);
        }

        /// <summary>
        /// Does nothing while no callback is attached.
        /// </summary>
        public void InvokeAction()
        {
            if (this.Action != null)
            {
                this.Action();
            }
        }

        public override string ToString()
        {
            IDictionary<string, string> selfDictionary = new Dictionary<string, string>();
            // Each value is shown as two-digit hours and minutes. Seconds are dropped, and for
            // Interval so are whole days, so an interval of 1 day 2 hours appears as 02:00.
            selfDictionary.Add("From", this.FromTime.Hours.ToString("00") + ":" + this.FromTime.Minutes.ToString("00"));
            selfDictionary.Add("To", this.ToTime.Hours.ToString("00") + ":" + this.ToTime.Minutes.ToString("00"));
            selfDictionary.Add("Interval", this.Interval.Hours.ToString("00") + ":" + this.Interval.Minutes.ToString("00"));
            // The three strings go to the localization macro for "ShedullerTaskFormat" under the
            // keys From, To and Interval.
            return SingletonBase<Localization>.Instance.MacroLocalize("ShedullerTaskFormat", selfDictionary);
        }

        // Properties
        private bool _Active = true;
        [XmlAttribute, Browsable(false)]
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        [Format("t"), TypeConverter(typeof(TimeSpanTypeConverter)), XmlIgnore]
        public TimeSpan FromTime
        {
            get { return this._FromTime; }
            set { this._FromTime = value; NotifyPropertyChanged("FromTime"); }
        }

        [Format("t"), TypeConverter(typeof(TimeSpanTypeConverter)), XmlIgnore]
        public TimeSpan ToTime
        {
            get { return this._ToTime; }
            set { this._ToTime = value; NotifyPropertyChanged("ToTime"); }
        }

        [Format("t"), TypeConverter(typeof(TimeSpanTypeConverter)), XmlIgnore]
        public TimeSpan Interval
        {
            get { return this._Interval; }
            set { this._Interval = value; NotifyPropertyChanged("Interval"); }
        }

        [XmlIgnore, Browsable(false)]
        public DateTime LastTime
        {
            get { return this._LastTime; }
            set { this._LastTime = value; }
        }

        [XmlAttribute, Browsable(false)]
        public long IntervalSubst
        {
            // Raw ticks stand in for the TimeSpan in XML. These setters write the field directly
            // and raise no PropertyChanged.
            get { return _Interval.Ticks; }
            set { _Interval = TimeSpan.FromTicks(value); }
        }

        [XmlAttribute, Browsable(false)]
        public long FromTimeSubst
        {
            get { return _FromTime.Ticks; }
            set { _FromTime = TimeSpan.FromTicks(value); }
        }

        [XmlAttribute, Browsable(false)]
        public long ToTimeSubst
        {
            get { return _ToTime.Ticks; }
            set { _ToTime = TimeSpan.FromTicks(value); }
        }

        [XmlAttribute, Browsable(false)]
        public long LastTimeSubst
        {
            // ToBinary stores the DateTime's Kind along with its ticks, and FromBinary restores
            // both.
            get { return _LastTime.ToBinary(); }
            set { _LastTime = DateTime.FromBinary(value); }
        }

        [XmlIgnore, Browsable(false)]
        public DateTime FromTimeAsDateTime
        {
            // Only hours, minutes and seconds are carried onto the fixed date 1753-01-01, so
            // milliseconds and days are dropped. The setter keeps only the time of day of the
            // value it is given and raises no PropertyChanged.
            get { return new DateTime(1753, 1, 1, _FromTime.Hours, FromTime.Minutes, _FromTime.Seconds); }
            set { _FromTime = value.TimeOfDay; }
        }

        [XmlIgnore, Browsable(false)]
        public DateTime ToTimeAsDateTime
        {
            get { return new DateTime(1753, 1, 1, _ToTime.Hours, ToTime.Minutes, _ToTime.Seconds); }
            set { _ToTime = value.TimeOfDay; }
        }

        [XmlIgnore, Browsable(false)]
        public DateTime IntervalAsDateTime
        {
            get { return new DateTime(1753, 1, 1, _Interval.Hours, Interval.Minutes, _Interval.Seconds); }
            set { _Interval = value.TimeOfDay; }
        }

        [Browsable(false)]
        public DateTime NextTime
        {
            get
            {
                DateTime dtNow = DateTime.Now;
                // Rounds up to the first interval step strictly after now, counted from LastTime.
                // With LastTime 10:00, Interval 10 minutes and now 10:25, 25/10 gives 2, plus 1
                // gives 3, so the slot is 10:30; at exactly 10:20 the result is also 10:30.
                DateTime dt = _LastTime + new TimeSpan(((dtNow - _LastTime).Ticks / Interval.Ticks + 1) * Interval.Ticks);
                // A slot past the window end moves to FromTime on the day after today, not the day
                // after the slot. With ToTime 18:00 and a slot at 18:10, the result is tomorrow at
                // FromTime.
                dt = (dt.TimeOfDay > _ToTime) ?
                        dtNow.Date.AddDays(1) + _FromTime : dt;
                // A slot before the window start moves to FromTime of the slot's own day. A time moved to
                // tomorrow by the step above is equal to FromTime, so this step leaves it alone.
                dt = (dt.TimeOfDay < _FromTime) ? dt.Date + _FromTime : dt;
                return dt;
            }
        }

        public bool Active
        {
            get { return _Active; } 
            // Active is persisted as an XML element, since it carries neither XmlIgnore nor
            // XmlAttribute.
            set { _Active = value; NotifyPropertyChanged("Active"); }
        }

        private void NotifyPropertyChanged(String info)
        {
            // The handler is checked for null first, because invoking an event that has no
            // subscribers would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Marks the event's backing field NonSerialized, so subscribers are not carried into
        /// binary serialization.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
