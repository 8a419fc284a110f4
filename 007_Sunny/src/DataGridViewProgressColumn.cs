/*
 * Gives a grid column whose cells hold a number and paints each one as a framed green bar with its
 * whole percentage centred on top, instead of as plain text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny
{
    /// <summary>
    /// Колонка, рисующая значение (0..100) полосой прогресса
    /// </summary>
    public class DataGridViewProgressColumn : DataGridViewColumn
    {
        /// <summary>
        /// Every row of the column gets its cell from this template, so all of its cells paint as
        /// bars.
        /// </summary>
        public DataGridViewProgressColumn()
            : base(new DataGridViewProgressCell())
        {
        }
    }

    public class DataGridViewProgressCell : DataGridViewTextBoxCell
    {
        public DataGridViewProgressCell()
        {
            ValueType = typeof(double);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base call still paints background, border and selection but no text, because
            // ContentForeground is masked out and an empty formatted value is passed.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // Null and DBNull count as 0, and other values are clamped to 0..100, so 150 draws a
            // full bar and -5 an empty one.
            double progress = value == null || value == DBNull.Value ? 0 : Math.Max(0, Math.Min(100, Convert.ToDouble(value)));
            Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 3, cellBounds.Width - 5, cellBounds.Height - 7);
            graphics.DrawRectangle(Pens.Gray, bar);
            // Example: a 105-pixel cell gives a 100-pixel frame, and at 50 the fill is (99 * 50 /
            // 100) = 49 pixels wide.
            graphics.FillRectangle(Brushes.LimeGreen, bar.X + 1, bar.Y + 1, (int)((bar.Width - 1) * progress / 100), bar.Height - 1);
            // The label truncates, so 99.9 shows as 99%.
            TextRenderer.DrawText(graphics, ((int)progress) + "%", cellStyle.Font, bar, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
