/*
 * Edits a periodic scheduler task through WinForms data binding. A check box is bound to Active,
 * and three spin-style time pickers are bound to the task's DateTime-typed start, end and interval
 * properties.
 */
using System.Windows.Forms;

namespace Sunny.UI.Editors
{
    /// <summary>
    /// Редактор периодического задания: включено, с, до, интервал
    /// </summary>
    public class PeriodicShedullerTaskControl : UserControl
    {
        private CheckBox _Active = new CheckBox();
        private DateTimePicker _From = new DateTimePicker(), _To = new DateTimePicker(), _Interval = new DateTimePicker();
        private PeriodicShedullerTask _DataSource;

        public PeriodicShedullerTaskControl()
        {
            _Active.Text = "Active";
            _Active.SetBounds(3, 0, 190, 18);
            Controls.Add(_Active);
            string[] names = { "From", "To", "Interval" };
            DateTimePicker[] pickers = { _From, _To, _Interval };
            // Rows step by 19 pixels, so the Interval row (i = 2) puts its label at y 59 and its
            // picker at y 56.
            for (int i = 0; i < pickers.Length; i++)
            {
                Label label = new Label();
                label.Text = names[i];
                label.SetBounds(3, 21 + i * 19, 60, 17);
                pickers[i].Format = DateTimePickerFormat.Custom;
                // Only hours and minutes are shown and edited, so the date part of the bound
                // DateTime stays out of sight.
                pickers[i].CustomFormat = "HH:mm";
                pickers[i].ShowUpDown = true;
                pickers[i].SetBounds(70, 18 + i * 19, 80, 20);
                Controls.Add(label);
                Controls.Add(pickers[i]);
            }
        }

        public PeriodicShedullerTask DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                foreach (Control control in new Control[] { _Active, _From, _To, _Interval })
                    control.DataBindings.Clear();
                if (value == null) return;
                // OnPropertyChanged writes each edit to the task as soon as the control's value
                // changes, not on validation.
                _Active.DataBindings.Add("Checked", value, "Active", false, DataSourceUpdateMode.OnPropertyChanged);
                _From.DataBindings.Add("Value", value, "FromTimeAsDateTime", false, DataSourceUpdateMode.OnPropertyChanged);
                _To.DataBindings.Add("Value", value, "ToTimeAsDateTime", false, DataSourceUpdateMode.OnPropertyChanged);
                _Interval.DataBindings.Add("Value", value, "IntervalAsDateTime", false, DataSourceUpdateMode.OnPropertyChanged);
            }
        }
    }
}
