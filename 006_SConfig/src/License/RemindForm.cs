/*
 * Shows a fixed-size dialog, centred on screen, with a centred message label and an OK button.
 * Callers set Message before showing it, and pressing OK or Enter closes a modal ShowDialog with
 * DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SConfig.License
{
    /// <summary>
    /// Напоминание о лицензии: сообщение и кнопка OK
    /// </summary>
    public class RemindForm : Form
    {
        private Label _Message = new Label();

        public RemindForm()
        {
            Button ok = new Button();
            ok.Text = "OK";
            // Setting DialogResult on the button is what closes the form when it is shown modally,
            // and AcceptButton below makes Enter do the same.
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(150, 70, 75, 23);
            _Message.SetBounds(12, 12, 350, 50);
            _Message.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_Message);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new Size(375, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "License";
        }

        public string Message
        {
            get { return _Message.Text; }
            set { _Message.Text = value; }
        }
    }
}
