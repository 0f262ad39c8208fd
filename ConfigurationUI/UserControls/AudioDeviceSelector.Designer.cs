namespace ConfigurationUI.UserControls;

partial class AudioDeviceSelector
{
    private System.ComponentModel.IContainer? components = null;

    private Label lblAudioDevice;
    private ComboBox cboAudioDevice;
    private Button btnRefresh;
    private Label lblStatus;
    private CheckBox chkEnableAutoFix;
    private TextBox txtFallbackDevice;
    private Label lblFallbackDevice;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        lblAudioDevice = new Label();
        cboAudioDevice = new ComboBox();
        btnRefresh = new Button();
        lblStatus = new Label();
        chkEnableAutoFix = new CheckBox();
        txtFallbackDevice = new TextBox();
        lblFallbackDevice = new Label();
        SuspendLayout();
        // 
        // lblAudioDevice
        // 
        lblAudioDevice.AutoSize = true;
        lblAudioDevice.Location = new Point(3, 6);
        lblAudioDevice.Name = "lblAudioDevice";
        lblAudioDevice.Size = new Size(137, 15);
        lblAudioDevice.TabIndex = 0;
        lblAudioDevice.Text = "Preferred Audio Device:";
        // 
        // cboAudioDevice
        // 
        cboAudioDevice.DropDownStyle = ComboBoxStyle.DropDownList;
        cboAudioDevice.FormattingEnabled = true;
        cboAudioDevice.Location = new Point(3, 24);
        cboAudioDevice.Name = "cboAudioDevice";
        cboAudioDevice.Size = new Size(320, 23);
        cboAudioDevice.TabIndex = 1;
        cboAudioDevice.SelectedIndexChanged += cboAudioDevice_SelectedIndexChanged;
        // 
        // btnRefresh
        // 
        btnRefresh.Location = new Point(329, 24);
        btnRefresh.Name = "btnRefresh";
        btnRefresh.Size = new Size(75, 23);
        btnRefresh.TabIndex = 2;
        btnRefresh.Text = "Refresh";
        btnRefresh.UseVisualStyleBackColor = true;
        btnRefresh.Click += btnRefresh_Click;
        // 
        // lblStatus
        // 
        lblStatus.AutoSize = true;
        lblStatus.Location = new Point(3, 50);
        lblStatus.Name = "lblStatus";
        lblStatus.Size = new Size(42, 15);
        lblStatus.TabIndex = 3;
        lblStatus.Text = "Status:";
        // 
        // chkEnableAutoFix
        // 
        chkEnableAutoFix.AutoSize = true;
        chkEnableAutoFix.Checked = true;
        chkEnableAutoFix.CheckState = CheckState.Checked;
        chkEnableAutoFix.Location = new Point(3, 68);
        chkEnableAutoFix.Name = "chkEnableAutoFix";
        chkEnableAutoFix.Size = new Size(335, 19);
        chkEnableAutoFix.TabIndex = 4;
        chkEnableAutoFix.Text = "Automatically fix device ID if it changes (Windows updates)";
        chkEnableAutoFix.UseVisualStyleBackColor = true;
        // 
        // txtFallbackDevice
        // 
        txtFallbackDevice.Location = new Point(3, 108);
        txtFallbackDevice.Name = "txtFallbackDevice";
        txtFallbackDevice.PlaceholderText = "Optional: Enter fallback device name";
        txtFallbackDevice.Size = new Size(320, 23);
        txtFallbackDevice.TabIndex = 5;
        // 
        // lblFallbackDevice
        // 
        lblFallbackDevice.AutoSize = true;
        lblFallbackDevice.Location = new Point(3, 90);
        lblFallbackDevice.Name = "lblFallbackDevice";
        lblFallbackDevice.Size = new Size(228, 15);
        lblFallbackDevice.TabIndex = 6;
        lblFallbackDevice.Text = "Fallback Device (if preferred not available):";
        // 
        // AudioDeviceSelector
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(lblFallbackDevice);
        Controls.Add(txtFallbackDevice);
        Controls.Add(chkEnableAutoFix);
        Controls.Add(lblStatus);
        Controls.Add(btnRefresh);
        Controls.Add(cboAudioDevice);
        Controls.Add(lblAudioDevice);
        Name = "AudioDeviceSelector";
        Size = new Size(410, 140);
        ResumeLayout(false);
        PerformLayout();
    }
}
