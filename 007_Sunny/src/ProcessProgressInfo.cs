/*
 * Reports the progress of a multi-step process as the sum of the Progress values of its steps. It
 * raises PropertyChanged for Progress whenever the Steps list reports any change.
 */
using System;
using System.ComponentModel;

namespace Sunny
{
    /// <summary>
    /// Прогресс процесса из нескольких шагов: сумма прогресса шагов (0..100)
    /// </summary>
    public class ProcessProgressInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// NonSerialized on the event's field keeps subscribers out of any serialized copy.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public BindingList<StepProgressInfo> Steps = new BindingList<StepProgressInfo>();

        public ProcessProgressInfo()
        {
            // BindingList сообщает об изменении свойств своих элементов
            Steps.ListChanged += delegate(object sender, ListChangedEventArgs e)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Progress"));
            };
        }

        public double Progress
        {
            get
            {
                double progress = 0;
                foreach (StepProgressInfo step in Steps)
                    progress += step.Progress;
                // Example: steps at 30 and 25 give 55, and nothing here clamps the sum.
                return progress;
            }
        }

        public void Reset()
        {
            foreach (StepProgressInfo step in Steps)
                step.Reset();
        }
    }
}
