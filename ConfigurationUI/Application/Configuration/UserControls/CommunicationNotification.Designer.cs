namespace Application.Configuration.UserControls
{
    partial class CommunicationNotification
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            chkEnabled = new CheckBox();
            txtReceiver = new TextBox();
            label1 = new Label();
            SuspendLayout();
            // 
            // chkEnabled
            // 
            chkEnabled.AutoSize = true;
            chkEnabled.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            chkEnabled.Location = new Point(5, 5);
            chkEnabled.Name = "chkEnabled";
            chkEnabled.Size = new Size(140, 19);
            chkEnabled.TabIndex = 0;
            chkEnabled.Text = "NOTIFICATION_TYPE";
            chkEnabled.UseVisualStyleBackColor = true;
            // 
            // txtReceiver
            // 
            txtReceiver.Location = new Point(24, 42);
            txtReceiver.Name = "txtReceiver";
            txtReceiver.Size = new Size(366, 23);
            txtReceiver.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(23, 24);
            label1.Name = "label1";
            label1.Size = new Size(188, 15);
            label1.TabIndex = 2;
            label1.Text = "Use different receiver than default:";
            // 
            // CommunicationNotification
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(txtReceiver);
            Controls.Add(chkEnabled);
            Name = "CommunicationNotification";
            Size = new Size(403, 71);
            Load += CommunicationNotification_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private CheckBox chkEnabled;
        private TextBox txtReceiver;
        private Label label1;
    }
}
