/*
 * Tracks one step's progress as a value out of a maximum, scaled by a fraction. It raises
 * PropertyChanged by property name on every change, including changes made through Inc, Reset and
 * Finish.
 */
using System;
using System.ComponentModel;

namespace Sunny
{
    public class StepProgressInfo : INotifyPropertyChanged
    {
        int _MaxValue = 100;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public int MaxValue
        {
            get{
                return _MaxValue;
            }
            set{
                _MaxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
        }
        int _Value = 0;
        public int Value
        {
            get{
                return _Value;
            }
            set{
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
        double _Fraction = 1;
        public double Fraction
        {
            get
            {
                return _Fraction;
            }
            set
            {
                _Fraction = value;
                NotifyPropertyChanged("Fraction");
            }
        }
        public StepProgressInfo(int pMaxValue, double pFraction)
        {
            MaxValue = pMaxValue;
            Fraction = pFraction;
        }
        public void Inc(int pIncValue)
        {
            // The sum is capped at the maximum, e.g. value 90, maximum 100 and Inc(20) give 100.
            _Value = _Value +pIncValue < _MaxValue ? _Value +pIncValue : _MaxValue;
            NotifyPropertyChanged("Value");
        }
        public double Progress
        {
            get
            {
                // A zero value returns 0 before any division. With a nonzero value, a zero maximum
                // counts as complete. Integer division runs before the fraction is applied: value
                // 30, maximum 200 and fraction 0.5 give 3000 / 200 = 15, then 7.5.
                if (_Value == 0)
                    return 0;
                else
                    if (_MaxValue == 0)
                        return 100 * Fraction;
                    else
                        return Value * 100 / MaxValue * Fraction;
            }
        }
        public void Reset()
        {
            Value = 0;
            NotifyPropertyChanged("Value");
        }
        public void Finish()
        {
            Value = MaxValue;
            NotifyPropertyChanged("Value");
        }
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
