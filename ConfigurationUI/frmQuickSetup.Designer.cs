namespace ConfigurationUI
{
    partial class frmQuickSetup
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQuickSetup));
            lblStepTitle = new Label();
            pnlStep1 = new Panel();
            groupBox1 = new GroupBox();
            rbTemplateCustom = new RadioButton();
            rbTemplateMunicipal = new RadioButton();
            rbTemplateChurch = new RadioButton();
            rbTemplateBasic = new RadioButton();
            label1 = new Label();
            pnlStep2 = new Panel();
            pbarConnection = new ProgressBar();
            lblConnectionStatus = new Label();
            btnVerifyConnection = new Button();
            txtPassword = new TextBox();
            label5 = new Label();
            txtUsername = new TextBox();
            label4 = new Label();
            txtBaseAddress = new TextBox();
            label3 = new Label();
            label2 = new Label();
            pnlStep3 = new Panel();
            splitContainer1 = new SplitContainer();
            groupBox2 = new GroupBox();
            btnDeselectAllCategories = new Button();
            btnSelectAllCategories = new Button();
            lvCategories = new ListView();
            colCategory = new ColumnHeader();
            groupBox3 = new GroupBox();
            btnDeselectAllLocations = new Button();
            btnSelectAllLocations = new Button();
            lvLocations = new ListView();
            colLocation = new ColumnHeader();
            label6 = new Label();
            pnlStep4 = new Panel();
            txtReview = new TextBox();
            label7 = new Label();
            btnNext = new Button();
            btnBack = new Button();
            btnCancel = new Button();
            pnlStep1.SuspendLayout();
            groupBox1.SuspendLayout();
            pnlStep2.SuspendLayout();
            pnlStep3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            pnlStep4.SuspendLayout();
            SuspendLayout();
            // 
            // lblStepTitle
            // 
            lblStepTitle.BackColor = Color.FromArgb(0, 120, 215);
            lblStepTitle.Dock = DockStyle.Top;
            lblStepTitle.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblStepTitle.ForeColor = Color.White;
            lblStepTitle.Location = new Point(0, 0);
            lblStepTitle.Name = "lblStepTitle";
            lblStepTitle.Padding = new Padding(10);
            lblStepTitle.Size = new Size(700, 55);
            lblStepTitle.TabIndex = 0;
            lblStepTitle.Text = "Step 1 of 4: Choose Installation Type";
            lblStepTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlStep1
            // 
            pnlStep1.Controls.Add(groupBox1);
            pnlStep1.Controls.Add(label1);
            pnlStep1.Location = new Point(12, 68);
            pnlStep1.Name = "pnlStep1";
            pnlStep1.Size = new Size(676, 380);
            pnlStep1.TabIndex = 1;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(rbTemplateCustom);
            groupBox1.Controls.Add(rbTemplateMunicipal);
            groupBox1.Controls.Add(rbTemplateChurch);
            groupBox1.Controls.Add(rbTemplateBasic);
            groupBox1.Location = new Point(15, 75);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(645, 290);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Select Installation Type:";
            // 
            // rbTemplateCustom
            // 
            rbTemplateCustom.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rbTemplateCustom.Location = new Point(20, 215);
            rbTemplateCustom.Name = "rbTemplateCustom";
            rbTemplateCustom.Size = new Size(600, 60);
            rbTemplateCustom.TabIndex = 3;
            rbTemplateCustom.TabStop = true;
            rbTemplateCustom.Text = "Custom Configuration\r\nManually configure all settings for specific needs.";
            rbTemplateCustom.UseVisualStyleBackColor = true;
            rbTemplateCustom.CheckedChanged += rbTemplate_CheckedChanged;
            // 
            // rbTemplateMunicipal
            // 
            rbTemplateMunicipal.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rbTemplateMunicipal.Location = new Point(20, 150);
            rbTemplateMunicipal.Name = "rbTemplateMunicipal";
            rbTemplateMunicipal.Size = new Size(600, 60);
            rbTemplateMunicipal.TabIndex = 2;
            rbTemplateMunicipal.TabStop = true;
            rbTemplateMunicipal.Text = "Municipal Hall / Conference Center\r\nConfigured for public meetings, council sessions with recording and streaming.";
            rbTemplateMunicipal.UseVisualStyleBackColor = true;
            rbTemplateMunicipal.CheckedChanged += rbTemplate_CheckedChanged;
            // 
            // rbTemplateChurch
            // 
            rbTemplateChurch.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rbTemplateChurch.Location = new Point(20, 85);
            rbTemplateChurch.Name = "rbTemplateChurch";
            rbTemplateChurch.Size = new Size(600, 60);
            rbTemplateChurch.TabIndex = 1;
            rbTemplateChurch.TabStop = true;
            rbTemplateChurch.Text = "Church / Worship Center\r\nOptimized for religious services with automatic camera control and NDI support.";
            rbTemplateChurch.UseVisualStyleBackColor = true;
            rbTemplateChurch.CheckedChanged += rbTemplate_CheckedChanged;
            // 
            // rbTemplateBasic
            // 
            rbTemplateBasic.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rbTemplateBasic.Location = new Point(20, 25);
            rbTemplateBasic.Name = "rbTemplateBasic";
            rbTemplateBasic.Size = new Size(600, 60);
            rbTemplateBasic.TabIndex = 0;
            rbTemplateBasic.TabStop = true;
            rbTemplateBasic.Text = "Basic Recording Setup\r\nSimple configuration for basic recording and streaming without advanced features.";
            rbTemplateBasic.UseVisualStyleBackColor = true;
            rbTemplateBasic.CheckedChanged += rbTemplate_CheckedChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9.75F);
            label1.Location = new Point(15, 15);
            label1.Name = "label1";
            label1.Size = new Size(525, 34);
            label1.TabIndex = 0;
            label1.Text = "Welcome to the ABS Quick Setup Wizard!\r\n\r\nChoose a configuration template to quickly set up your installation:";
            // 
            // pnlStep2
            // 
            pnlStep2.Controls.Add(pbarConnection);
            pnlStep2.Controls.Add(lblConnectionStatus);
            pnlStep2.Controls.Add(btnVerifyConnection);
            pnlStep2.Controls.Add(txtPassword);
            pnlStep2.Controls.Add(label5);
            pnlStep2.Controls.Add(txtUsername);
            pnlStep2.Controls.Add(label4);
            pnlStep2.Controls.Add(txtBaseAddress);
            pnlStep2.Controls.Add(label3);
            pnlStep2.Controls.Add(label2);
            pnlStep2.Location = new Point(12, 68);
            pnlStep2.Name = "pnlStep2";
            pnlStep2.Size = new Size(676, 380);
            pnlStep2.TabIndex = 2;
            pnlStep2.Visible = false;
            // 
            // pbarConnection
            // 
            pbarConnection.Location = new Point(15, 290);
            pbarConnection.Name = "pbarConnection";
            pbarConnection.Size = new Size(645, 8);
            pbarConnection.Style = ProgressBarStyle.Marquee;
            pbarConnection.TabIndex = 9;
            pbarConnection.Visible = false;
            // 
            // lblConnectionStatus
            // 
            lblConnectionStatus.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblConnectionStatus.ForeColor = Color.Gray;
            lblConnectionStatus.Location = new Point(15, 245);
            lblConnectionStatus.Name = "lblConnectionStatus";
            lblConnectionStatus.Size = new Size(645, 35);
            lblConnectionStatus.TabIndex = 8;
            lblConnectionStatus.Text = "Click 'Test Connection' to verify";
            lblConnectionStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnVerifyConnection
            // 
            btnVerifyConnection.BackColor = Color.FromArgb(192, 255, 192);
            btnVerifyConnection.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnVerifyConnection.Location = new Point(235, 195);
            btnVerifyConnection.Name = "btnVerifyConnection";
            btnVerifyConnection.Size = new Size(200, 35);
            btnVerifyConnection.TabIndex = 7;
            btnVerifyConnection.Text = "Test Connection";
            btnVerifyConnection.UseVisualStyleBackColor = false;
            btnVerifyConnection.Click += btnVerifyConnection_Click;
            // 
            // txtPassword
            // 
            txtPassword.Font = new Font("Segoe UI", 10F);
            txtPassword.Location = new Point(345, 155);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(300, 25);
            txtPassword.TabIndex = 6;
            txtPassword.TextChanged += txtConnectionField_TextChanged;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9.75F);
            label5.Location = new Point(345, 133);
            label5.Name = "label5";
            label5.Size = new Size(67, 17);
            label5.TabIndex = 5;
            label5.Text = "Password:";
            // 
            // txtUsername
            // 
            txtUsername.Font = new Font("Segoe UI", 10F);
            txtUsername.Location = new Point(30, 155);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new Size(300, 25);
            txtUsername.TabIndex = 4;
            txtUsername.TextChanged += txtConnectionField_TextChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9.75F);
            label4.Location = new Point(30, 133);
            label4.Name = "label4";
            label4.Size = new Size(71, 17);
            label4.TabIndex = 3;
            label4.Text = "Username:";
            // 
            // txtBaseAddress
            // 
            txtBaseAddress.Font = new Font("Segoe UI", 10F);
            txtBaseAddress.Location = new Point(30, 95);
            txtBaseAddress.Name = "txtBaseAddress";
            txtBaseAddress.PlaceholderText = "https://council.videoportal.example";
            txtBaseAddress.Size = new Size(615, 25);
            txtBaseAddress.TabIndex = 2;
            txtBaseAddress.TextChanged += txtConnectionField_TextChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9.75F);
            label3.Location = new Point(30, 73);
            label3.Name = "label3";
            label3.Size = new Size(274, 17);
            label3.TabIndex = 1;
            label3.Text = "Server Address (e.g., https://yoursite.no):";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9.75F);
            label2.Location = new Point(15, 15);
            label2.Name = "label2";
            label2.Size = new Size(517, 34);
            label2.TabIndex = 0;
            label2.Text = "Enter your connection details to connect to the ABS backend server.\r\n\r\nAfter entering the details, click 'Test Connection' to verify they are correct.";
            // 
            // pnlStep3
            // 
            pnlStep3.Controls.Add(splitContainer1);
            pnlStep3.Controls.Add(label6);
            pnlStep3.Location = new Point(12, 68);
            pnlStep3.Name = "pnlStep3";
            pnlStep3.Size = new Size(676, 380);
            pnlStep3.TabIndex = 3;
            pnlStep3.Visible = false;
            // 
            // splitContainer1
            // 
            splitContainer1.Location = new Point(15, 60);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(groupBox2);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(groupBox3);
            splitContainer1.Size = new Size(645, 305);
            splitContainer1.SplitterDistance = 318;
            splitContainer1.TabIndex = 1;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(btnDeselectAllCategories);
            groupBox2.Controls.Add(btnSelectAllCategories);
            groupBox2.Controls.Add(lvCategories);
            groupBox2.Dock = DockStyle.Fill;
            groupBox2.Location = new Point(0, 0);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(318, 305);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = "Categories (select at least one):";
            // 
            // btnDeselectAllCategories
            // 
            btnDeselectAllCategories.Location = new Point(165, 272);
            btnDeselectAllCategories.Name = "btnDeselectAllCategories";
            btnDeselectAllCategories.Size = new Size(145, 25);
            btnDeselectAllCategories.TabIndex = 2;
            btnDeselectAllCategories.Text = "Deselect All";
            btnDeselectAllCategories.UseVisualStyleBackColor = true;
            btnDeselectAllCategories.Click += btnDeselectAllCategories_Click;
            // 
            // btnSelectAllCategories
            // 
            btnSelectAllCategories.Location = new Point(10, 272);
            btnSelectAllCategories.Name = "btnSelectAllCategories";
            btnSelectAllCategories.Size = new Size(145, 25);
            btnSelectAllCategories.TabIndex = 1;
            btnSelectAllCategories.Text = "Select All";
            btnSelectAllCategories.UseVisualStyleBackColor = true;
            btnSelectAllCategories.Click += btnSelectAllCategories_Click;
            // 
            // lvCategories
            // 
            lvCategories.CheckBoxes = true;
            lvCategories.Columns.AddRange(new ColumnHeader[] { colCategory });
            lvCategories.FullRowSelect = true;
            lvCategories.GridLines = true;
            lvCategories.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvCategories.Location = new Point(10, 25);
            lvCategories.Name = "lvCategories";
            lvCategories.Size = new Size(300, 240);
            lvCategories.TabIndex = 0;
            lvCategories.UseCompatibleStateImageBehavior = false;
            lvCategories.View = View.Details;
            lvCategories.ItemChecked += lvCategories_ItemChecked;
            // 
            // colCategory
            // 
            colCategory.Text = "Category";
            colCategory.Width = 270;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(btnDeselectAllLocations);
            groupBox3.Controls.Add(btnSelectAllLocations);
            groupBox3.Controls.Add(lvLocations);
            groupBox3.Dock = DockStyle.Fill;
            groupBox3.Location = new Point(0, 0);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(323, 305);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Locations (optional):";
            // 
            // btnDeselectAllLocations
            // 
            btnDeselectAllLocations.Location = new Point(165, 272);
            btnDeselectAllLocations.Name = "btnDeselectAllLocations";
            btnDeselectAllLocations.Size = new Size(145, 25);
            btnDeselectAllLocations.TabIndex = 2;
            btnDeselectAllLocations.Text = "Deselect All";
            btnDeselectAllLocations.UseVisualStyleBackColor = true;
            btnDeselectAllLocations.Click += btnDeselectAllLocations_Click;
            // 
            // btnSelectAllLocations
            // 
            btnSelectAllLocations.Location = new Point(10, 272);
            btnSelectAllLocations.Name = "btnSelectAllLocations";
            btnSelectAllLocations.Size = new Size(145, 25);
            btnSelectAllLocations.TabIndex = 1;
            btnSelectAllLocations.Text = "Select All";
            btnSelectAllLocations.UseVisualStyleBackColor = true;
            btnSelectAllLocations.Click += btnSelectAllLocations_Click;
            // 
            // lvLocations
            // 
            lvLocations.CheckBoxes = true;
            lvLocations.Columns.AddRange(new ColumnHeader[] { colLocation });
            lvLocations.FullRowSelect = true;
            lvLocations.GridLines = true;
            lvLocations.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvLocations.Location = new Point(10, 25);
            lvLocations.Name = "lvLocations";
            lvLocations.Size = new Size(300, 240);
            lvLocations.TabIndex = 0;
            lvLocations.UseCompatibleStateImageBehavior = false;
            lvLocations.View = View.Details;
            // 
            // colLocation
            // 
            colLocation.Text = "Location";
            colLocation.Width = 270;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9.75F);
            label6.Location = new Point(15, 15);
            label6.Name = "label6";
            label6.Size = new Size(487, 17);
            label6.TabIndex = 0;
            label6.Text = "Select which categories and locations you want to monitor and record.";
            // 
            // pnlStep4
            // 
            pnlStep4.Controls.Add(txtReview);
            pnlStep4.Controls.Add(label7);
            pnlStep4.Location = new Point(12, 68);
            pnlStep4.Name = "pnlStep4";
            pnlStep4.Size = new Size(676, 380);
            pnlStep4.TabIndex = 4;
            pnlStep4.Visible = false;
            // 
            // txtReview
            // 
            txtReview.Font = new Font("Consolas", 9.75F);
            txtReview.Location = new Point(15, 60);
            txtReview.Multiline = true;
            txtReview.Name = "txtReview";
            txtReview.ReadOnly = true;
            txtReview.ScrollBars = ScrollBars.Vertical;
            txtReview.Size = new Size(645, 305);
            txtReview.TabIndex = 1;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9.75F);
            label7.Location = new Point(15, 15);
            label7.Name = "label7";
            label7.Size = new Size(465, 17);
            label7.TabIndex = 0;
            label7.Text = "Review your configuration below. Click 'Finish' to save and complete setup.";
            // 
            // btnNext
            // 
            btnNext.BackColor = Color.FromArgb(0, 120, 215);
            btnNext.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnNext.ForeColor = Color.White;
            btnNext.Location = new Point(577, 460);
            btnNext.Name = "btnNext";
            btnNext.Size = new Size(111, 35);
            btnNext.TabIndex = 5;
            btnNext.Text = "Next >";
            btnNext.UseVisualStyleBackColor = false;
            btnNext.Click += btnNext_Click;
            // 
            // btnBack
            // 
            btnBack.Location = new Point(460, 460);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(111, 35);
            btnBack.TabIndex = 6;
            btnBack.Text = "< Back";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += btnBack_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(12, 460);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(111, 35);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // frmQuickSetup
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(700, 507);
            Controls.Add(btnCancel);
            Controls.Add(btnBack);
            Controls.Add(btnNext);
            Controls.Add(pnlStep4);
            Controls.Add(pnlStep3);
            Controls.Add(pnlStep2);
            Controls.Add(pnlStep1);
            Controls.Add(lblStepTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmQuickSetup";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ABS Quick Setup Wizard";
            Load += frmQuickSetup_Load;
            pnlStep1.ResumeLayout(false);
            pnlStep1.PerformLayout();
            groupBox1.ResumeLayout(false);
            pnlStep2.ResumeLayout(false);
            pnlStep2.PerformLayout();
            pnlStep3.ResumeLayout(false);
            pnlStep3.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox3.ResumeLayout(false);
            pnlStep4.ResumeLayout(false);
            pnlStep4.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private Label lblStepTitle;
        private Panel pnlStep1;
        private Panel pnlStep2;
        private Panel pnlStep3;
        private Panel pnlStep4;
        private Label label1;
        private GroupBox groupBox1;
        private RadioButton rbTemplateCustom;
        private RadioButton rbTemplateMunicipal;
        private RadioButton rbTemplateChurch;
        private RadioButton rbTemplateBasic;
        private Label label2;
        private TextBox txtPassword;
        private Label label5;
        private TextBox txtUsername;
        private Label label4;
        private TextBox txtBaseAddress;
        private Label label3;
        private Button btnVerifyConnection;
        private Label lblConnectionStatus;
        private ProgressBar pbarConnection;
        private Label label6;
        private SplitContainer splitContainer1;
        private GroupBox groupBox2;
        private ListView lvCategories;
        private ColumnHeader colCategory;
        private GroupBox groupBox3;
        private ListView lvLocations;
        private ColumnHeader colLocation;
        private Button btnDeselectAllCategories;
        private Button btnSelectAllCategories;
        private Button btnDeselectAllLocations;
        private Button btnSelectAllLocations;
        private Label label7;
        private TextBox txtReview;
        private Button btnNext;
        private Button btnBack;
        private Button btnCancel;
    }
}
