/*
 * Edits one CommunicationApiNotification: SetNotification loads it into the checkbox and text box,
 * GetNotification builds a new one from their current values, and user edits raise
 * NotificationChanged once SetNotification has attached the handlers.
 */
using Application.Common.Models;
namespace Application.Configuration.UserControls
{
    public partial class CommunicationNotification : UserControl
    {
        public event EventHandler? NotificationChanged;

        private void OnNotificationChanged()
        {
            NotificationChanged?.Invoke(this, EventArgs.Empty);
        }
        public CommunicationNotification()
        {
            InitializeComponent();
        }

        private void CommunicationNotification_Load(object sender, EventArgs e)
        {
        }

        public void SetNotification(CommunicationApiNotification notification)
        {
            chkEnabled.Checked = notification.Enabled;
            chkEnabled.Text = notification.Name;
            // Attached after the value is set, so loading raises no event; each further call adds
            // another handler, so later edits then raise the event more than once.
            chkEnabled.CheckedChanged += (s, e) => OnNotificationChanged();
            txtReceiver.Text = notification.Receiver;
            txtReceiver.TextChanged += (s, e) => OnNotificationChanged();
        }

        public CommunicationApiNotification GetNotification()
        {
            // Name is read back from the checkbox caption that SetNotification wrote.
            return new CommunicationApiNotification
            {
                Name = chkEnabled.Text,
                Enabled = chkEnabled.Checked,
                Receiver = txtReceiver.Text
            };
        }
    }
}
