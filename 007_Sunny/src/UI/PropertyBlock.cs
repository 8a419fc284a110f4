/*
 * Provides a collapsible block for stacking groups of controls: a bold header label docked at the
 * top and a PropertiesArea panel filling the rest. Clicking the header flips Expanded, which hides
 * or shows the area and switches the block's height between the header height and the height the
 * block had before collapsing. Active only recolours the header.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    /// <summary>
    /// Панель, на которой стоят блоки свойств
    /// </summary>
    public class PropertyPanel : Panel
    {
    }

    /// <summary>
    /// Блок свойств: заголовок с текстом блока, по щелчку сворачивает и разворачивает PropertiesArea
    /// </summary>
    public class PropertyBlock : UserControl
    {
        private const int HeaderHeight = 26;
        private Label _Header;
        private Panel _PropertiesArea;
        private int _ExpandedHeight;
        private bool _Expanded = true;
        private bool _Active;

        public PropertyBlock()
        {
            _PropertiesArea = new Panel();
            _PropertiesArea.Name = "PropertiesArea";
            _PropertiesArea.Dock = DockStyle.Fill;
            _Header = new Label();
            _Header.Dock = DockStyle.Top;
            _Header.Height = HeaderHeight;
            _Header.TextAlign = ContentAlignment.MiddleLeft;
            _Header.Font = new Font(Font, FontStyle.Bold);
            _Header.Cursor = Cursors.Hand;
            _Header.Click += delegate { Expanded = !Expanded; };
            // The fill panel is added before the header, so the header takes its top strip first
            // and the panel fills whatever is left.
            Controls.Add(_PropertiesArea);
            Controls.Add(_Header);
            // This applies the inactive header colours at start, which the field default alone
            // would leave unset.
            Active = false;
        }

        /// <summary>
        /// Content makes the designer save the controls placed inside PropertiesArea.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Panel PropertiesArea
        {
            get { return _PropertiesArea; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return _Header.Text; }
            set { _Header.Text = value; }
        }

        public bool Expanded
        {
            get { return _Expanded; }
            set
            {
                // Returning early when nothing changes keeps a repeated collapse from overwriting
                // the saved height with 26.
                if (_Expanded == value) return;
                _Expanded = value;
                // Example: a block 200 pixels tall collapses to 26 and later expands back to 200.
                if (!value) _ExpandedHeight = Height;
                _PropertiesArea.Visible = value;
                Height = value ? _ExpandedHeight : HeaderHeight;
            }
        }

        /// <summary>
        /// Активный блок выделен цветом заголовка
        /// </summary>
        public bool Active
        {
            get { return _Active; }
            set
            {
                _Active = value;
                _Header.BackColor = value ? SystemColors.ActiveCaption : SystemColors.ControlLight;
                _Header.ForeColor = value ? SystemColors.ActiveCaptionText : SystemColors.ControlText;
            }
        }
    }
}
