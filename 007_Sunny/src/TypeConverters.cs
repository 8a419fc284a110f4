/*
 * Supplies helpers for the property grid: an attribute that carries a format string for a
 * property, a TimeSpan converter that shows hours and minutes, a plain collection converter, and a
 * modal folder picker for string properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

namespace Sunny
{
    /// <summary>
    /// Формат отображения значения
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FormatAttribute : Attribute
    {
        public string Format;

        public FormatAttribute(string pFormat)
        {
            Format = pFormat;
        }
    }

    /// <summary>
    /// TimeSpan в виде "чч:мм"
    /// </summary>
    public class TimeSpanTypeConverter : TimeSpanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TimeSpan)
            {
                TimeSpan time = (TimeSpan)value;
                // Days and seconds are dropped, so 1 day 2 h 5 min 30 s shows as "02:05". Parsing
                // a string back still goes through TimeSpanConverter.
                return time.Hours.ToString("00") + ":" + time.Minutes.ToString("00");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Коллекция в визуальном редакторе
    /// </summary>
    public class CollectionTypeConverter : CollectionConverter
    {
    }

    /// <summary>
    /// Выбор директории; EditValue возвращает выбранную директорию или прежнее значение при отмене
    /// </summary>
    public class FolderNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal tells the property grid to offer a button that opens EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // A value that is not a string gives a null starting path.
                dialog.SelectedPath = value as string;
                if (dialog.ShowDialog() == DialogResult.OK)
                    return dialog.SelectedPath;
            }
            // On cancel the original value is returned unchanged, so the property is left as it
            // was.
            return value;
        }
    }
}
