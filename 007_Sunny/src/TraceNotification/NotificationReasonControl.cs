/*
 * Shows the delivery entries of a Notification as a checked list and writes the user's choices
 * back. Assigning Value loads each entry's delivery into the list with its checked state. Reading
 * Value rebuilds the notification's DeliveryTypeList from the list's current items and checks, so
 * Value must be assigned before it is read.
 */
namespace Sunny.TraceNotification
{
    using System;
    using System.Windows.Forms;

    public class NotificationReasonControl : UserControl
    {
        // Fields
        private CheckedListBox checkedListBoxDelivery;
        private Notification _Notification;
        private System.ComponentModel.IContainer components = null;

        // Methods
        public NotificationReasonControl()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.checkedListBoxDelivery = new CheckedListBox();
            base.SuspendLayout();
            this.checkedListBoxDelivery.BorderStyle = BorderStyle.None;
            this.checkedListBoxDelivery.CheckOnClick = true;
            this.checkedListBoxDelivery.Dock = DockStyle.Fill;
            this.checkedListBoxDelivery.FormattingEnabled = true;
            this.checkedListBoxDelivery.IntegralHeight = false;
            this.checkedListBoxDelivery.Location = new System.Drawing.Point(0, 0);
            this.checkedListBoxDelivery.Name = "checkedListBoxDelivery";
            this.checkedListBoxDelivery.Size = new System.Drawing.Size(0x9e, 0x63);
            this.checkedListBoxDelivery.Sorted = true;
            this.checkedListBoxDelivery.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.checkedListBoxDelivery);
            base.Name = "NotificationReasonControl";
            base.Size = new System.Drawing.Size(0x9e, 0x63);
            base.Load += new EventHandler(NotificationReasonControl_Load);
            base.ResumeLayout(false);
        }

        // Properties
        public Notification Value
        {
            get {
                // The delivery list is cleared and refilled from the box. Each item must be a
                // NotificationMessage for the cast to succeed.
                _Notification.DeliveryTypeList.Clear();
                foreach (object item in checkedListBoxDelivery.Items)
                    _Notification.DeliveryTypeList.Add(new CheckedDelivery((NotificationMessage)item, checkedListBoxDelivery.CheckedItems.Contains(item)));
                return _Notification;
            }
            set {
                _Notification = value;
                // The items are appended to whatever the box already holds, each checked or
                // unchecked as stored in its entry.
                foreach (CheckedDelivery checkedDelivery in _Notification.DeliveryTypeList)
                    checkedListBoxDelivery.Items.Add(checkedDelivery.Delivery, checkedDelivery.Checked);
            }
        }

        private void NotificationReasonControl_Load(object sender, EventArgs e)
        {
        }

        private void checkBoxTrayNotification_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkBoxEmail_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkBoxMessageBox_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
