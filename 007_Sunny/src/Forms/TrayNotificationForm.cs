/*
 * Shows a topmost notification window in the bottom-right corner of the primary screen that fades
 * in, stays a few seconds and fades out. Show sets the text and starts one timer whose Tick
 * handler, Animate, moves a state field through Showing, Viewing and Hiding, changing the interval
 * at each step. A mouse-up on the message cuts this short, and a user close only hides the form,
 * so one instance can be shown again and again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.Forms
{
    internal class TrayNotificationForm : Form
    {
        /// <summary>
        /// The back colour is forwarded to the message box, which fills the client area, so the
        /// box's colour is the one seen.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return MessageArea.BackColor;
            }
            set
            {
                MessageArea.BackColor = value;
            }
        }
        private enum NotificationState
        {
            Showing,
            Viewing,
            Hiding,
            Hide,
        }
        /// <summary>
        /// One timer drives every phase; Animate stops it before changing Interval and restarts it
        /// after.
        /// </summary>
        System.Windows.Forms.Timer _ShowTimer;
        private System.Windows.Forms.RichTextBox MessageArea;
        private System.Windows.Forms.Label labelHidden;
        private NotificationState _State = NotificationState.Hide;
        private System.ComponentModel.IContainer components = null;
        public TrayNotificationForm()
        {
            InitializeComponent();
            Opacity = 0;
            MessageArea.ReadOnly = true;
            MessageArea.BackColor = System.Drawing.Color.White;
            // The container is created after InitializeComponent and owns the timer, so Dispose
            // releases the timer too.
            components = new System.ComponentModel.Container();
            _ShowTimer = new System.Windows.Forms.Timer(components);
            _ShowTimer.Tick += new System.EventHandler(Animate);
            this.Visible = false;
        }

        private void NotificationForm_Shown(object sender, EventArgs e)
        {

        }

        public void Show(string pMessage, string pTitle)
        {
            this.Text = pTitle;
            if (pMessage == null)
                pMessage = "";
            // A literal backslash followed by n becomes a real line break.
            MessageArea.Text = pMessage.Replace("\\n",Environment.NewLine);
            // Opacity is reset so a repeated call fades in from transparent even if the last cycle
            // was cut short.
            Opacity = 0;
            _ShowTimer.Interval = 100;
            _State = NotificationState.Showing;
            _ShowTimer.Start();
            base.Show();
        }
        private void Animate(object sender, EventArgs e)
        {
            switch (_State)
            {
                case NotificationState.Showing:
                    // Each 100 ms tick adds 0.15, so full opacity comes after about seven ticks,
                    // and then a 3000 ms pause begins.
                    if (Opacity < 1)
                    {
                        Opacity += 0.15;
                    }
                    else
                    {
                        _ShowTimer.Stop();
                        _State = NotificationState.Viewing;
                        _ShowTimer.Interval = 3000;
                        _ShowTimer.Start();
                    }
                    break;
                // Viewing lasts a single 3000 ms tick, then the fade-out runs at 70 ms per step.
                case NotificationState.Viewing:
                    _ShowTimer.Stop();
                    _State = NotificationState.Hiding;
                    _ShowTimer.Interval = 70;
                    _ShowTimer.Start();
                    break;
                case NotificationState.Hiding :
                    // About ten steps of 0.1 reach zero opacity; the timer then stops and the
                    // window stays shown but transparent.
                    if (Opacity > 0)
                    {
                        Opacity -= 0.1;
                    }
                    else
                    {
                        _ShowTimer.Stop();
                        _State = NotificationState.Hide;
                    }
                    break;
            }
        }

        private void MessageArea_TextChanged(object sender, EventArgs e)
        {

        }

        private void MessageArea_Enter(object sender, EventArgs e)
        {
            // Focus moves to the zero-size label, so the read-only box never keeps it.
            labelHidden.Focus();
        }

        private void NotificationForm_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void MessageArea_MouseUp(object sender, MouseEventArgs e)
        {
            // A right click dismisses at once; any other button stops the timer at full opacity,
            // so the message stays until closed or shown again.
            if (e.Button == MouseButtons.Right)
            {
                this.Hide();
                _State = NotificationState.Hide;
            }
            else
            {
                _ShowTimer.Stop();
                _State = NotificationState.Viewing;
                Opacity = 1;
            }
        }

        private void TrayNotificationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user only hides the form, so the same instance can be shown again;
            // application exit and Windows shutdown close it.
            if (e.CloseReason != CloseReason.UserClosing) return;
            e.Cancel = true;
            this.Hide();
        }

        private void TrayNotificationForm_Layout(object sender, LayoutEventArgs e)
        {
            // The working area leaves out the taskbar; this runs on every layout pass.
            int l_x = Screen.PrimaryScreen.WorkingArea.Right;
            int l_y = Screen.PrimaryScreen.WorkingArea.Bottom;

            this.Left = l_x - this.Width;
            this.Top = l_y - this.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MessageArea = new System.Windows.Forms.RichTextBox();
            this.labelHidden = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // MessageArea
            // 
            this.MessageArea.BackColor = System.Drawing.SystemColors.Info;
            this.MessageArea.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.MessageArea.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.MessageArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MessageArea.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.MessageArea.Location = new System.Drawing.Point(0, 0);
            this.MessageArea.Margin = new System.Windows.Forms.Padding(8);
            this.MessageArea.Name = "MessageArea";
            this.MessageArea.Size = new System.Drawing.Size(323, 50);
            this.MessageArea.TabIndex = 0;
            this.MessageArea.Text = "grtytre";
            this.MessageArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MessageArea_MouseUp);
            this.MessageArea.Enter += new System.EventHandler(this.MessageArea_Enter);
            this.MessageArea.TextChanged += new System.EventHandler(this.MessageArea_TextChanged);
            // 
            // labelHidden
            // 
            this.labelHidden.AutoSize = true;
            this.labelHidden.Location = new System.Drawing.Point(-3, 98);
            this.labelHidden.Name = "labelHidden";
            this.labelHidden.Size = new System.Drawing.Size(0, 13);
            this.labelHidden.TabIndex = 1;
            // 
            // TrayNotificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 50);
            this.Controls.Add(this.labelHidden);
            this.Controls.Add(this.MessageArea);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TrayNotificationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "NotificationForm";
            this.TopMost = true;
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.NotificationForm_MouseClick);
            this.Shown += new System.EventHandler(this.NotificationForm_Shown);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.TrayNotificationForm_Layout);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrayNotificationForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
