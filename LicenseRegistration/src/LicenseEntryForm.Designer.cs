namespace LicenseRegistration {
    partial class LicenseEntryForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseEntryForm));
            this.buttonClose = new System.Windows.Forms.Button();
            this.backgroundWorkerRegisterEspecs = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerRegisterMasterSpec = new System.ComponentModel.BackgroundWorker();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageLicensing = new System.Windows.Forms.TabPage();
            this.linkLabelLatestVersion = new System.Windows.Forms.LinkLabel();
            this.labelVersionCheck = new System.Windows.Forms.Label();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.labelMasterSpecStatus = new System.Windows.Forms.Label();
            this.labelEspecsSerial = new System.Windows.Forms.Label();
            this.labelEspecsStatus = new System.Windows.Forms.Label();
            this.labelMasterSpecSerial = new System.Windows.Forms.Label();
            this.separator2 = new Belmebex.Base.Controls.Separator();
            this.textBoxESPECSSerialNum = new System.Windows.Forms.TextBox();
            this.textBoxMSSerialNum = new System.Windows.Forms.TextBox();
            this.labelEmail = new System.Windows.Forms.Label();
            this.textBoxCompanyName = new System.Windows.Forms.TextBox();
            this.buttonLicenseMasterSpec = new System.Windows.Forms.Button();
            this.buttonLicenseEspecs = new System.Windows.Forms.Button();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.tabPageUserRights = new System.Windows.Forms.TabPage();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonEditGroup = new System.Windows.Forms.Button();
            this.maskedTextBoxPassword = new System.Windows.Forms.MaskedTextBox();
            this.groupBoxpermissions = new System.Windows.Forms.GroupBox();
            this.buttonOfficeMasterList = new System.Windows.Forms.Button();
            this.checkBoxB_All = new System.Windows.Forms.CheckBox();
            this.checkBoxSG_All = new System.Windows.Forms.CheckBox();
            this.checkBoxP_All = new System.Windows.Forms.CheckBox();
            this.checkBoxPS_All = new System.Windows.Forms.CheckBox();
            this.checkBoxKN_All = new System.Windows.Forms.CheckBox();
            this.checkBoxPG_All = new System.Windows.Forms.CheckBox();
            this.checkBoxB_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxSG_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxP_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxPS_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxKN_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxPG_Modify = new System.Windows.Forms.CheckBox();
            this.checkBoxB_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxSG_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxP_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxPS_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxKN_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxPG_Delete = new System.Windows.Forms.CheckBox();
            this.checkBoxSG_Create = new System.Windows.Forms.CheckBox();
            this.checkBoxP_Create = new System.Windows.Forms.CheckBox();
            this.checkBoxPS_Create = new System.Windows.Forms.CheckBox();
            this.checkBoxB_Create = new System.Windows.Forms.CheckBox();
            this.checkBoxKN_Create = new System.Windows.Forms.CheckBox();
            this.checkBoxPG_Create = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxGroup = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxUser = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.checkBoxDisablePermissions = new System.Windows.Forms.CheckBox();
            this.checkBoxRememberMe = new System.Windows.Forms.CheckBox();
            this.textBoxLogin = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.separator3 = new Belmebex.Base.Controls.Separator();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.backgroundWorkerGetLatestVersionInfo = new System.ComponentModel.BackgroundWorker();
            this.tabControl.SuspendLayout();
            this.tabPageLicensing.SuspendLayout();
            this.tabPageUserRights.SuspendLayout();
            this.groupBoxpermissions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(387, 369);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 10;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // backgroundWorkerRegisterEspecs
            // 
            this.backgroundWorkerRegisterEspecs.WorkerReportsProgress = true;
            this.backgroundWorkerRegisterEspecs.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRegisterEspecs_DoWork);
            this.backgroundWorkerRegisterEspecs.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerRegisterEspecs_ProgressChanged);
            this.backgroundWorkerRegisterEspecs.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRegisterEspecs_RunWorkerCompleted);
            // 
            // backgroundWorkerRegisterMasterSpec
            // 
            this.backgroundWorkerRegisterMasterSpec.WorkerReportsProgress = true;
            this.backgroundWorkerRegisterMasterSpec.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRegisterMasterSpec_DoWork);
            this.backgroundWorkerRegisterMasterSpec.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerRegisterMasterSpec_ProgressChanged);
            this.backgroundWorkerRegisterMasterSpec.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRegisterMasterSpec_RunWorkerCompleted);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageLicensing);
            this.tabControl.Controls.Add(this.tabPageUserRights);
            this.tabControl.Location = new System.Drawing.Point(3, 2);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(459, 365);
            this.tabControl.TabIndex = 13;
            this.tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
            // 
            // tabPageLicensing
            // 
            this.tabPageLicensing.Controls.Add(this.linkLabelLatestVersion);
            this.tabPageLicensing.Controls.Add(this.labelVersionCheck);
            this.tabPageLicensing.Controls.Add(this.labelCompanyName);
            this.tabPageLicensing.Controls.Add(this.labelMasterSpecStatus);
            this.tabPageLicensing.Controls.Add(this.labelEspecsSerial);
            this.tabPageLicensing.Controls.Add(this.labelEspecsStatus);
            this.tabPageLicensing.Controls.Add(this.labelMasterSpecSerial);
            this.tabPageLicensing.Controls.Add(this.separator2);
            this.tabPageLicensing.Controls.Add(this.textBoxESPECSSerialNum);
            this.tabPageLicensing.Controls.Add(this.textBoxMSSerialNum);
            this.tabPageLicensing.Controls.Add(this.labelEmail);
            this.tabPageLicensing.Controls.Add(this.textBoxCompanyName);
            this.tabPageLicensing.Controls.Add(this.buttonLicenseMasterSpec);
            this.tabPageLicensing.Controls.Add(this.buttonLicenseEspecs);
            this.tabPageLicensing.Controls.Add(this.textBoxEmail);
            this.tabPageLicensing.Location = new System.Drawing.Point(4, 22);
            this.tabPageLicensing.Name = "tabPageLicensing";
            this.tabPageLicensing.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLicensing.Size = new System.Drawing.Size(451, 339);
            this.tabPageLicensing.TabIndex = 0;
            this.tabPageLicensing.Text = "Licensing";
            this.tabPageLicensing.UseVisualStyleBackColor = true;
            // 
            // linkLabelLatestVersion
            // 
            this.linkLabelLatestVersion.AutoSize = true;
            this.linkLabelLatestVersion.Location = new System.Drawing.Point(6, 25);
            this.linkLabelLatestVersion.Name = "linkLabelLatestVersion";
            this.linkLabelLatestVersion.Size = new System.Drawing.Size(249, 13);
            this.linkLabelLatestVersion.TabIndex = 13;
            this.linkLabelLatestVersion.TabStop = true;
            this.linkLabelLatestVersion.Text = "Click here to request the latest version of e-SPECS.";
            this.linkLabelLatestVersion.Visible = false;
            // 
            // labelVersionCheck
            // 
            this.labelVersionCheck.AutoSize = true;
            this.labelVersionCheck.Location = new System.Drawing.Point(6, 8);
            this.labelVersionCheck.Name = "labelVersionCheck";
            this.labelVersionCheck.Size = new System.Drawing.Size(247, 13);
            this.labelVersionCheck.TabIndex = 0;
            this.labelVersionCheck.Text = "Checking for a newer version of e-SPECS Server...";
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.AutoSize = true;
            this.labelCompanyName.Location = new System.Drawing.Point(6, 49);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new System.Drawing.Size(85, 13);
            this.labelCompanyName.TabIndex = 0;
            this.labelCompanyName.Text = "&Company Name:";
            // 
            // labelMasterSpecStatus
            // 
            this.labelMasterSpecStatus.AutoSize = true;
            this.labelMasterSpecStatus.Location = new System.Drawing.Point(138, 280);
            this.labelMasterSpecStatus.Name = "labelMasterSpecStatus";
            this.labelMasterSpecStatus.Size = new System.Drawing.Size(37, 13);
            this.labelMasterSpecStatus.TabIndex = 12;
            this.labelMasterSpecStatus.Text = "          ";
            // 
            // labelEspecsSerial
            // 
            this.labelEspecsSerial.AutoSize = true;
            this.labelEspecsSerial.Location = new System.Drawing.Point(6, 149);
            this.labelEspecsSerial.Name = "labelEspecsSerial";
            this.labelEspecsSerial.Size = new System.Drawing.Size(123, 13);
            this.labelEspecsSerial.TabIndex = 4;
            this.labelEspecsSerial.Text = "&e-SPECS Serial Number:";
            // 
            // labelEspecsStatus
            // 
            this.labelEspecsStatus.AutoSize = true;
            this.labelEspecsStatus.Location = new System.Drawing.Point(138, 193);
            this.labelEspecsStatus.Name = "labelEspecsStatus";
            this.labelEspecsStatus.Size = new System.Drawing.Size(37, 13);
            this.labelEspecsStatus.TabIndex = 12;
            this.labelEspecsStatus.Text = "          ";
            // 
            // labelMasterSpecSerial
            // 
            this.labelMasterSpecSerial.AutoSize = true;
            this.labelMasterSpecSerial.Location = new System.Drawing.Point(6, 236);
            this.labelMasterSpecSerial.Name = "labelMasterSpecSerial";
            this.labelMasterSpecSerial.Size = new System.Drawing.Size(136, 13);
            this.labelMasterSpecSerial.TabIndex = 7;
            this.labelMasterSpecSerial.Text = "&MasterSpec Serial Number:";
            // 
            // separator2
            // 
            this.separator2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator2.AutoSize = true;
            this.separator2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.separator2.Location = new System.Drawing.Point(6, 223);
            this.separator2.Margin = new System.Windows.Forms.Padding(4);
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(443, 2);
            this.separator2.TabIndex = 11;
            this.separator2.TabStop = false;
            // 
            // textBoxESPECSSerialNum
            // 
            this.textBoxESPECSSerialNum.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxESPECSSerialNum.Location = new System.Drawing.Point(9, 165);
            this.textBoxESPECSSerialNum.MaxLength = 20;
            this.textBoxESPECSSerialNum.Name = "textBoxESPECSSerialNum";
            this.textBoxESPECSSerialNum.Size = new System.Drawing.Size(436, 20);
            this.textBoxESPECSSerialNum.TabIndex = 5;
            // 
            // textBoxMSSerialNum
            // 
            this.textBoxMSSerialNum.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMSSerialNum.Location = new System.Drawing.Point(9, 252);
            this.textBoxMSSerialNum.MaxLength = 20;
            this.textBoxMSSerialNum.Name = "textBoxMSSerialNum";
            this.textBoxMSSerialNum.Size = new System.Drawing.Size(436, 20);
            this.textBoxMSSerialNum.TabIndex = 8;
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new System.Drawing.Point(6, 89);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(76, 13);
            this.labelEmail.TabIndex = 2;
            this.labelEmail.Text = "Email &Address:";
            // 
            // textBoxCompanyName
            // 
            this.textBoxCompanyName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCompanyName.Location = new System.Drawing.Point(9, 66);
            this.textBoxCompanyName.MaxLength = 50;
            this.textBoxCompanyName.Name = "textBoxCompanyName";
            this.textBoxCompanyName.Size = new System.Drawing.Size(436, 20);
            this.textBoxCompanyName.TabIndex = 1;
            // 
            // buttonLicenseMasterSpec
            // 
            this.buttonLicenseMasterSpec.Location = new System.Drawing.Point(9, 278);
            this.buttonLicenseMasterSpec.Name = "buttonLicenseMasterSpec";
            this.buttonLicenseMasterSpec.Size = new System.Drawing.Size(123, 23);
            this.buttonLicenseMasterSpec.TabIndex = 9;
            this.buttonLicenseMasterSpec.Text = "L&icense MasterSpec";
            this.buttonLicenseMasterSpec.UseVisualStyleBackColor = true;
            this.buttonLicenseMasterSpec.Click += new System.EventHandler(this.buttonLicenseMasterSpec_Click);
            // 
            // buttonLicenseEspecs
            // 
            this.buttonLicenseEspecs.Location = new System.Drawing.Point(9, 191);
            this.buttonLicenseEspecs.Name = "buttonLicenseEspecs";
            this.buttonLicenseEspecs.Size = new System.Drawing.Size(123, 23);
            this.buttonLicenseEspecs.TabIndex = 6;
            this.buttonLicenseEspecs.Text = "&License e-SPECS";
            this.buttonLicenseEspecs.UseVisualStyleBackColor = true;
            this.buttonLicenseEspecs.Click += new System.EventHandler(this.buttonLicenseEspecs_Click);
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEmail.Location = new System.Drawing.Point(9, 106);
            this.textBoxEmail.MaxLength = 50;
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new System.Drawing.Size(436, 20);
            this.textBoxEmail.TabIndex = 3;
            // 
            // tabPageUserRights
            // 
            this.tabPageUserRights.Controls.Add(this.buttonHelp);
            this.tabPageUserRights.Controls.Add(this.buttonEditGroup);
            this.tabPageUserRights.Controls.Add(this.maskedTextBoxPassword);
            this.tabPageUserRights.Controls.Add(this.groupBoxpermissions);
            this.tabPageUserRights.Controls.Add(this.comboBoxGroup);
            this.tabPageUserRights.Controls.Add(this.label4);
            this.tabPageUserRights.Controls.Add(this.comboBoxUser);
            this.tabPageUserRights.Controls.Add(this.label3);
            this.tabPageUserRights.Controls.Add(this.buttonLogin);
            this.tabPageUserRights.Controls.Add(this.checkBoxDisablePermissions);
            this.tabPageUserRights.Controls.Add(this.checkBoxRememberMe);
            this.tabPageUserRights.Controls.Add(this.textBoxLogin);
            this.tabPageUserRights.Controls.Add(this.label2);
            this.tabPageUserRights.Controls.Add(this.label1);
            this.tabPageUserRights.Controls.Add(this.separator3);
            this.tabPageUserRights.Location = new System.Drawing.Point(4, 22);
            this.tabPageUserRights.Name = "tabPageUserRights";
            this.tabPageUserRights.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUserRights.Size = new System.Drawing.Size(451, 339);
            this.tabPageUserRights.TabIndex = 1;
            this.tabPageUserRights.Text = "Permissions";
            this.tabPageUserRights.UseVisualStyleBackColor = true;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(386, 5);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(52, 20);
            this.buttonHelp.TabIndex = 25;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonEditGroup
            // 
            this.buttonEditGroup.Enabled = false;
            this.buttonEditGroup.Location = new System.Drawing.Point(8, 125);
            this.buttonEditGroup.Name = "buttonEditGroup";
            this.buttonEditGroup.Size = new System.Drawing.Size(170, 23);
            this.buttonEditGroup.TabIndex = 7;
            this.buttonEditGroup.Text = "&Manage Groups and Users...";
            this.buttonEditGroup.UseVisualStyleBackColor = true;
            this.buttonEditGroup.Click += new System.EventHandler(this.buttonEditGroup_Click);
            // 
            // maskedTextBoxPassword
            // 
            this.maskedTextBoxPassword.Enabled = false;
            this.maskedTextBoxPassword.Location = new System.Drawing.Point(85, 29);
            this.maskedTextBoxPassword.Name = "maskedTextBoxPassword";
            this.maskedTextBoxPassword.PasswordChar = '*';
            this.maskedTextBoxPassword.Size = new System.Drawing.Size(139, 20);
            this.maskedTextBoxPassword.TabIndex = 2;
            // 
            // groupBoxpermissions
            // 
            this.groupBoxpermissions.Controls.Add(this.buttonOfficeMasterList);
            this.groupBoxpermissions.Controls.Add(this.checkBoxB_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxSG_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxP_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPS_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxKN_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPG_All);
            this.groupBoxpermissions.Controls.Add(this.checkBoxB_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxSG_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxP_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPS_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxKN_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPG_Modify);
            this.groupBoxpermissions.Controls.Add(this.checkBoxB_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxSG_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxP_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPS_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxKN_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPG_Delete);
            this.groupBoxpermissions.Controls.Add(this.checkBoxSG_Create);
            this.groupBoxpermissions.Controls.Add(this.checkBoxP_Create);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPS_Create);
            this.groupBoxpermissions.Controls.Add(this.checkBoxB_Create);
            this.groupBoxpermissions.Controls.Add(this.checkBoxKN_Create);
            this.groupBoxpermissions.Controls.Add(this.checkBoxPG_Create);
            this.groupBoxpermissions.Controls.Add(this.label11);
            this.groupBoxpermissions.Controls.Add(this.label6);
            this.groupBoxpermissions.Controls.Add(this.label7);
            this.groupBoxpermissions.Controls.Add(this.label10);
            this.groupBoxpermissions.Controls.Add(this.label9);
            this.groupBoxpermissions.Controls.Add(this.label5);
            this.groupBoxpermissions.Enabled = false;
            this.groupBoxpermissions.Location = new System.Drawing.Point(8, 154);
            this.groupBoxpermissions.Name = "groupBoxpermissions";
            this.groupBoxpermissions.Size = new System.Drawing.Size(436, 179);
            this.groupBoxpermissions.TabIndex = 24;
            this.groupBoxpermissions.TabStop = false;
            this.groupBoxpermissions.Text = "Permissions:";
            // 
            // buttonOfficeMasterList
            // 
            this.buttonOfficeMasterList.Enabled = false;
            this.buttonOfficeMasterList.Location = new System.Drawing.Point(9, 150);
            this.buttonOfficeMasterList.Name = "buttonOfficeMasterList";
            this.buttonOfficeMasterList.Size = new System.Drawing.Size(161, 23);
            this.buttonOfficeMasterList.TabIndex = 31;
            this.buttonOfficeMasterList.Text = "&Office Master List";
            this.buttonOfficeMasterList.UseVisualStyleBackColor = true;
            this.buttonOfficeMasterList.Click += new System.EventHandler(this.buttonOfficeMasterList_Click);
            // 
            // checkBoxB_All
            // 
            this.checkBoxB_All.AutoSize = true;
            this.checkBoxB_All.Enabled = false;
            this.checkBoxB_All.Location = new System.Drawing.Point(386, 123);
            this.checkBoxB_All.Name = "checkBoxB_All";
            this.checkBoxB_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxB_All.TabIndex = 30;
            this.checkBoxB_All.Text = "All";
            this.checkBoxB_All.UseVisualStyleBackColor = true;
            this.checkBoxB_All.CheckedChanged += new System.EventHandler(this.checkBoxB_All_CheckedChanged);
            // 
            // checkBoxSG_All
            // 
            this.checkBoxSG_All.AutoSize = true;
            this.checkBoxSG_All.Enabled = false;
            this.checkBoxSG_All.Location = new System.Drawing.Point(386, 100);
            this.checkBoxSG_All.Name = "checkBoxSG_All";
            this.checkBoxSG_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxSG_All.TabIndex = 26;
            this.checkBoxSG_All.Text = "All";
            this.checkBoxSG_All.UseVisualStyleBackColor = true;
            this.checkBoxSG_All.CheckedChanged += new System.EventHandler(this.checkBoxSG_All_CheckedChanged);
            // 
            // checkBoxP_All
            // 
            this.checkBoxP_All.AutoSize = true;
            this.checkBoxP_All.Enabled = false;
            this.checkBoxP_All.Location = new System.Drawing.Point(386, 36);
            this.checkBoxP_All.Name = "checkBoxP_All";
            this.checkBoxP_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxP_All.TabIndex = 18;
            this.checkBoxP_All.Text = "All";
            this.checkBoxP_All.UseVisualStyleBackColor = true;
            // 
            // checkBoxPS_All
            // 
            this.checkBoxPS_All.AutoSize = true;
            this.checkBoxPS_All.Enabled = false;
            this.checkBoxPS_All.Location = new System.Drawing.Point(386, 56);
            this.checkBoxPS_All.Name = "checkBoxPS_All";
            this.checkBoxPS_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxPS_All.TabIndex = 18;
            this.checkBoxPS_All.Text = "All";
            this.checkBoxPS_All.UseVisualStyleBackColor = true;
            // 
            // checkBoxKN_All
            // 
            this.checkBoxKN_All.AutoSize = true;
            this.checkBoxKN_All.Enabled = false;
            this.checkBoxKN_All.Location = new System.Drawing.Point(386, 78);
            this.checkBoxKN_All.Name = "checkBoxKN_All";
            this.checkBoxKN_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxKN_All.TabIndex = 22;
            this.checkBoxKN_All.Text = "All";
            this.checkBoxKN_All.UseVisualStyleBackColor = true;
            this.checkBoxKN_All.CheckedChanged += new System.EventHandler(this.checkBoxKN_All_CheckedChanged);
            // 
            // checkBoxPG_All
            // 
            this.checkBoxPG_All.AutoSize = true;
            this.checkBoxPG_All.Enabled = false;
            this.checkBoxPG_All.Location = new System.Drawing.Point(386, 17);
            this.checkBoxPG_All.Name = "checkBoxPG_All";
            this.checkBoxPG_All.Size = new System.Drawing.Size(37, 17);
            this.checkBoxPG_All.TabIndex = 14;
            this.checkBoxPG_All.Text = "All";
            this.checkBoxPG_All.UseVisualStyleBackColor = true;
            this.checkBoxPG_All.CheckedChanged += new System.EventHandler(this.checkBoxPG_All_CheckedChanged);
            // 
            // checkBoxB_Modify
            // 
            this.checkBoxB_Modify.AutoSize = true;
            this.checkBoxB_Modify.Enabled = false;
            this.checkBoxB_Modify.Location = new System.Drawing.Point(236, 123);
            this.checkBoxB_Modify.Name = "checkBoxB_Modify";
            this.checkBoxB_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxB_Modify.TabIndex = 28;
            this.checkBoxB_Modify.Text = "Modify";
            this.checkBoxB_Modify.UseVisualStyleBackColor = true;
            this.checkBoxB_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxB_CheckedChanged);
            // 
            // checkBoxSG_Modify
            // 
            this.checkBoxSG_Modify.AutoSize = true;
            this.checkBoxSG_Modify.Enabled = false;
            this.checkBoxSG_Modify.Location = new System.Drawing.Point(236, 100);
            this.checkBoxSG_Modify.Name = "checkBoxSG_Modify";
            this.checkBoxSG_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxSG_Modify.TabIndex = 24;
            this.checkBoxSG_Modify.Text = "Modify";
            this.checkBoxSG_Modify.UseVisualStyleBackColor = true;
            this.checkBoxSG_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxSG_CheckedChanged);
            // 
            // checkBoxP_Modify
            // 
            this.checkBoxP_Modify.AutoSize = true;
            this.checkBoxP_Modify.Enabled = false;
            this.checkBoxP_Modify.Location = new System.Drawing.Point(236, 36);
            this.checkBoxP_Modify.Name = "checkBoxP_Modify";
            this.checkBoxP_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxP_Modify.TabIndex = 16;
            this.checkBoxP_Modify.Text = "Modify";
            this.checkBoxP_Modify.UseVisualStyleBackColor = true;
            this.checkBoxP_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxPS_Modify
            // 
            this.checkBoxPS_Modify.AutoSize = true;
            this.checkBoxPS_Modify.Enabled = false;
            this.checkBoxPS_Modify.Location = new System.Drawing.Point(236, 56);
            this.checkBoxPS_Modify.Name = "checkBoxPS_Modify";
            this.checkBoxPS_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPS_Modify.TabIndex = 16;
            this.checkBoxPS_Modify.Text = "Modify";
            this.checkBoxPS_Modify.UseVisualStyleBackColor = true;
            this.checkBoxPS_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxKN_Modify
            // 
            this.checkBoxKN_Modify.AutoSize = true;
            this.checkBoxKN_Modify.Enabled = false;
            this.checkBoxKN_Modify.Location = new System.Drawing.Point(236, 78);
            this.checkBoxKN_Modify.Name = "checkBoxKN_Modify";
            this.checkBoxKN_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxKN_Modify.TabIndex = 20;
            this.checkBoxKN_Modify.Text = "Modify";
            this.checkBoxKN_Modify.UseVisualStyleBackColor = true;
            this.checkBoxKN_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxKN_CheckedChanged);
            // 
            // checkBoxPG_Modify
            // 
            this.checkBoxPG_Modify.AutoSize = true;
            this.checkBoxPG_Modify.Enabled = false;
            this.checkBoxPG_Modify.Location = new System.Drawing.Point(236, 17);
            this.checkBoxPG_Modify.Name = "checkBoxPG_Modify";
            this.checkBoxPG_Modify.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPG_Modify.TabIndex = 12;
            this.checkBoxPG_Modify.Text = "Modify";
            this.checkBoxPG_Modify.UseVisualStyleBackColor = true;
            this.checkBoxPG_Modify.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxPG_CheckedChanged);
            // 
            // checkBoxB_Delete
            // 
            this.checkBoxB_Delete.AutoSize = true;
            this.checkBoxB_Delete.Enabled = false;
            this.checkBoxB_Delete.Location = new System.Drawing.Point(312, 123);
            this.checkBoxB_Delete.Name = "checkBoxB_Delete";
            this.checkBoxB_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxB_Delete.TabIndex = 29;
            this.checkBoxB_Delete.Text = "Delete";
            this.checkBoxB_Delete.UseVisualStyleBackColor = true;
            this.checkBoxB_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxB_CheckedChanged);
            // 
            // checkBoxSG_Delete
            // 
            this.checkBoxSG_Delete.AutoSize = true;
            this.checkBoxSG_Delete.Enabled = false;
            this.checkBoxSG_Delete.Location = new System.Drawing.Point(312, 100);
            this.checkBoxSG_Delete.Name = "checkBoxSG_Delete";
            this.checkBoxSG_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxSG_Delete.TabIndex = 25;
            this.checkBoxSG_Delete.Text = "Delete";
            this.checkBoxSG_Delete.UseVisualStyleBackColor = true;
            this.checkBoxSG_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxSG_CheckedChanged);
            // 
            // checkBoxP_Delete
            // 
            this.checkBoxP_Delete.AutoSize = true;
            this.checkBoxP_Delete.Enabled = false;
            this.checkBoxP_Delete.Location = new System.Drawing.Point(312, 36);
            this.checkBoxP_Delete.Name = "checkBoxP_Delete";
            this.checkBoxP_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxP_Delete.TabIndex = 17;
            this.checkBoxP_Delete.Text = "Delete";
            this.checkBoxP_Delete.UseVisualStyleBackColor = true;
            this.checkBoxP_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxPS_Delete
            // 
            this.checkBoxPS_Delete.AutoSize = true;
            this.checkBoxPS_Delete.Enabled = false;
            this.checkBoxPS_Delete.Location = new System.Drawing.Point(312, 56);
            this.checkBoxPS_Delete.Name = "checkBoxPS_Delete";
            this.checkBoxPS_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPS_Delete.TabIndex = 17;
            this.checkBoxPS_Delete.Text = "Delete";
            this.checkBoxPS_Delete.UseVisualStyleBackColor = true;
            this.checkBoxPS_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxKN_Delete
            // 
            this.checkBoxKN_Delete.AutoSize = true;
            this.checkBoxKN_Delete.Enabled = false;
            this.checkBoxKN_Delete.Location = new System.Drawing.Point(312, 78);
            this.checkBoxKN_Delete.Name = "checkBoxKN_Delete";
            this.checkBoxKN_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxKN_Delete.TabIndex = 21;
            this.checkBoxKN_Delete.Text = "Delete";
            this.checkBoxKN_Delete.UseVisualStyleBackColor = true;
            this.checkBoxKN_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxKN_CheckedChanged);
            // 
            // checkBoxPG_Delete
            // 
            this.checkBoxPG_Delete.AutoSize = true;
            this.checkBoxPG_Delete.Enabled = false;
            this.checkBoxPG_Delete.Location = new System.Drawing.Point(312, 17);
            this.checkBoxPG_Delete.Name = "checkBoxPG_Delete";
            this.checkBoxPG_Delete.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPG_Delete.TabIndex = 13;
            this.checkBoxPG_Delete.Text = "Delete";
            this.checkBoxPG_Delete.UseVisualStyleBackColor = true;
            this.checkBoxPG_Delete.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxPG_CheckedChanged);
            // 
            // checkBoxSG_Create
            // 
            this.checkBoxSG_Create.AutoSize = true;
            this.checkBoxSG_Create.Enabled = false;
            this.checkBoxSG_Create.Location = new System.Drawing.Point(160, 100);
            this.checkBoxSG_Create.Name = "checkBoxSG_Create";
            this.checkBoxSG_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxSG_Create.TabIndex = 23;
            this.checkBoxSG_Create.Text = "Create";
            this.checkBoxSG_Create.UseVisualStyleBackColor = true;
            this.checkBoxSG_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxSG_CheckedChanged);
            // 
            // checkBoxP_Create
            // 
            this.checkBoxP_Create.AutoSize = true;
            this.checkBoxP_Create.Enabled = false;
            this.checkBoxP_Create.Location = new System.Drawing.Point(160, 36);
            this.checkBoxP_Create.Name = "checkBoxP_Create";
            this.checkBoxP_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxP_Create.TabIndex = 15;
            this.checkBoxP_Create.Text = "Create";
            this.checkBoxP_Create.UseVisualStyleBackColor = true;
            this.checkBoxP_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxPS_Create
            // 
            this.checkBoxPS_Create.AutoSize = true;
            this.checkBoxPS_Create.Enabled = false;
            this.checkBoxPS_Create.Location = new System.Drawing.Point(160, 56);
            this.checkBoxPS_Create.Name = "checkBoxPS_Create";
            this.checkBoxPS_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPS_Create.TabIndex = 15;
            this.checkBoxPS_Create.Text = "Create";
            this.checkBoxPS_Create.UseVisualStyleBackColor = true;
            this.checkBoxPS_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBox_CheckedChanged);
            // 
            // checkBoxB_Create
            // 
            this.checkBoxB_Create.AutoSize = true;
            this.checkBoxB_Create.Enabled = false;
            this.checkBoxB_Create.Location = new System.Drawing.Point(160, 123);
            this.checkBoxB_Create.Name = "checkBoxB_Create";
            this.checkBoxB_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxB_Create.TabIndex = 27;
            this.checkBoxB_Create.Text = "Create";
            this.checkBoxB_Create.UseVisualStyleBackColor = true;
            this.checkBoxB_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxB_CheckedChanged);
            // 
            // checkBoxKN_Create
            // 
            this.checkBoxKN_Create.AutoSize = true;
            this.checkBoxKN_Create.Enabled = false;
            this.checkBoxKN_Create.Location = new System.Drawing.Point(160, 78);
            this.checkBoxKN_Create.Name = "checkBoxKN_Create";
            this.checkBoxKN_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxKN_Create.TabIndex = 19;
            this.checkBoxKN_Create.Text = "Create";
            this.checkBoxKN_Create.UseVisualStyleBackColor = true;
            this.checkBoxKN_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxKN_CheckedChanged);
            // 
            // checkBoxPG_Create
            // 
            this.checkBoxPG_Create.AutoSize = true;
            this.checkBoxPG_Create.Enabled = false;
            this.checkBoxPG_Create.Location = new System.Drawing.Point(160, 17);
            this.checkBoxPG_Create.Name = "checkBoxPG_Create";
            this.checkBoxPG_Create.Size = new System.Drawing.Size(57, 17);
            this.checkBoxPG_Create.TabIndex = 11;
            this.checkBoxPG_Create.Text = "Create";
            this.checkBoxPG_Create.UseVisualStyleBackColor = true;
            this.checkBoxPG_Create.CheckedChanged += new System.EventHandler(this.permissionsCheckBoxPG_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 102);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(69, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Style Guides:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 38);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(48, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Projects:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 58);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Project Settings:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 125);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(50, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Bindings:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 80);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(54, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Keynotes:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Project Groups:";
            // 
            // comboBoxGroup
            // 
            this.comboBoxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGroup.Enabled = false;
            this.comboBoxGroup.FormattingEnabled = true;
            this.comboBoxGroup.Location = new System.Drawing.Point(8, 102);
            this.comboBoxGroup.Name = "comboBoxGroup";
            this.comboBoxGroup.Size = new System.Drawing.Size(213, 21);
            this.comboBoxGroup.TabIndex = 6;
            this.comboBoxGroup.SelectedIndexChanged += new System.EventHandler(this.comboBoxGroup_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "&Member of Group:";
            // 
            // comboBoxUser
            // 
            this.comboBoxUser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUser.Enabled = false;
            this.comboBoxUser.FormattingEnabled = true;
            this.comboBoxUser.Location = new System.Drawing.Point(232, 102);
            this.comboBoxUser.Name = "comboBoxUser";
            this.comboBoxUser.Size = new System.Drawing.Size(213, 21);
            this.comboBoxUser.TabIndex = 9;
            this.comboBoxUser.SelectedIndexChanged += new System.EventHandler(this.comboBoxUser_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(228, 85);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "&User:";
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new System.Drawing.Point(232, 27);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new System.Drawing.Size(75, 25);
            this.buttonLogin.TabIndex = 3;
            this.buttonLogin.Text = "&Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            // 
            // checkBoxDisablePermissions
            // 
            this.checkBoxDisablePermissions.AutoSize = true;
            this.checkBoxDisablePermissions.Checked = true;
            this.checkBoxDisablePermissions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDisablePermissions.Location = new System.Drawing.Point(322, 58);
            this.checkBoxDisablePermissions.Name = "checkBoxDisablePermissions";
            this.checkBoxDisablePermissions.Size = new System.Drawing.Size(122, 17);
            this.checkBoxDisablePermissions.TabIndex = 5;
            this.checkBoxDisablePermissions.Text = "&Disable Permissions ";
            this.checkBoxDisablePermissions.UseVisualStyleBackColor = true;
            this.checkBoxDisablePermissions.CheckedChanged += new System.EventHandler(this.checkBoxDisablePermissions_CheckedChanged);
            // 
            // checkBoxRememberMe
            // 
            this.checkBoxRememberMe.AutoSize = true;
            this.checkBoxRememberMe.Enabled = false;
            this.checkBoxRememberMe.Location = new System.Drawing.Point(8, 58);
            this.checkBoxRememberMe.Name = "checkBoxRememberMe";
            this.checkBoxRememberMe.Size = new System.Drawing.Size(94, 17);
            this.checkBoxRememberMe.TabIndex = 4;
            this.checkBoxRememberMe.Text = "&Remember me";
            this.checkBoxRememberMe.UseVisualStyleBackColor = true;
            // 
            // textBoxLogin
            // 
            this.textBoxLogin.Enabled = false;
            this.textBoxLogin.Location = new System.Drawing.Point(85, 5);
            this.textBoxLogin.Name = "textBoxLogin";
            this.textBoxLogin.Size = new System.Drawing.Size(139, 20);
            this.textBoxLogin.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "&Password:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "&Login:";
            // 
            // separator3
            // 
            this.separator3.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator3.AutoSize = true;
            this.separator3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.separator3.Location = new System.Drawing.Point(6, 81);
            this.separator3.Margin = new System.Windows.Forms.Padding(4);
            this.separator3.Name = "separator3";
            this.separator3.Size = new System.Drawing.Size(143, 2);
            this.separator3.TabIndex = 12;
            this.separator3.TabStop = false;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Enabled = false;
            this.buttonUpdate.Location = new System.Drawing.Point(283, 369);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 23);
            this.buttonUpdate.TabIndex = 32;
            this.buttonUpdate.Text = "&Apply";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // backgroundWorkerGetLatestVersionInfo
            // 
            this.backgroundWorkerGetLatestVersionInfo.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerGetLatestVersionInfo_DoWork);
            this.backgroundWorkerGetLatestVersionInfo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerGetLatestVersionInfo_RunWorkerCompleted);
            // 
            // LicenseEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(465, 399);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonUpdate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseEntryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "e-SPECS Licensing and Permissions";
            this.Load += new System.EventHandler(this.LicenseEntryForm_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageLicensing.ResumeLayout(false);
            this.tabPageLicensing.PerformLayout();
            this.tabPageUserRights.ResumeLayout(false);
            this.tabPageUserRights.PerformLayout();
            this.groupBoxpermissions.ResumeLayout(false);
            this.groupBoxpermissions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button buttonClose;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRegisterEspecs;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRegisterMasterSpec;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageLicensing;
        private System.Windows.Forms.Label labelCompanyName;
        private System.Windows.Forms.Label labelMasterSpecStatus;
        private System.Windows.Forms.Label labelEspecsSerial;
        private System.Windows.Forms.Label labelEspecsStatus;
        private System.Windows.Forms.Label labelMasterSpecSerial;
        private Belmebex.Base.Controls.Separator separator2;
        private System.Windows.Forms.TextBox textBoxESPECSSerialNum;
        private System.Windows.Forms.TextBox textBoxMSSerialNum;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.TextBox textBoxCompanyName;
        private System.Windows.Forms.Button buttonLicenseMasterSpec;
        private System.Windows.Forms.Button buttonLicenseEspecs;
        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.TabPage tabPageUserRights;
        private System.Windows.Forms.Button buttonUpdate;
        public System.Windows.Forms.CheckBox checkBoxDisablePermissions;
        public System.Windows.Forms.CheckBox checkBoxRememberMe;
        public System.Windows.Forms.TextBox textBoxLogin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private Belmebex.Base.Controls.Separator separator3;
        private System.Windows.Forms.GroupBox groupBoxpermissions;
        private System.Windows.Forms.ComboBox comboBoxGroup;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBoxUser;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonLogin;
        private System.Windows.Forms.Button buttonEditGroup;
        public System.Windows.Forms.MaskedTextBox maskedTextBoxPassword;
        private System.Windows.Forms.CheckBox checkBoxPG_Modify;
        private System.Windows.Forms.CheckBox checkBoxPG_Delete;
        private System.Windows.Forms.CheckBox checkBoxPG_Create;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxB_All;
        private System.Windows.Forms.CheckBox checkBoxSG_All;
        private System.Windows.Forms.CheckBox checkBoxKN_All;
        private System.Windows.Forms.CheckBox checkBoxPG_All;
        private System.Windows.Forms.CheckBox checkBoxB_Modify;
        private System.Windows.Forms.CheckBox checkBoxSG_Modify;
        private System.Windows.Forms.CheckBox checkBoxPS_Modify;
        private System.Windows.Forms.CheckBox checkBoxKN_Modify;
        private System.Windows.Forms.CheckBox checkBoxB_Delete;
        private System.Windows.Forms.CheckBox checkBoxSG_Delete;
        private System.Windows.Forms.CheckBox checkBoxKN_Delete;
        private System.Windows.Forms.CheckBox checkBoxSG_Create;
        private System.Windows.Forms.CheckBox checkBoxB_Create;
        private System.Windows.Forms.CheckBox checkBoxKN_Create;
        private System.Windows.Forms.Button buttonOfficeMasterList;
        private System.Windows.Forms.CheckBox checkBoxP_All;
        private System.Windows.Forms.CheckBox checkBoxPS_All;
        private System.Windows.Forms.CheckBox checkBoxP_Modify;
        private System.Windows.Forms.CheckBox checkBoxP_Delete;
        private System.Windows.Forms.CheckBox checkBoxPS_Delete;
        private System.Windows.Forms.CheckBox checkBoxP_Create;
        private System.Windows.Forms.CheckBox checkBoxPS_Create;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonHelp;
        private System.ComponentModel.BackgroundWorker backgroundWorkerGetLatestVersionInfo;
        private System.Windows.Forms.Label labelVersionCheck;
        private System.Windows.Forms.LinkLabel linkLabelLatestVersion;
    }
}
