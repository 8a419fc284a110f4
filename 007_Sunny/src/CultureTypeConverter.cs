/*
 * Restricts a string property in a property grid to a drop-down of the localization singleton's
 * culture names.
 */
using System.ComponentModel;

namespace Sunny
{
    /// <summary>
    /// Спсискок культур для визуального редактора
    /// </summary>
    public class CultureTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is read from the instance on each call, so cultures loaded or set later
            // show up without recreating the converter.
            return new StandardValuesCollection(Localization.Instance.CultureList);
        }
    }
}
