using System;
using System.Windows.Forms;
using Sunny.Forms;
using System.Drawing;

namespace Sunny.TraceNotification
{
    /// <summary>
    /// Реализация сообщения доступного пользователю
    /// </summary>
    public class UserNotification : SingletonBase<UserNotification>
    {
        private TrayNotification _TrayNotification = new TrayNotification();
        private RichTextBox _Control;
        /// <summary>
        /// Элемент для вывода сообщений
        /// </summary>
        public RichTextBox Control
        {
            get { return _Control; }
            set { _Control = value; }
        }

        /// <summary>
        /// Разрешить диалоговые сообщения
        /// </summary>
        public bool AllowMessageBox = true;

        /// <summary>
        /// Показать сообщение
        /// </summary>
        /// <param name="pMessage"></param>
        public void Show(NotificationMessage pMessage)
        {
            if (pMessage == null)
                return;
            // Every level takes the same path: tray text with an empty title.
            if (pMessage is NMTray)
            {
                switch (pMessage.Level)
                {
                    case TraceMessageLevel.Error:
                    case TraceMessageLevel.Info:
                    default:
                        ShowTrayNotification(pMessage.Text, "", MessageBoxIcon.None);
                        break;
                }
            }
            // Messages of other types, and NMLogBox messages while no Control is set, are dropped
            // without notice.
            if (pMessage is NMLogBox)
            {
                if (_Control != null)
                    ShowRichTextBox(pMessage.Text, pMessage.Level);
            }
        }
        /// <summary>
        /// Показать диалог
        /// </summary>
        /// <param name="pMessage">текст сообщения</param>
        /// <param name="pTitle"></param>
        /// <param name="pIcon"></param>
        private void ShowMessageBox(string pMessage, string pTitle, MessageBoxIcon pIcon)
        {
            MessageBox.Show(pMessage, pTitle, MessageBoxButtons.OK, pIcon);
        }
        /// <summary>
        /// Показать уведомление в трее
        /// </summary>
        /// <param name="pMessage">текст сообещния</param>
        /// <param name="pTitle"></param>
        /// <param name="pIcon"></param>
        private void ShowTrayNotification(string pMessage, string pTitle, MessageBoxIcon pIcon)
        {
            _TrayNotification.Show(pMessage, pTitle);
        }
        /// <summary>
        /// Показать уведомление в связанном rich-text-box
        /// </summary>
        /// <param name="pMessage">текст сообщения</param>
        /// <param name="pLevel"></param>
        private void ShowRichTextBox(string pMessage, TraceMessageLevel pLevel)
        {
            // From another thread the append is posted with BeginInvoke and the caller does not
            // wait. The control's handle must already exist.
            if (_Control.InvokeRequired)
                _Control.BeginInvoke(new MethodInvoker(delegate() { RichTextBoxAppender(pMessage, pLevel); }));
            else RichTextBoxAppender(pMessage, pLevel);
        }
        /// <summary>
        /// Добавить текст в контрол
        /// </summary>
        /// <param name="pString">текст сообщени</param>
        /// <param name="pLevel">уровень сообщения</param>
        public void RichTextBoxAppender(string pString, TraceMessageLevel pLevel)
        {
            // Must run on the control's UI thread; ShowRichTextBox ensures this, but direct
            // callers must do so themselves.
            if (pString == null)
                return;
            // Moving the caret to the end with an empty selection makes the colour apply only to
            // the appended text.
            _Control.Select(_Control.Text.Length, 0);
            switch (pLevel)
            {
                case TraceMessageLevel.Error:
                    _Control.SelectionColor = Color.Red;
                    break;
                case TraceMessageLevel.Info:
                    _Control.SelectionColor = Color.Blue;
                    break;
                case TraceMessageLevel.Trace:
                // Trace and any unlisted level are shown in black.
                default:
                    _Control.SelectionColor = Color.Black;
                    break;
            }
            // Replaces the two characters backslash and n, not a real newline, e.g. the text a\nb
            // becomes "a b".
            pString = pString.Replace("\\n", " ");
            // Each line is the current date and time in the general format of the current culture,
            // three spaces, the message, and a line break.
            _Control.SelectedText += String.Format("{0:G}   {1}\n", DateTime.Now, pString);
            // Keeps the newest line visible.
            _Control.ScrollToCaret();
        }
    }
}
