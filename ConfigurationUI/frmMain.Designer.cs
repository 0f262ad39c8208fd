namespace ConfigurationUI
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            tabs = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            lblHostname = new System.Windows.Forms.Label();
            lblCustomer = new System.Windows.Forms.Label();
            pBar = new System.Windows.Forms.ProgressBar();
            label13 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            btnVerify = new System.Windows.Forms.Button();
            btnQuickSetup = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            btnUpdate = new System.Windows.Forms.Button();
            label22 = new System.Windows.Forms.Label();
            txtPassword = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            txtUsername = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            txtBaseAddress = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            tabPage2 = new System.Windows.Forms.TabPage();
            lvCategories = new System.Windows.Forms.ListView();
            colCategory = new System.Windows.Forms.ColumnHeader();
            tabPage3 = new System.Windows.Forms.TabPage();
            lvLocations = new System.Windows.Forms.ListView();
            colLocation = new System.Windows.Forms.ColumnHeader();
            tabPage4 = new System.Windows.Forms.TabPage();
            groupBox4 = new System.Windows.Forms.GroupBox();
            btnDefault = new System.Windows.Forms.Button();
            label14 = new System.Windows.Forms.Label();
            txtStartupArguments = new System.Windows.Forms.TextBox();
            txtRetryIntervalInSeconds = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            txtWebsocketMaxRetries = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            groupBox3 = new System.Windows.Forms.GroupBox();
            txtMaxRetryAttempts = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            txtRetryDelayInMilliseconds = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            cboPublisher = new System.Windows.Forms.ComboBox();
            label23 = new System.Windows.Forms.Label();
            txtCacheTimeoutInMinutes = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            txtTimeoutInSeconds = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            txtCustomerQueryUrl = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            txtApiPrefix = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            tabPage5 = new System.Windows.Forms.TabPage();
            groupBox7 = new System.Windows.Forms.GroupBox();
            pnlNotifications = new System.Windows.Forms.Panel();
            groupBox6 = new System.Windows.Forms.GroupBox();
            txtDefaultReceiver = new System.Windows.Forms.TextBox();
            label15 = new System.Windows.Forms.Label();
            chkEnableCommunicationAPI = new System.Windows.Forms.CheckBox();
            tabPage6 = new System.Windows.Forms.TabPage();
            groupBox12 = new System.Windows.Forms.GroupBox();
            label21 = new System.Windows.Forms.Label();
            txtInternetCheck = new System.Windows.Forms.TextBox();
            chkEnableInternetCheck = new System.Windows.Forms.CheckBox();
            groupBox11 = new System.Windows.Forms.GroupBox();
            txtWAPPassword = new System.Windows.Forms.TextBox();
            label20 = new System.Windows.Forms.Label();
            txtSceneChangeDelay = new System.Windows.Forms.TextBox();
            label19 = new System.Windows.Forms.Label();
            chkEnableMicrophoneWAPController = new System.Windows.Forms.CheckBox();
            chkEnableAutomaticMicrophones = new System.Windows.Forms.CheckBox();
            chkEnableMotorizedCameras = new System.Windows.Forms.CheckBox();
            chkEnableAutomaticCameraProduction = new System.Windows.Forms.CheckBox();
            groupBox10 = new System.Windows.Forms.GroupBox();
            chkOverlay = new System.Windows.Forms.CheckBox();
            groupBox9 = new System.Windows.Forms.GroupBox();
            txtFileCleanerCrontab = new System.Windows.Forms.TextBox();
            label18 = new System.Windows.Forms.Label();
            chkFileCleaner = new System.Windows.Forms.CheckBox();
            groupBox8 = new System.Windows.Forms.GroupBox();
            txtNdiScanInterval = new System.Windows.Forms.TextBox();
            label17 = new System.Windows.Forms.Label();
            txtNdiScanDuration = new System.Windows.Forms.TextBox();
            label16 = new System.Windows.Forms.Label();
            chkNDIApi = new System.Windows.Forms.CheckBox();
            btnSave = new System.Windows.Forms.Button();
            btnExit = new System.Windows.Forms.Button();
            chkAutoStartWithWindows = new System.Windows.Forms.CheckBox();
            tmrChangeNotification = new System.Windows.Forms.Timer(components);
            btnStart = new System.Windows.Forms.Button();
            groupBox5 = new System.Windows.Forms.GroupBox();
            btnStopService = new System.Windows.Forms.Button();
            btnStartService = new System.Windows.Forms.Button();
            btnUninstallService = new System.Windows.Forms.Button();
            btnInstallService = new System.Windows.Forms.Button();
            tabPage7 = new System.Windows.Forms.TabPage();
            cameraAudioConfiguration1 = new ConfigurationUI.UserControls.CameraAudioConfiguration();
            tabs.SuspendLayout();
            tabPage1.SuspendLayout();
            groupBox1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            tabPage4.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            tabPage5.SuspendLayout();
            groupBox7.SuspendLayout();
            groupBox6.SuspendLayout();
            tabPage6.SuspendLayout();
            groupBox12.SuspendLayout();
            groupBox11.SuspendLayout();
            groupBox10.SuspendLayout();
            groupBox9.SuspendLayout();
            groupBox8.SuspendLayout();
            groupBox5.SuspendLayout();
            tabPage7.SuspendLayout();
            SuspendLayout();
            // 
            // tabs
            // 
            tabs.Controls.Add(tabPage1);
            tabs.Controls.Add(tabPage2);
            tabs.Controls.Add(tabPage3);
            tabs.Controls.Add(tabPage4);
            tabs.Controls.Add(tabPage7);
            tabs.Controls.Add(tabPage5);
            tabs.Controls.Add(tabPage6);
            tabs.Location = new System.Drawing.Point(12, 12);
            tabs.Name = "tabs";
            tabs.SelectedIndex = 0;
            tabs.Size = new System.Drawing.Size(463, 528);
            tabs.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(lblHostname);
            tabPage1.Controls.Add(lblCustomer);
            tabPage1.Controls.Add(pBar);
            tabPage1.Controls.Add(label13);
            tabPage1.Controls.Add(label12);
            tabPage1.Controls.Add(btnVerify);
            tabPage1.Controls.Add(btnQuickSetup);
            tabPage1.Controls.Add(groupBox1);
            tabPage1.ImageIndex = 3;
            tabPage1.Location = new System.Drawing.Point(4, 24);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(455, 363);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Connection";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // lblHostname
            // 
            lblHostname.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            lblHostname.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblHostname.Location = new System.Drawing.Point(12, 233);
            lblHostname.Name = "lblHostname";
            lblHostname.Size = new System.Drawing.Size(431, 16);
            lblHostname.TabIndex = 13;
            lblHostname.Text = "-";
            lblHostname.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCustomer
            // 
            lblCustomer.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            lblCustomer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblCustomer.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblCustomer.Location = new System.Drawing.Point(6, 188);
            lblCustomer.Name = "lblCustomer";
            lblCustomer.Size = new System.Drawing.Size(443, 66);
            lblCustomer.TabIndex = 12;
            lblCustomer.Text = "Click verify to adjust configuration";
            lblCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblCustomer.Click += lblCustomer_Click;
            // 
            // pBar
            // 
            pBar.Location = new System.Drawing.Point(6, 257);
            pBar.Name = "pBar";
            pBar.Size = new System.Drawing.Size(443, 8);
            pBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            pBar.TabIndex = 11;
            pBar.Visible = false;
            // 
            // label13
            // 
            label13.Location = new System.Drawing.Point(6, 289);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(443, 36);
            label13.TabIndex = 9;
            label13.Text = "After you have entered the details above, or you simply want to get the latest available data - hit the Verify button below.";
            // 
            // label12
            // 
            label12.Location = new System.Drawing.Point(6, 12);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(443, 50);
            label12.TabIndex = 8;
            label12.Text = resources.GetString("label12.Text");
            // 
            // btnVerify
            // 
            btnVerify.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            btnVerify.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnVerify.ImageIndex = 5;
            btnVerify.Location = new System.Drawing.Point(6, 328);
            btnVerify.Name = "btnVerify";
            btnVerify.Size = new System.Drawing.Size(443, 29);
            btnVerify.TabIndex = 7;
            btnVerify.Text = "Verify credentials and update information";
            btnVerify.UseVisualStyleBackColor = false;
            btnVerify.Click += btnVerify_Click;
            // 
            // btnQuickSetup
            // 
            btnQuickSetup.Location = new System.Drawing.Point(6, 363);
            btnQuickSetup.Name = "btnQuickSetup";
            btnQuickSetup.Size = new System.Drawing.Size(443, 29);
            btnQuickSetup.TabIndex = 8;
            btnQuickSetup.Text = "Quick Setup";
            btnQuickSetup.UseVisualStyleBackColor = true;
            btnQuickSetup.Click += btnQuickSetup_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(btnUpdate);
            groupBox1.Controls.Add(label22);
            groupBox1.Controls.Add(txtPassword);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(txtUsername);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(txtBaseAddress);
            groupBox1.Controls.Add(label1);
            groupBox1.Location = new System.Drawing.Point(6, 65);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(443, 121);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Connection details:";
            // 
            // btnUpdate
            // 
            btnUpdate.ForeColor = System.Drawing.Color.Red;
            btnUpdate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnUpdate.ImageIndex = 0;
            btnUpdate.Location = new System.Drawing.Point(360, 36);
            btnUpdate.Name = "btnUpdate";
            btnUpdate.Size = new System.Drawing.Size(77, 25);
            btnUpdate.TabIndex = 7;
            btnUpdate.Text = "Update";
            btnUpdate.UseVisualStyleBackColor = true;
            btnUpdate.Click += btnUpdate_Click;
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.ForeColor = System.Drawing.Color.Red;
            label22.Location = new System.Drawing.Point(231, 19);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(208, 15);
            label22.TabIndex = 6;
            label22.Text = "Changing base address require restart!";
            // 
            // txtPassword
            // 
            txtPassword.Location = new System.Drawing.Point(237, 86);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new System.Drawing.Size(200, 23);
            txtPassword.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(237, 68);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(60, 15);
            label3.TabIndex = 4;
            label3.Text = "Password:";
            // 
            // txtUsername
            // 
            txtUsername.Location = new System.Drawing.Point(6, 86);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new System.Drawing.Size(200, 23);
            txtUsername.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 68);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(63, 15);
            label2.TabIndex = 2;
            label2.Text = "Username:";
            // 
            // txtBaseAddress
            // 
            txtBaseAddress.Location = new System.Drawing.Point(6, 37);
            txtBaseAddress.Name = "txtBaseAddress";
            txtBaseAddress.Size = new System.Drawing.Size(348, 23);
            txtBaseAddress.TabIndex = 1;
            txtBaseAddress.Tag = "Example: https://test.example";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 19);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(77, 15);
            label1.TabIndex = 0;
            label1.Text = "Base address:";
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(lvCategories);
            tabPage2.ImageIndex = 2;
            tabPage2.Location = new System.Drawing.Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(455, 363);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Categories";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // lvCategories
            // 
            lvCategories.CheckBoxes = true;
            lvCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colCategory });
            lvCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            lvCategories.FullRowSelect = true;
            lvCategories.GridLines = true;
            lvCategories.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            lvCategories.Location = new System.Drawing.Point(3, 3);
            lvCategories.Name = "lvCategories";
            lvCategories.Size = new System.Drawing.Size(449, 357);
            lvCategories.TabIndex = 2;
            lvCategories.UseCompatibleStateImageBehavior = false;
            lvCategories.View = System.Windows.Forms.View.Details;
            // 
            // colCategory
            // 
            colCategory.Text = "Category (minimum 1 required)";
            colCategory.Width = 400;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(lvLocations);
            tabPage3.ImageIndex = 1;
            tabPage3.Location = new System.Drawing.Point(4, 24);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new System.Drawing.Size(455, 363);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Locations";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // lvLocations
            // 
            lvLocations.CheckBoxes = true;
            lvLocations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colLocation });
            lvLocations.Dock = System.Windows.Forms.DockStyle.Fill;
            lvLocations.FullRowSelect = true;
            lvLocations.GridLines = true;
            lvLocations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            lvLocations.Location = new System.Drawing.Point(0, 0);
            lvLocations.Name = "lvLocations";
            lvLocations.Size = new System.Drawing.Size(455, 363);
            lvLocations.TabIndex = 2;
            lvLocations.UseCompatibleStateImageBehavior = false;
            lvLocations.View = System.Windows.Forms.View.Details;
            // 
            // colLocation
            // 
            colLocation.Text = "Location";
            colLocation.Width = 400;
            // 
            // tabPage4
            // 
            tabPage4.Controls.Add(groupBox4);
            tabPage4.Controls.Add(groupBox3);
            tabPage4.Controls.Add(groupBox2);
            tabPage4.ImageIndex = 4;
            tabPage4.Location = new System.Drawing.Point(4, 24);
            tabPage4.Name = "tabPage4";
            tabPage4.Size = new System.Drawing.Size(455, 500);
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Advanced";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(btnDefault);
            groupBox4.Controls.Add(label14);
            groupBox4.Controls.Add(txtStartupArguments);
            groupBox4.Controls.Add(txtRetryIntervalInSeconds);
            groupBox4.Controls.Add(label10);
            groupBox4.Controls.Add(txtWebsocketMaxRetries);
            groupBox4.Controls.Add(label11);
            groupBox4.Location = new System.Drawing.Point(9, 204);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(443, 145);
            groupBox4.TabIndex = 4;
            groupBox4.TabStop = false;
            groupBox4.Text = "OBS configuration:";
            // 
            // btnDefault
            // 
            btnDefault.ImageIndex = 6;
            btnDefault.Location = new System.Drawing.Point(400, 87);
            btnDefault.Name = "btnDefault";
            btnDefault.Size = new System.Drawing.Size(37, 44);
            btnDefault.TabIndex = 6;
            btnDefault.UseVisualStyleBackColor = true;
            btnDefault.Click += btnDefault_Click;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(6, 70);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(132, 15);
            label14.TabIndex = 5;
            label14.Text = "OBS startup arguments:";
            // 
            // txtStartupArguments
            // 
            txtStartupArguments.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtStartupArguments.Location = new System.Drawing.Point(6, 88);
            txtStartupArguments.Multiline = true;
            txtStartupArguments.Name = "txtStartupArguments";
            txtStartupArguments.Size = new System.Drawing.Size(388, 42);
            txtStartupArguments.TabIndex = 4;
            txtStartupArguments.Tag = "Default values can be obtained by clicking the button to the right";
            // 
            // txtRetryIntervalInSeconds
            // 
            txtRetryIntervalInSeconds.Location = new System.Drawing.Point(235, 37);
            txtRetryIntervalInSeconds.Name = "txtRetryIntervalInSeconds";
            txtRetryIntervalInSeconds.Size = new System.Drawing.Size(202, 23);
            txtRetryIntervalInSeconds.TabIndex = 3;
            txtRetryIntervalInSeconds.Tag = "Default value is: 2";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(235, 19);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(138, 15);
            label10.TabIndex = 2;
            label10.Text = "Retry interval in seconds:";
            // 
            // txtWebsocketMaxRetries
            // 
            txtWebsocketMaxRetries.Location = new System.Drawing.Point(6, 37);
            txtWebsocketMaxRetries.Name = "txtWebsocketMaxRetries";
            txtWebsocketMaxRetries.Size = new System.Drawing.Size(202, 23);
            txtWebsocketMaxRetries.TabIndex = 1;
            txtWebsocketMaxRetries.Tag = "Default value is: 3";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(6, 19);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(131, 15);
            label11.TabIndex = 0;
            label11.Text = "Websocket Max Retries:";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(txtMaxRetryAttempts);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(txtRetryDelayInMilliseconds);
            groupBox3.Controls.Add(label7);
            groupBox3.Location = new System.Drawing.Point(9, 125);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(443, 73);
            groupBox3.TabIndex = 3;
            groupBox3.TabStop = false;
            groupBox3.Text = "SignalR configuration:";
            // 
            // txtMaxRetryAttempts
            // 
            txtMaxRetryAttempts.Location = new System.Drawing.Point(235, 37);
            txtMaxRetryAttempts.Name = "txtMaxRetryAttempts";
            txtMaxRetryAttempts.Size = new System.Drawing.Size(202, 23);
            txtMaxRetryAttempts.TabIndex = 3;
            txtMaxRetryAttempts.Tag = "Default value is: 0 - 0 is forever";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(235, 19);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(177, 15);
            label4.TabIndex = 2;
            label4.Text = "Max retry attempts (0 is forever):";
            // 
            // txtRetryDelayInMilliseconds
            // 
            txtRetryDelayInMilliseconds.Location = new System.Drawing.Point(6, 37);
            txtRetryDelayInMilliseconds.Name = "txtRetryDelayInMilliseconds";
            txtRetryDelayInMilliseconds.Size = new System.Drawing.Size(202, 23);
            txtRetryDelayInMilliseconds.TabIndex = 1;
            txtRetryDelayInMilliseconds.Tag = "Default value is: 5000";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(6, 19);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(150, 15);
            label7.TabIndex = 0;
            label7.Text = "Retry delay in milliseconds:";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(cboPublisher);
            groupBox2.Controls.Add(label23);
            groupBox2.Controls.Add(txtCacheTimeoutInMinutes);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(txtTimeoutInSeconds);
            groupBox2.Controls.Add(label8);
            groupBox2.Controls.Add(txtCustomerQueryUrl);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(txtApiPrefix);
            groupBox2.Controls.Add(label6);
            groupBox2.Location = new System.Drawing.Point(9, 3);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(443, 116);
            groupBox2.TabIndex = 2;
            groupBox2.TabStop = false;
            groupBox2.Text = "Advanced connection details:";
            // 
            // cboPublisher
            // 
            cboPublisher.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboPublisher.FormattingEnabled = true;
            cboPublisher.Items.AddRange(new object[] { "TaskWhenAll", "ForeachAwait" });
            cboPublisher.Location = new System.Drawing.Point(279, 81);
            cboPublisher.Name = "cboPublisher";
            cboPublisher.Size = new System.Drawing.Size(158, 23);
            cboPublisher.TabIndex = 9;
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new System.Drawing.Point(279, 63);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(106, 15);
            label23.TabIndex = 8;
            label23.Text = "MediatR Publisher:";
            // 
            // txtCacheTimeoutInMinutes
            // 
            txtCacheTimeoutInMinutes.Location = new System.Drawing.Point(126, 81);
            txtCacheTimeoutInMinutes.Name = "txtCacheTimeoutInMinutes";
            txtCacheTimeoutInMinutes.Size = new System.Drawing.Size(147, 23);
            txtCacheTimeoutInMinutes.TabIndex = 7;
            txtCacheTimeoutInMinutes.Tag = "Default value is: 5";
            txtCacheTimeoutInMinutes.TextChanged += txtCacheTimeoutInMinutes_TextChanged;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(126, 63);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(147, 15);
            label9.TabIndex = 6;
            label9.Text = "Cache timeout in minutes:";
            // 
            // txtTimeoutInSeconds
            // 
            txtTimeoutInSeconds.Location = new System.Drawing.Point(6, 81);
            txtTimeoutInSeconds.Name = "txtTimeoutInSeconds";
            txtTimeoutInSeconds.Size = new System.Drawing.Size(114, 23);
            txtTimeoutInSeconds.TabIndex = 5;
            txtTimeoutInSeconds.Tag = "Default value is: 5";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(6, 63);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(114, 15);
            label8.TabIndex = 4;
            label8.Text = "Timeout in seconds:";
            // 
            // txtCustomerQueryUrl
            // 
            txtCustomerQueryUrl.Location = new System.Drawing.Point(235, 37);
            txtCustomerQueryUrl.Name = "txtCustomerQueryUrl";
            txtCustomerQueryUrl.Size = new System.Drawing.Size(202, 23);
            txtCustomerQueryUrl.TabIndex = 3;
            txtCustomerQueryUrl.Tag = "Example: /api/abs/customer";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(235, 19);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(121, 15);
            label5.TabIndex = 2;
            label5.Text = "Customer Query URL:";
            // 
            // txtApiPrefix
            // 
            txtApiPrefix.Location = new System.Drawing.Point(6, 37);
            txtApiPrefix.Name = "txtApiPrefix";
            txtApiPrefix.Size = new System.Drawing.Size(202, 23);
            txtApiPrefix.TabIndex = 1;
            txtApiPrefix.Tag = "Example: /api/abs";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 19);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(60, 15);
            label6.TabIndex = 0;
            label6.Text = "API prefix:";
            // 
            // tabPage5
            // 
            tabPage5.Controls.Add(groupBox7);
            tabPage5.Controls.Add(groupBox6);
            tabPage5.Location = new System.Drawing.Point(4, 24);
            tabPage5.Name = "tabPage5";
            tabPage5.Padding = new System.Windows.Forms.Padding(3);
            tabPage5.Size = new System.Drawing.Size(455, 363);
            tabPage5.TabIndex = 4;
            tabPage5.Text = "Notifications";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(pnlNotifications);
            groupBox7.Location = new System.Drawing.Point(6, 114);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new System.Drawing.Size(440, 233);
            groupBox7.TabIndex = 1;
            groupBox7.TabStop = false;
            groupBox7.Text = "Notifications:";
            // 
            // pnlNotifications
            // 
            pnlNotifications.AutoScroll = true;
            pnlNotifications.Location = new System.Drawing.Point(9, 22);
            pnlNotifications.Name = "pnlNotifications";
            pnlNotifications.Size = new System.Drawing.Size(425, 205);
            pnlNotifications.TabIndex = 0;
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(txtDefaultReceiver);
            groupBox6.Controls.Add(label15);
            groupBox6.Controls.Add(chkEnableCommunicationAPI);
            groupBox6.Location = new System.Drawing.Point(6, 6);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(440, 102);
            groupBox6.TabIndex = 0;
            groupBox6.TabStop = false;
            groupBox6.Text = "Communcation API:";
            // 
            // txtDefaultReceiver
            // 
            txtDefaultReceiver.Location = new System.Drawing.Point(9, 66);
            txtDefaultReceiver.Name = "txtDefaultReceiver";
            txtDefaultReceiver.Size = new System.Drawing.Size(416, 23);
            txtDefaultReceiver.TabIndex = 3;
            txtDefaultReceiver.Tag = "Example: support@company.example";
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(9, 48);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(92, 15);
            label15.TabIndex = 2;
            label15.Text = "Default receiver:";
            // 
            // chkEnableCommunicationAPI
            // 
            chkEnableCommunicationAPI.AutoSize = true;
            chkEnableCommunicationAPI.Location = new System.Drawing.Point(9, 23);
            chkEnableCommunicationAPI.Name = "chkEnableCommunicationAPI";
            chkEnableCommunicationAPI.Size = new System.Drawing.Size(172, 19);
            chkEnableCommunicationAPI.TabIndex = 0;
            chkEnableCommunicationAPI.Text = "Enable Communication API";
            chkEnableCommunicationAPI.UseVisualStyleBackColor = true;
            chkEnableCommunicationAPI.CheckedChanged += chkEnableCommunicationAPI_CheckedChanged;
            // 
            // tabPage6
            // 
            tabPage6.Controls.Add(groupBox12);
            tabPage6.Controls.Add(groupBox11);
            tabPage6.Controls.Add(groupBox10);
            tabPage6.Controls.Add(groupBox9);
            tabPage6.Controls.Add(groupBox8);
            tabPage6.Location = new System.Drawing.Point(4, 24);
            tabPage6.Name = "tabPage6";
            tabPage6.Padding = new System.Windows.Forms.Padding(3);
            tabPage6.Size = new System.Drawing.Size(455, 363);
            tabPage6.TabIndex = 5;
            tabPage6.Text = "Modules";
            tabPage6.UseVisualStyleBackColor = true;
            // 
            // groupBox12
            // 
            groupBox12.Controls.Add(label21);
            groupBox12.Controls.Add(txtInternetCheck);
            groupBox12.Controls.Add(chkEnableInternetCheck);
            groupBox12.Location = new System.Drawing.Point(231, 169);
            groupBox12.Name = "groupBox12";
            groupBox12.Size = new System.Drawing.Size(215, 51);
            groupBox12.TabIndex = 4;
            groupBox12.TabStop = false;
            groupBox12.Text = "Check Internet Access:";
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point(178, 23);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(31, 15);
            label21.TabIndex = 6;
            label21.Text = "min.";
            // 
            // txtInternetCheck
            // 
            txtInternetCheck.Location = new System.Drawing.Point(143, 20);
            txtInternetCheck.Name = "txtInternetCheck";
            txtInternetCheck.Size = new System.Drawing.Size(29, 23);
            txtInternetCheck.TabIndex = 5;
            txtInternetCheck.Tag = "Example: 1";
            // 
            // chkEnableInternetCheck
            // 
            chkEnableInternetCheck.AutoSize = true;
            chkEnableInternetCheck.Location = new System.Drawing.Point(9, 22);
            chkEnableInternetCheck.Name = "chkEnableInternetCheck";
            chkEnableInternetCheck.Size = new System.Drawing.Size(131, 19);
            chkEnableInternetCheck.TabIndex = 1;
            chkEnableInternetCheck.Text = "Enable Check every:";
            chkEnableInternetCheck.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            groupBox11.Controls.Add(txtWAPPassword);
            groupBox11.Controls.Add(label20);
            groupBox11.Controls.Add(txtSceneChangeDelay);
            groupBox11.Controls.Add(label19);
            groupBox11.Controls.Add(chkEnableMicrophoneWAPController);
            groupBox11.Controls.Add(chkEnableAutomaticMicrophones);
            groupBox11.Controls.Add(chkEnableMotorizedCameras);
            groupBox11.Controls.Add(chkEnableAutomaticCameraProduction);
            groupBox11.Location = new System.Drawing.Point(6, 225);
            groupBox11.Name = "groupBox11";
            groupBox11.Size = new System.Drawing.Size(440, 129);
            groupBox11.TabIndex = 3;
            groupBox11.TabStop = false;
            groupBox11.Text = "Automatic Camera Production:";
            // 
            // txtWAPPassword
            // 
            txtWAPPassword.Location = new System.Drawing.Point(242, 92);
            txtWAPPassword.Name = "txtWAPPassword";
            txtWAPPassword.Size = new System.Drawing.Size(177, 23);
            txtWAPPassword.TabIndex = 8;
            txtWAPPassword.Tag = "Example: Password for WAP";
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Location = new System.Drawing.Point(240, 74);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(145, 15);
            label20.TabIndex = 7;
            label20.Text = "WAP Controller Password:";
            // 
            // txtSceneChangeDelay
            // 
            txtSceneChangeDelay.Location = new System.Drawing.Point(242, 42);
            txtSceneChangeDelay.Name = "txtSceneChangeDelay";
            txtSceneChangeDelay.Size = new System.Drawing.Size(177, 23);
            txtSceneChangeDelay.TabIndex = 6;
            txtSceneChangeDelay.Tag = "Example: 3000 (3 seconds)";
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new System.Drawing.Point(240, 24);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(117, 15);
            label19.TabIndex = 5;
            label19.Text = "Scene Change Delay:";
            // 
            // chkEnableMicrophoneWAPController
            // 
            chkEnableMicrophoneWAPController.AutoSize = true;
            chkEnableMicrophoneWAPController.Location = new System.Drawing.Point(29, 97);
            chkEnableMicrophoneWAPController.Name = "chkEnableMicrophoneWAPController";
            chkEnableMicrophoneWAPController.Size = new System.Drawing.Size(201, 19);
            chkEnableMicrophoneWAPController.TabIndex = 4;
            chkEnableMicrophoneWAPController.Text = "Enable Microphone WAP Control";
            chkEnableMicrophoneWAPController.UseVisualStyleBackColor = true;
            // 
            // chkEnableAutomaticMicrophones
            // 
            chkEnableAutomaticMicrophones.AutoSize = true;
            chkEnableAutomaticMicrophones.Location = new System.Drawing.Point(9, 72);
            chkEnableAutomaticMicrophones.Name = "chkEnableAutomaticMicrophones";
            chkEnableAutomaticMicrophones.Size = new System.Drawing.Size(193, 19);
            chkEnableAutomaticMicrophones.TabIndex = 3;
            chkEnableAutomaticMicrophones.Text = "Enable Automatic Microphones";
            chkEnableAutomaticMicrophones.UseVisualStyleBackColor = true;
            // 
            // chkEnableMotorizedCameras
            // 
            chkEnableMotorizedCameras.AutoSize = true;
            chkEnableMotorizedCameras.Location = new System.Drawing.Point(29, 47);
            chkEnableMotorizedCameras.Name = "chkEnableMotorizedCameras";
            chkEnableMotorizedCameras.Size = new System.Drawing.Size(167, 19);
            chkEnableMotorizedCameras.TabIndex = 2;
            chkEnableMotorizedCameras.Text = "Enable Motorized Cameras";
            chkEnableMotorizedCameras.UseVisualStyleBackColor = true;
            // 
            // chkEnableAutomaticCameraProduction
            // 
            chkEnableAutomaticCameraProduction.AutoSize = true;
            chkEnableAutomaticCameraProduction.Location = new System.Drawing.Point(9, 22);
            chkEnableAutomaticCameraProduction.Name = "chkEnableAutomaticCameraProduction";
            chkEnableAutomaticCameraProduction.Size = new System.Drawing.Size(226, 19);
            chkEnableAutomaticCameraProduction.TabIndex = 1;
            chkEnableAutomaticCameraProduction.Text = "Enable Automatic Camera Production";
            chkEnableAutomaticCameraProduction.UseVisualStyleBackColor = true;
            // 
            // groupBox10
            // 
            groupBox10.Controls.Add(chkOverlay);
            groupBox10.Location = new System.Drawing.Point(231, 112);
            groupBox10.Name = "groupBox10";
            groupBox10.Size = new System.Drawing.Size(215, 51);
            groupBox10.TabIndex = 2;
            groupBox10.TabStop = false;
            groupBox10.Text = "Overlay:";
            // 
            // chkOverlay
            // 
            chkOverlay.AutoSize = true;
            chkOverlay.Location = new System.Drawing.Point(9, 22);
            chkOverlay.Name = "chkOverlay";
            chkOverlay.Size = new System.Drawing.Size(104, 19);
            chkOverlay.TabIndex = 1;
            chkOverlay.Text = "Enable Overlay";
            chkOverlay.UseVisualStyleBackColor = true;
            // 
            // groupBox9
            // 
            groupBox9.Controls.Add(txtFileCleanerCrontab);
            groupBox9.Controls.Add(label18);
            groupBox9.Controls.Add(chkFileCleaner);
            groupBox9.Location = new System.Drawing.Point(6, 112);
            groupBox9.Name = "groupBox9";
            groupBox9.Size = new System.Drawing.Size(219, 108);
            groupBox9.TabIndex = 1;
            groupBox9.TabStop = false;
            groupBox9.Text = "File Cleaner:";
            // 
            // txtFileCleanerCrontab
            // 
            txtFileCleanerCrontab.Location = new System.Drawing.Point(9, 77);
            txtFileCleanerCrontab.Name = "txtFileCleanerCrontab";
            txtFileCleanerCrontab.Size = new System.Drawing.Size(202, 23);
            txtFileCleanerCrontab.TabIndex = 4;
            txtFileCleanerCrontab.Tag = "Example: 0 0 7/12 ? * * *";
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point(7, 59);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(53, 15);
            label18.TabIndex = 3;
            label18.Text = "Crontab:";
            // 
            // chkFileCleaner
            // 
            chkFileCleaner.AutoSize = true;
            chkFileCleaner.Location = new System.Drawing.Point(9, 22);
            chkFileCleaner.Name = "chkFileCleaner";
            chkFileCleaner.Size = new System.Drawing.Size(125, 19);
            chkFileCleaner.TabIndex = 1;
            chkFileCleaner.Text = "Enable File Cleaner";
            chkFileCleaner.UseVisualStyleBackColor = true;
            chkFileCleaner.CheckedChanged += chkFileCleaner_CheckedChanged;
            // 
            // groupBox8
            // 
            groupBox8.Controls.Add(txtNdiScanInterval);
            groupBox8.Controls.Add(label17);
            groupBox8.Controls.Add(txtNdiScanDuration);
            groupBox8.Controls.Add(label16);
            groupBox8.Controls.Add(chkNDIApi);
            groupBox8.Location = new System.Drawing.Point(6, 6);
            groupBox8.Name = "groupBox8";
            groupBox8.Size = new System.Drawing.Size(440, 100);
            groupBox8.TabIndex = 0;
            groupBox8.TabStop = false;
            groupBox8.Text = "NDI Api:";
            // 
            // txtNdiScanInterval
            // 
            txtNdiScanInterval.Location = new System.Drawing.Point(232, 65);
            txtNdiScanInterval.Name = "txtNdiScanInterval";
            txtNdiScanInterval.Size = new System.Drawing.Size(202, 23);
            txtNdiScanInterval.TabIndex = 4;
            txtNdiScanInterval.Tag = "Example: 60";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(230, 47);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(133, 15);
            label17.TabIndex = 3;
            label17.Text = "Scan interval in minutes";
            // 
            // txtNdiScanDuration
            // 
            txtNdiScanDuration.Location = new System.Drawing.Point(9, 65);
            txtNdiScanDuration.Name = "txtNdiScanDuration";
            txtNdiScanDuration.Size = new System.Drawing.Size(202, 23);
            txtNdiScanDuration.TabIndex = 2;
            txtNdiScanDuration.Tag = "Example: 5";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(7, 47);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(142, 15);
            label16.TabIndex = 1;
            label16.Text = "Scan duration in minutes:";
            // 
            // chkNDIApi
            // 
            chkNDIApi.AutoSize = true;
            chkNDIApi.Location = new System.Drawing.Point(9, 23);
            chkNDIApi.Name = "chkNDIApi";
            chkNDIApi.Size = new System.Drawing.Size(105, 19);
            chkNDIApi.TabIndex = 0;
            chkNDIApi.Text = "Enable NDI Api";
            chkNDIApi.UseVisualStyleBackColor = true;
            chkNDIApi.CheckedChanged += chkNDIApi_CheckedChanged;
            // 
            // btnSave
            // 
            btnSave.Enabled = false;
            btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSave.ImageIndex = 0;
            btnSave.Location = new System.Drawing.Point(247, 548);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(111, 29);
            btnSave.TabIndex = 1;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnExit
            // 
            btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnExit.ImageIndex = 3;
            btnExit.Location = new System.Drawing.Point(364, 548);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(111, 29);
            btnExit.TabIndex = 2;
            btnExit.Text = "Exit";
            btnExit.UseVisualStyleBackColor = true;
            btnExit.Click += btnExit_Click;
            // 
            // chkAutoStartWithWindows
            // 
            chkAutoStartWithWindows.AutoSize = true;
            chkAutoStartWithWindows.Location = new System.Drawing.Point(12, 554);
            chkAutoStartWithWindows.Name = "chkAutoStartWithWindows";
            chkAutoStartWithWindows.Size = new System.Drawing.Size(156, 19);
            chkAutoStartWithWindows.TabIndex = 3;
            chkAutoStartWithWindows.Tag = "This will take effect after restarting the ABS controller";
            chkAutoStartWithWindows.Text = "Auto start with Windows";
            chkAutoStartWithWindows.UseVisualStyleBackColor = true;
            chkAutoStartWithWindows.CheckedChanged += chkAutoStartWithWindows_CheckedChanged;
            // 
            // tmrChangeNotification
            // 
            tmrChangeNotification.Enabled = true;
            tmrChangeNotification.Interval = 500;
            tmrChangeNotification.Tick += tmrChangeNotification_Tick;
            // 
            // btnStart
            // 
            btnStart.ImageIndex = 7;
            btnStart.Location = new System.Drawing.Point(195, 548);
            btnStart.Name = "btnStart";
            btnStart.Size = new System.Drawing.Size(46, 29);
            btnStart.TabIndex = 4;
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(btnStopService);
            groupBox5.Controls.Add(btnStartService);
            groupBox5.Controls.Add(btnUninstallService);
            groupBox5.Controls.Add(btnInstallService);
            groupBox5.Location = new System.Drawing.Point(12, 665);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(463, 66);
            groupBox5.TabIndex = 5;
            groupBox5.TabStop = false;
            groupBox5.Text = "Windows Service:";
            groupBox5.Visible = false;
            // 
            // btnStopService
            // 
            btnStopService.Enabled = false;
            btnStopService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnStopService.ImageIndex = 3;
            btnStopService.Location = new System.Drawing.Point(344, 24);
            btnStopService.Name = "btnStopService";
            btnStopService.Size = new System.Drawing.Size(106, 29);
            btnStopService.TabIndex = 6;
            btnStopService.Text = "Stop Service";
            btnStopService.UseVisualStyleBackColor = true;
            btnStopService.Click += btnStopService_Click;
            // 
            // btnStartService
            // 
            btnStartService.Enabled = false;
            btnStartService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnStartService.ImageIndex = 3;
            btnStartService.Location = new System.Drawing.Point(233, 24);
            btnStartService.Name = "btnStartService";
            btnStartService.Size = new System.Drawing.Size(106, 29);
            btnStartService.TabIndex = 5;
            btnStartService.Text = "Start Service";
            btnStartService.UseVisualStyleBackColor = true;
            btnStartService.Click += btnStartService_Click;
            // 
            // btnUninstallService
            // 
            btnUninstallService.Enabled = false;
            btnUninstallService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnUninstallService.ImageIndex = 3;
            btnUninstallService.Location = new System.Drawing.Point(121, 24);
            btnUninstallService.Name = "btnUninstallService";
            btnUninstallService.Size = new System.Drawing.Size(106, 29);
            btnUninstallService.TabIndex = 4;
            btnUninstallService.Text = "Uninstall Service";
            btnUninstallService.UseVisualStyleBackColor = true;
            btnUninstallService.Click += btnUninstallService_Click;
            // 
            // btnInstallService
            // 
            btnInstallService.Enabled = false;
            btnInstallService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnInstallService.ImageIndex = 3;
            btnInstallService.Location = new System.Drawing.Point(9, 24);
            btnInstallService.Name = "btnInstallService";
            btnInstallService.Size = new System.Drawing.Size(106, 29);
            btnInstallService.TabIndex = 3;
            btnInstallService.Text = "Install Service";
            btnInstallService.UseVisualStyleBackColor = true;
            btnInstallService.Click += btnInstallService_Click;
            // 
            // tabPage7
            // 
            tabPage7.Controls.Add(cameraAudioConfiguration1);
            tabPage7.Location = new System.Drawing.Point(4, 24);
            tabPage7.Name = "tabPage7";
            tabPage7.Padding = new System.Windows.Forms.Padding(3);
            tabPage7.Size = new System.Drawing.Size(455, 500);
            tabPage7.TabIndex = 7;
            tabPage7.Text = "Audio";
            tabPage7.UseVisualStyleBackColor = true;
            // 
            // cameraAudioConfiguration1
            // 
            cameraAudioConfiguration1.Location = new System.Drawing.Point(6, 6);
            cameraAudioConfiguration1.Name = "cameraAudioConfiguration1";
            cameraAudioConfiguration1.Size = new System.Drawing.Size(440, 475);
            cameraAudioConfiguration1.TabIndex = 0;
            // 
            // frmMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(486, 589);
            Controls.Add(groupBox5);
            Controls.Add(btnStart);
            Controls.Add(chkAutoStartWithWindows);
            Controls.Add(btnExit);
            Controls.Add(btnSave);
            Controls.Add(tabs);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmMain";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "ABS Configuration Editor";
            Load += frmMain_Load;
            tabs.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage4.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            tabPage5.ResumeLayout(false);
            groupBox7.ResumeLayout(false);
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            tabPage6.ResumeLayout(false);
            groupBox12.ResumeLayout(false);
            groupBox12.PerformLayout();
            groupBox11.ResumeLayout(false);
            groupBox11.PerformLayout();
            groupBox10.ResumeLayout(false);
            groupBox10.PerformLayout();
            groupBox9.ResumeLayout(false);
            groupBox9.PerformLayout();
            groupBox8.ResumeLayout(false);
            groupBox8.PerformLayout();
            tabPage7.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBaseAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtMaxRetryAttempts;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtRetryDelayInMilliseconds;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtCustomerQueryUrl;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtApiPrefix;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtStartupArguments;
        private System.Windows.Forms.TextBox txtRetryIntervalInSeconds;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtWebsocketMaxRetries;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtCacheTimeoutInMinutes;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtTimeoutInSeconds;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox chkAutoStartWithWindows;
        private System.Windows.Forms.Button btnVerify;
        private System.Windows.Forms.Button btnQuickSetup;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Timer tmrChangeNotification;
        private System.Windows.Forms.ListView lvCategories;
        private System.Windows.Forms.ColumnHeader colCategory;
        private System.Windows.Forms.ListView lvLocations;
        private System.Windows.Forms.ColumnHeader colLocation;
        private System.Windows.Forms.ProgressBar pBar;
        private System.Windows.Forms.Label lblCustomer;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btnStopService;
        private System.Windows.Forms.Button btnStartService;
        private System.Windows.Forms.Button btnUninstallService;
        private System.Windows.Forms.Button btnInstallService;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Panel pnlNotifications;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox txtDefaultReceiver;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox chkEnableCommunicationAPI;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.TextBox txtNdiScanInterval;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtNdiScanDuration;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox chkNDIApi;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.TextBox txtFileCleanerCrontab;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox chkFileCleaner;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.TextBox txtSceneChangeDelay;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox chkOverlay;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.CheckBox chkEnableAutomaticCameraProduction;
        private System.Windows.Forms.CheckBox chkEnableMotorizedCameras;
        private System.Windows.Forms.CheckBox chkEnableAutomaticMicrophones;
        private System.Windows.Forms.CheckBox chkEnableMicrophoneWAPController;
        private System.Windows.Forms.TextBox txtWAPPassword;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtInternetCheck;
        private System.Windows.Forms.CheckBox chkEnableInternetCheck;
        private System.Windows.Forms.Label lblHostname;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox cboPublisher;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.TabPage tabPage7;
        private ConfigurationUI.UserControls.CameraAudioConfiguration cameraAudioConfiguration1;
    }
}
