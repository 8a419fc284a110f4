/*
 * Builds a wizard from tab pages linked as a chain. WizardForm hosts a WizardControl, whose header
 * shows the current page's title and description and whose bottom row holds Back, Next, Finish and
 * Cancel. Page switches end in ShowPage, which refreshes the header and enables the buttons from
 * the page's Prev, Next and IsFinal fields. Next records the page it left as the target's Prev, so
 * Back retraces the path the user actually took.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI.Wizard
{
    /// <summary>
    /// Форма мастера: создает wizardControl, наследник добавляет в него страницы
    /// </summary>
    public class WizardForm : Form
    {
        /// <summary>
        /// This field is protected so that derived forms can add their pages through it.
        /// </summary>
        protected WizardControl wizardControl;

        public WizardForm()
        {
            wizardControl = new WizardControl();
            wizardControl.Name = "wizardControl";
            wizardControl.Dock = DockStyle.Fill;
            Controls.Add(wizardControl);
        }
    }

    /// <summary>
    /// Страница мастера: заголовок, описание, следующая и предыдущая страницы
    /// </summary>
    public class WizardPage : TabPage
    {
        public string Title;
        public string Description;
        public bool IsFinal;
        public WizardPage Next;
        public WizardPage Prev;
    }

    /// <summary>
    /// Мастер: страницы (WizardPages), заголовок и описание текущей, кнопки Назад, Далее, Готово, Отмена.
    /// Далее идет по page.Next и запоминает Prev; Готово на последней странице (IsFinal)
    /// вызывает BeforeFinish, закрывает форму и вызывает Finish
    /// </summary>
    public class WizardControl : UserControl
    {
        public event EventHandler BeforeFinish;
        public event EventHandler Finish;

        private TabControl _WizardPages = new TabControl();
        private Label _Title = new Label(), _Description = new Label();
        private Button _Back = new Button(), _Next = new Button(), _Finish = new Button(), _Cancel = new Button();

        public WizardControl()
        {
            Panel header = new Panel(), buttons = new Panel();
            header.Dock = DockStyle.Top;
            header.Height = 48;
            header.BackColor = SystemColors.Window;
            _Title.Font = new Font(Font, FontStyle.Bold);
            _Title.SetBounds(8, 4, 480, 16);
            _Description.SetBounds(16, 21, 470, 26);
            header.Controls.Add(_Title);
            header.Controls.Add(_Description);
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            Button[] all = { _Back, _Next, _Finish, _Cancel };
            string[] names = { "Back", "Next", "Finish", "Cancel" };
            for (int i = 0; i < all.Length; i++)
            {
                all[i].Name = "button" + names[i];
                all[i].Text = names[i];
                // Buttons sit 80 pixels apart starting at x 170: Back at 170, Next at 250, Finish
                // at 330 and Cancel at 410.
                all[i].SetBounds(170 + i * 80, 8, 75, 23);
                buttons.Controls.Add(all[i]);
            }
            _Back.Click += delegate { Go(SelectedTab.Prev); };
            _Next.Click += delegate
            {
                WizardPage current = SelectedTab;
                // Setting Prev here lets a page that can be reached from several places return to
                // the one the user came from.
                current.Next.Prev = current;
                Go(current.Next);
            };
            _Finish.Click += delegate
            {
                // BeforeFinish runs while the form is still open, and Finish runs only after the
                // form has been closed. Cancel closes the form without raising either event.
                if (BeforeFinish != null) BeforeFinish(this, EventArgs.Empty);
                FindForm().Close();
                if (Finish != null) Finish(this, EventArgs.Empty);
            };
            _Cancel.Click += delegate { FindForm().Close(); };
            _WizardPages.Dock = DockStyle.Fill;
            // Tab changes made by any other means also refresh the header and buttons.
            _WizardPages.SelectedIndexChanged += delegate { ShowPage(); };
            // The fill tab control is added first, so the header and button panels dock at the
            // edges and the tab control takes the rest.
            Controls.Add(_WizardPages);
            Controls.Add(header);
            Controls.Add(buttons);
        }

        public TabControl WizardPages
        {
            get { return _WizardPages; }
        }

        public WizardPage SelectedTab
        {
            get { return _WizardPages.SelectedTab as WizardPage; }
            // Assigning goes through Go, so a null page is ignored and focus moves into the new
            // page.
            set { Go(value); }
        }

        private void Go(WizardPage pPage)
        {
            if (pPage == null) return;
            _WizardPages.SelectedTab = pPage;
            // ShowPage is called directly so the header is refreshed even when the selection does
            // not change and no index event fires.
            ShowPage();
            // фокус внутри страницы вызывает ее событие Enter
            pPage.SelectNextControl(pPage, true, true, true, true);
        }

        private void ShowPage()
        {
            WizardPage page = SelectedTab;
            if (page == null) return;
            _Title.Text = page.Title;
            _Description.Text = page.Description;
            _Back.Enabled = page.Prev != null;
            // A final page never enables Next, even if its Next field is set, and Finish is
            // enabled only on a final page.
            _Next.Enabled = page.Next != null && !page.IsFinal;
            _Finish.Enabled = page.IsFinal;
        }
    }
}
