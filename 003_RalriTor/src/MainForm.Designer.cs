namespace RalriTor
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.StatusStrip ALBETRAStatusStrip;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ALBETRAStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ALBETRAStripStatusConLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ALBETRAConDataStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ModBusMaster_TabControl = new System.Windows.Forms.TabControl();
            this.SettingstabPage = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ddl_TableName = new System.Windows.Forms.ComboBox();
            this.label39 = new System.Windows.Forms.Label();
            this.RB_MySql = new System.Windows.Forms.RadioButton();
            this.RB_SqlLite = new System.Windows.Forms.RadioButton();
            this.btn_Test_Con = new System.Windows.Forms.Button();
            this.btn_StartStop_LogDB = new System.Windows.Forms.Button();
            this.btn_Truncate = new System.Windows.Forms.Button();
            this.label38 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.ConString_txt = new System.Windows.Forms.TextBox();
            this.btn_Build_DB = new System.Windows.Forms.Button();
            this.label37 = new System.Windows.Forms.Label();
            this.LogTimeDB_txt = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.BrowserLogFolder_txt = new System.Windows.Forms.TextBox();
            this.btn_SelectLocation = new System.Windows.Forms.Button();
            this.btn_StartStop_Log = new System.Windows.Forms.Button();
            this.label33 = new System.Windows.Forms.Label();
            this.LogTime_txt = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.ConnectionType_ddl = new System.Windows.Forms.ComboBox();
            this.label32 = new System.Windows.Forms.Label();
            this.Serial_Settings_Group = new System.Windows.Forms.GroupBox();
            this.Stop_Bits_ddl = new System.Windows.Forms.ComboBox();
            this.Parity_ddl = new System.Windows.Forms.ComboBox();
            this.Data_Bits_ddl = new System.Windows.Forms.ComboBox();
            this.Baud_Rate_ddl = new System.Windows.Forms.ComboBox();
            this.label30 = new System.Windows.Forms.Label();
            this.COM_Name_ddl = new System.Windows.Forms.ComboBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.TCP_Settings_Group = new System.Windows.Forms.GroupBox();
            this.IP_Address_txt = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.RB_IPV6 = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.RB_IPV4 = new System.Windows.Forms.RadioButton();
            this.Connect_Timeout_txt = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.Server_Port_txt = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.Connection_ddl = new System.Windows.Forms.ComboBox();
            this.label25 = new System.Windows.Forms.Label();
            this.RTU_Settings_Group = new System.Windows.Forms.GroupBox();
            this.label26 = new System.Windows.Forms.Label();
            this.RB_ASCII = new System.Windows.Forms.RadioButton();
            this.RB_RTU = new System.Windows.Forms.RadioButton();
            this.label24 = new System.Windows.Forms.Label();
            this.ResponseTimeout_txt = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.Delay_Between_Polls_txt = new System.Windows.Forms.TextBox();
            this.MasterGroup = new System.Windows.Forms.GroupBox();
            this.label22 = new System.Windows.Forms.Label();
            this.RB_HEX = new System.Windows.Forms.RadioButton();
            this.RB_DEC = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.Quantity_txt = new System.Windows.Forms.TextBox();
            this.btn_Apply_RW_Cycle = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.ScanRate_txt = new System.Windows.Forms.TextBox();
            this.CB_PLC_Address = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.Address_RW_txt = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SlaveID_txt = new System.Windows.Forms.TextBox();
            this.Functions_R_W_Definition = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.MonitoringtabPage = new System.Windows.Forms.TabPage();
            this.btn_Import_fromCSV = new System.Windows.Forms.Button();
            this.btn_ExportDataToCSV = new System.Windows.Forms.Button();
            this.CB_Auto_Update_Mon = new System.Windows.Forms.CheckBox();
            this.GeneralFormat_ddl = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.MonitoringGridView = new System.Windows.Forms.DataGridView();
            this.Address_col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Name_col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Format_col = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.RawValue_col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value_col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WriteMode_col = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.WriteValue_col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Log_column = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.AbouttabPage = new System.Windows.Forms.TabPage();
            this.Help = new System.Windows.Forms.GroupBox();
            this.PMMrichTextBox = new System.Windows.Forms.RichTextBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btn_Load_xml_file = new System.Windows.Forms.Button();
            this.btn_Save_Com_Setup = new System.Windows.Forms.Button();
            this.ModBus_Master_Console = new System.Windows.Forms.TextBox();
            this.btn_Start_Stop = new System.Windows.Forms.Button();
            this.CB_ShowHex = new System.Windows.Forms.CheckBox();
            this.CB_Always_in_top = new System.Windows.Forms.CheckBox();
            this.GB_CoomunicationTraffic = new System.Windows.Forms.GroupBox();
            this.CB_Stop_On_Error = new System.Windows.Forms.CheckBox();
            this.btn_Log_HEX = new System.Windows.Forms.Button();
            this.btn_Con_Stop_HEX = new System.Windows.Forms.Button();
            this.Com_Traffic_Console = new System.Windows.Forms.TextBox();
            this.CB_TimeStamp = new System.Windows.Forms.CheckBox();
            this.btn_Copy_HEX = new System.Windows.Forms.Button();
            this.btn_Save_HEX = new System.Windows.Forms.Button();
            this.btn_Clear_HEX = new System.Windows.Forms.Button();
            this.btn_Exit_HEX = new System.Windows.Forms.Button();
            this.btn_Clera_MainCon = new System.Windows.Forms.Button();
            this.btn_Save_MainCon = new System.Windows.Forms.Button();
            this.ALBETRA_OpenDialogFile = new System.Windows.Forms.OpenFileDialog();
            this.ALBETRAFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.CSVFileDialog = new System.Windows.Forms.OpenFileDialog();
            ALBETRAStatusStrip = new System.Windows.Forms.StatusStrip();
            ALBETRAStatusStrip.SuspendLayout();
            this.ModBusMaster_TabControl.SuspendLayout();
            this.SettingstabPage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.Serial_Settings_Group.SuspendLayout();
            this.TCP_Settings_Group.SuspendLayout();
            this.RTU_Settings_Group.SuspendLayout();
            this.MasterGroup.SuspendLayout();
            this.MonitoringtabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MonitoringGridView)).BeginInit();
            this.AbouttabPage.SuspendLayout();
            this.Help.SuspendLayout();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.GB_CoomunicationTraffic.SuspendLayout();
            this.SuspendLayout();
            // 
            // ALBETRAStatusStrip
            // 
            ALBETRAStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ALBETRAStripStatusLabel,
            this.ALBETRAStripStatusConLabel,
            this.ALBETRAConDataStripStatusLabel});
            ALBETRAStatusStrip.Location = new System.Drawing.Point(0, 684);
            ALBETRAStatusStrip.Name = "ALBETRAStatusStrip";
            ALBETRAStatusStrip.Size = new System.Drawing.Size(834, 22);
            ALBETRAStatusStrip.SizingGrip = false;
            ALBETRAStatusStrip.TabIndex = 2;
            ALBETRAStatusStrip.Text = "statusStrip1";
            // 
            // ALBETRAStripStatusLabel
            // 
            this.ALBETRAStripStatusLabel.Name = "ALBETRAStripStatusLabel";
            this.ALBETRAStripStatusLabel.Size = new System.Drawing.Size(118, 17);
            this.ALBETRAStripStatusLabel.Text = "toolStripStatusLabel1";
            // 
            // ALBETRAStripStatusConLabel
            // 
            this.ALBETRAStripStatusConLabel.ForeColor = System.Drawing.Color.Red;
            this.ALBETRAStripStatusConLabel.Name = "ALBETRAStripStatusConLabel";
            this.ALBETRAStripStatusConLabel.Padding = new System.Windows.Forms.Padding(300, 0, 0, 0);
            this.ALBETRAStripStatusConLabel.Size = new System.Drawing.Size(379, 17);
            this.ALBETRAStripStatusConLabel.Text = "Disconnected";
            this.ALBETRAStripStatusConLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ALBETRAConDataStripStatusLabel
            // 
            this.ALBETRAConDataStripStatusLabel.Name = "ALBETRAConDataStripStatusLabel";
            this.ALBETRAConDataStripStatusLabel.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.ALBETRAConDataStripStatusLabel.Size = new System.Drawing.Size(50, 17);
            // 
            // ModBusMaster_TabControl
            // 
            this.ModBusMaster_TabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.ModBusMaster_TabControl.Controls.Add(this.SettingstabPage);
            this.ModBusMaster_TabControl.Controls.Add(this.MonitoringtabPage);
            this.ModBusMaster_TabControl.Controls.Add(this.AbouttabPage);
            this.ModBusMaster_TabControl.Location = new System.Drawing.Point(12, 12);
            this.ModBusMaster_TabControl.Name = "ModBusMaster_TabControl";
            this.ModBusMaster_TabControl.SelectedIndex = 0;
            this.ModBusMaster_TabControl.Size = new System.Drawing.Size(823, 451);
            this.ModBusMaster_TabControl.TabIndex = 0;
            // 
            // SettingstabPage
            // 
            this.SettingstabPage.BackColor = System.Drawing.SystemColors.Control;
            this.SettingstabPage.Controls.Add(this.groupBox2);
            this.SettingstabPage.Controls.Add(this.groupBox1);
            this.SettingstabPage.Controls.Add(this.groupBox4);
            this.SettingstabPage.Controls.Add(this.MasterGroup);
            this.SettingstabPage.Location = new System.Drawing.Point(4, 27);
            this.SettingstabPage.Name = "SettingstabPage";
            this.SettingstabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SettingstabPage.Size = new System.Drawing.Size(815, 420);
            this.SettingstabPage.TabIndex = 0;
            this.SettingstabPage.Text = "Settings";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ddl_TableName);
            this.groupBox2.Controls.Add(this.label39);
            this.groupBox2.Controls.Add(this.RB_MySql);
            this.groupBox2.Controls.Add(this.RB_SqlLite);
            this.groupBox2.Controls.Add(this.btn_Test_Con);
            this.groupBox2.Controls.Add(this.btn_StartStop_LogDB);
            this.groupBox2.Controls.Add(this.btn_Truncate);
            this.groupBox2.Controls.Add(this.label38);
            this.groupBox2.Controls.Add(this.label35);
            this.groupBox2.Controls.Add(this.label36);
            this.groupBox2.Controls.Add(this.ConString_txt);
            this.groupBox2.Controls.Add(this.btn_Build_DB);
            this.groupBox2.Controls.Add(this.label37);
            this.groupBox2.Controls.Add(this.LogTimeDB_txt);
            this.groupBox2.Location = new System.Drawing.Point(532, 155);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(277, 258);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Log To DataBase";
            // 
            // ddl_TableName
            // 
            this.ddl_TableName.FormattingEnabled = true;
            this.ddl_TableName.Items.AddRange(new object[] {
            "pmmlog_read",
            "pmmlog_raw",
            "pmmlog_write"});
            this.ddl_TableName.Location = new System.Drawing.Point(75, 91);
            this.ddl_TableName.Name = "ddl_TableName";
            this.ddl_TableName.Size = new System.Drawing.Size(120, 23);
            this.ddl_TableName.TabIndex = 33;
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(42, 121);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(31, 15);
            this.label39.TabIndex = 32;
            this.label39.Text = "Type";
            // 
            // RB_MySql
            // 
            this.RB_MySql.AutoSize = true;
            this.RB_MySql.Checked = true;
            this.RB_MySql.Location = new System.Drawing.Point(76, 121);
            this.RB_MySql.Name = "RB_MySql";
            this.RB_MySql.Size = new System.Drawing.Size(63, 19);
            this.RB_MySql.TabIndex = 31;
            this.RB_MySql.TabStop = true;
            this.RB_MySql.Text = "MySQL";
            this.RB_MySql.UseVisualStyleBackColor = true;
            // 
            // RB_SqlLite
            // 
            this.RB_SqlLite.AutoSize = true;
            this.RB_SqlLite.Location = new System.Drawing.Point(140, 122);
            this.RB_SqlLite.Name = "RB_SqlLite";
            this.RB_SqlLite.Size = new System.Drawing.Size(56, 19);
            this.RB_SqlLite.TabIndex = 30;
            this.RB_SqlLite.Text = "SQlite";
            this.RB_SqlLite.UseVisualStyleBackColor = true;
            // 
            // btn_Test_Con
            // 
            this.btn_Test_Con.Location = new System.Drawing.Point(210, 89);
            this.btn_Test_Con.Name = "btn_Test_Con";
            this.btn_Test_Con.Size = new System.Drawing.Size(42, 23);
            this.btn_Test_Con.TabIndex = 23;
            this.btn_Test_Con.Text = "Test";
            this.btn_Test_Con.UseVisualStyleBackColor = true;
            this.btn_Test_Con.Click += new System.EventHandler(this.btn_Test_Con_Click);
            // 
            // btn_StartStop_LogDB
            // 
            this.btn_StartStop_LogDB.Location = new System.Drawing.Point(76, 210);
            this.btn_StartStop_LogDB.Name = "btn_StartStop_LogDB";
            this.btn_StartStop_LogDB.Size = new System.Drawing.Size(120, 23);
            this.btn_StartStop_LogDB.TabIndex = 19;
            this.btn_StartStop_LogDB.Text = "Start";
            this.btn_StartStop_LogDB.UseVisualStyleBackColor = true;
            this.btn_StartStop_LogDB.Click += new System.EventHandler(this.btn_StartStop_LogDB_Click);
            // 
            // btn_Truncate
            // 
            this.btn_Truncate.Location = new System.Drawing.Point(75, 179);
            this.btn_Truncate.Name = "btn_Truncate";
            this.btn_Truncate.Size = new System.Drawing.Size(120, 23);
            this.btn_Truncate.TabIndex = 18;
            this.btn_Truncate.Text = "Truncate";
            this.btn_Truncate.UseVisualStyleBackColor = true;
            this.btn_Truncate.Click += new System.EventHandler(this.btn_Truncate_Click);
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(6, 94);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(67, 15);
            this.label38.TabIndex = 17;
            this.label38.Text = "Table name";
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(128, 33);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(23, 15);
            this.label35.TabIndex = 15;
            this.label35.Text = "ms";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(4, 63);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(69, 15);
            this.label36.TabIndex = 14;
            this.label36.Text = "Connection";
            // 
            // ConString_txt
            // 
            this.ConString_txt.Location = new System.Drawing.Point(76, 59);
            this.ConString_txt.Name = "ConString_txt";
            this.ConString_txt.PasswordChar = '*';
            this.ConString_txt.Size = new System.Drawing.Size(176, 23);
            this.ConString_txt.TabIndex = 13;
            this.ConString_txt.Text = "server=localhost;user id=root;password=<password>;database=ALBETRA2001Log";
            // 
            // btn_Build_DB
            // 
            this.btn_Build_DB.Location = new System.Drawing.Point(76, 148);
            this.btn_Build_DB.Name = "btn_Build_DB";
            this.btn_Build_DB.Size = new System.Drawing.Size(120, 23);
            this.btn_Build_DB.TabIndex = 11;
            this.btn_Build_DB.Text = "Build";
            this.btn_Build_DB.UseVisualStyleBackColor = true;
            this.btn_Build_DB.Click += new System.EventHandler(this.btn_Build_DB_Click);
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(17, 32);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(56, 15);
            this.label37.TabIndex = 2;
            this.label37.Text = "Log Time";
            // 
            // LogTimeDB_txt
            // 
            this.LogTimeDB_txt.Location = new System.Drawing.Point(76, 28);
            this.LogTimeDB_txt.Name = "LogTimeDB_txt";
            this.LogTimeDB_txt.Size = new System.Drawing.Size(48, 23);
            this.LogTimeDB_txt.TabIndex = 3;
            this.LogTimeDB_txt.Text = "1000";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label34);
            this.groupBox1.Controls.Add(this.label31);
            this.groupBox1.Controls.Add(this.BrowserLogFolder_txt);
            this.groupBox1.Controls.Add(this.btn_SelectLocation);
            this.groupBox1.Controls.Add(this.btn_StartStop_Log);
            this.groupBox1.Controls.Add(this.label33);
            this.groupBox1.Controls.Add(this.LogTime_txt);
            this.groupBox1.Location = new System.Drawing.Point(531, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(274, 139);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log To File";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(128, 30);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(31, 15);
            this.label34.TabIndex = 15;
            this.label34.Text = "(ms)";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(20, 60);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(52, 15);
            this.label31.TabIndex = 14;
            this.label31.Text = "File path";
            // 
            // BrowserLogFolder_txt
            // 
            this.BrowserLogFolder_txt.Location = new System.Drawing.Point(76, 56);
            this.BrowserLogFolder_txt.Name = "BrowserLogFolder_txt";
            this.BrowserLogFolder_txt.Size = new System.Drawing.Size(155, 23);
            this.BrowserLogFolder_txt.TabIndex = 13;
            this.BrowserLogFolder_txt.Text = "G:\\RalriTor\\RalriTor\\bin\\Debug\\net5.0-windows";
            // 
            // btn_SelectLocation
            // 
            this.btn_SelectLocation.Location = new System.Drawing.Point(229, 55);
            this.btn_SelectLocation.Name = "btn_SelectLocation";
            this.btn_SelectLocation.Size = new System.Drawing.Size(24, 25);
            this.btn_SelectLocation.TabIndex = 12;
            this.btn_SelectLocation.Text = "...";
            this.btn_SelectLocation.UseVisualStyleBackColor = true;
            this.btn_SelectLocation.Click += new System.EventHandler(this.btn_SelectLocation_Click);
            // 
            // btn_StartStop_Log
            // 
            this.btn_StartStop_Log.Location = new System.Drawing.Point(76, 87);
            this.btn_StartStop_Log.Name = "btn_StartStop_Log";
            this.btn_StartStop_Log.Size = new System.Drawing.Size(120, 23);
            this.btn_StartStop_Log.TabIndex = 11;
            this.btn_StartStop_Log.Text = "Start";
            this.btn_StartStop_Log.UseVisualStyleBackColor = true;
            this.btn_StartStop_Log.Click += new System.EventHandler(this.btn_StartStop_Log_Click);
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(17, 28);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(56, 15);
            this.label33.TabIndex = 2;
            this.label33.Text = "Log Time";
            // 
            // LogTime_txt
            // 
            this.LogTime_txt.Location = new System.Drawing.Point(76, 25);
            this.LogTime_txt.Name = "LogTime_txt";
            this.LogTime_txt.Size = new System.Drawing.Size(48, 23);
            this.LogTime_txt.TabIndex = 3;
            this.LogTime_txt.Text = "1000";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ConnectionType_ddl);
            this.groupBox4.Controls.Add(this.label32);
            this.groupBox4.Controls.Add(this.Serial_Settings_Group);
            this.groupBox4.Controls.Add(this.TCP_Settings_Group);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.Connection_ddl);
            this.groupBox4.Controls.Add(this.label25);
            this.groupBox4.Controls.Add(this.RTU_Settings_Group);
            this.groupBox4.Controls.Add(this.label24);
            this.groupBox4.Controls.Add(this.ResponseTimeout_txt);
            this.groupBox4.Controls.Add(this.label23);
            this.groupBox4.Controls.Add(this.Delay_Between_Polls_txt);
            this.groupBox4.Location = new System.Drawing.Point(6, 10);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(262, 404);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Connections";
            // 
            // ConnectionType_ddl
            // 
            this.ConnectionType_ddl.FormattingEnabled = true;
            this.ConnectionType_ddl.Items.AddRange(new object[] {
            "Master",
            "Slave"});
            this.ConnectionType_ddl.Location = new System.Drawing.Point(99, 25);
            this.ConnectionType_ddl.Name = "ConnectionType_ddl";
            this.ConnectionType_ddl.Size = new System.Drawing.Size(120, 23);
            this.ConnectionType_ddl.TabIndex = 32;
            this.ConnectionType_ddl.SelectedIndexChanged += new System.EventHandler(this.ConnectionType_ddl_SelectedIndexChanged);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(27, 28);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(68, 15);
            this.label32.TabIndex = 33;
            this.label32.Text = "Application";
            // 
            // Serial_Settings_Group
            // 
            this.Serial_Settings_Group.Controls.Add(this.Stop_Bits_ddl);
            this.Serial_Settings_Group.Controls.Add(this.Parity_ddl);
            this.Serial_Settings_Group.Controls.Add(this.Data_Bits_ddl);
            this.Serial_Settings_Group.Controls.Add(this.Baud_Rate_ddl);
            this.Serial_Settings_Group.Controls.Add(this.label30);
            this.Serial_Settings_Group.Controls.Add(this.COM_Name_ddl);
            this.Serial_Settings_Group.Controls.Add(this.label29);
            this.Serial_Settings_Group.Controls.Add(this.label28);
            this.Serial_Settings_Group.Controls.Add(this.label15);
            this.Serial_Settings_Group.Controls.Add(this.label14);
            this.Serial_Settings_Group.Location = new System.Drawing.Point(5, 203);
            this.Serial_Settings_Group.Name = "Serial_Settings_Group";
            this.Serial_Settings_Group.Size = new System.Drawing.Size(246, 195);
            this.Serial_Settings_Group.TabIndex = 27;
            this.Serial_Settings_Group.TabStop = false;
            this.Serial_Settings_Group.Text = "Serial Settings";
            // 
            // Stop_Bits_ddl
            // 
            this.Stop_Bits_ddl.FormattingEnabled = true;
            this.Stop_Bits_ddl.Items.AddRange(new object[] {
            "1",
            "2"});
            this.Stop_Bits_ddl.Location = new System.Drawing.Point(99, 158);
            this.Stop_Bits_ddl.Name = "Stop_Bits_ddl";
            this.Stop_Bits_ddl.Size = new System.Drawing.Size(114, 23);
            this.Stop_Bits_ddl.TabIndex = 35;
            // 
            // Parity_ddl
            // 
            this.Parity_ddl.FormattingEnabled = true;
            this.Parity_ddl.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even"});
            this.Parity_ddl.Location = new System.Drawing.Point(99, 126);
            this.Parity_ddl.Name = "Parity_ddl";
            this.Parity_ddl.Size = new System.Drawing.Size(114, 23);
            this.Parity_ddl.TabIndex = 34;
            // 
            // Data_Bits_ddl
            // 
            this.Data_Bits_ddl.FormattingEnabled = true;
            this.Data_Bits_ddl.Items.AddRange(new object[] {
            "7",
            "8"});
            this.Data_Bits_ddl.Location = new System.Drawing.Point(99, 94);
            this.Data_Bits_ddl.Name = "Data_Bits_ddl";
            this.Data_Bits_ddl.Size = new System.Drawing.Size(114, 23);
            this.Data_Bits_ddl.TabIndex = 33;
            // 
            // Baud_Rate_ddl
            // 
            this.Baud_Rate_ddl.FormattingEnabled = true;
            this.Baud_Rate_ddl.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "56000",
            "57600",
            "115200",
            "128000",
            "230400",
            "256000"});
            this.Baud_Rate_ddl.Location = new System.Drawing.Point(99, 62);
            this.Baud_Rate_ddl.Name = "Baud_Rate_ddl";
            this.Baud_Rate_ddl.Size = new System.Drawing.Size(114, 23);
            this.Baud_Rate_ddl.TabIndex = 32;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(47, 163);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(48, 15);
            this.label30.TabIndex = 31;
            this.label30.Text = "Stop Bit";
            // 
            // COM_Name_ddl
            // 
            this.COM_Name_ddl.FormattingEnabled = true;
            this.COM_Name_ddl.Location = new System.Drawing.Point(99, 30);
            this.COM_Name_ddl.Name = "COM_Name_ddl";
            this.COM_Name_ddl.Size = new System.Drawing.Size(114, 23);
            this.COM_Name_ddl.TabIndex = 27;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(58, 131);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(37, 15);
            this.label29.TabIndex = 30;
            this.label29.Text = "Parity";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(42, 99);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(53, 15);
            this.label28.TabIndex = 29;
            this.label28.Text = "Data Bits";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(35, 67);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(60, 15);
            this.label15.TabIndex = 28;
            this.label15.Text = "Baud Rate";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(60, 34);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(35, 15);
            this.label14.TabIndex = 27;
            this.label14.Text = "COM";
            // 
            // TCP_Settings_Group
            // 
            this.TCP_Settings_Group.Controls.Add(this.IP_Address_txt);
            this.TCP_Settings_Group.Controls.Add(this.label27);
            this.TCP_Settings_Group.Controls.Add(this.RB_IPV6);
            this.TCP_Settings_Group.Controls.Add(this.label6);
            this.TCP_Settings_Group.Controls.Add(this.RB_IPV4);
            this.TCP_Settings_Group.Controls.Add(this.Connect_Timeout_txt);
            this.TCP_Settings_Group.Controls.Add(this.label5);
            this.TCP_Settings_Group.Controls.Add(this.Server_Port_txt);
            this.TCP_Settings_Group.Controls.Add(this.label4);
            this.TCP_Settings_Group.Controls.Add(this.label3);
            this.TCP_Settings_Group.Location = new System.Drawing.Point(6, 203);
            this.TCP_Settings_Group.Name = "TCP_Settings_Group";
            this.TCP_Settings_Group.Size = new System.Drawing.Size(246, 195);
            this.TCP_Settings_Group.TabIndex = 5;
            this.TCP_Settings_Group.TabStop = false;
            this.TCP_Settings_Group.Text = "TCP Settings";
            // 
            // IP_Address_txt
            // 
            this.IP_Address_txt.Location = new System.Drawing.Point(93, 26);
            this.IP_Address_txt.Name = "IP_Address_txt";
            this.IP_Address_txt.Size = new System.Drawing.Size(120, 23);
            this.IP_Address_txt.TabIndex = 21;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(51, 129);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(38, 15);
            this.label27.TabIndex = 10;
            this.label27.Text = "Mode";
            // 
            // RB_IPV6
            // 
            this.RB_IPV6.AutoSize = true;
            this.RB_IPV6.Location = new System.Drawing.Point(165, 125);
            this.RB_IPV6.Name = "RB_IPV6";
            this.RB_IPV6.Size = new System.Drawing.Size(48, 19);
            this.RB_IPV6.TabIndex = 9;
            this.RB_IPV6.TabStop = true;
            this.RB_IPV6.Text = "IPV6";
            this.RB_IPV6.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(214, 95);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(31, 15);
            this.label6.TabIndex = 7;
            this.label6.Text = "(ms)";
            // 
            // RB_IPV4
            // 
            this.RB_IPV4.AutoSize = true;
            this.RB_IPV4.Location = new System.Drawing.Point(108, 125);
            this.RB_IPV4.Name = "RB_IPV4";
            this.RB_IPV4.Size = new System.Drawing.Size(48, 19);
            this.RB_IPV4.TabIndex = 8;
            this.RB_IPV4.TabStop = true;
            this.RB_IPV4.Text = "IPV4";
            this.RB_IPV4.UseVisualStyleBackColor = true;
            // 
            // Connect_Timeout_txt
            // 
            this.Connect_Timeout_txt.Location = new System.Drawing.Point(93, 90);
            this.Connect_Timeout_txt.Name = "Connect_Timeout_txt";
            this.Connect_Timeout_txt.Size = new System.Drawing.Size(120, 23);
            this.Connect_Timeout_txt.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 94);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 15);
            this.label5.TabIndex = 4;
            this.label5.Text = "Con Timeout";
            // 
            // Server_Port_txt
            // 
            this.Server_Port_txt.Location = new System.Drawing.Point(93, 58);
            this.Server_Port_txt.Name = "Server_Port_txt";
            this.Server_Port_txt.Size = new System.Drawing.Size(120, 23);
            this.Server_Port_txt.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 63);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 15);
            this.label4.TabIndex = 2;
            this.label4.Text = "Server Port";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "IP Address";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(219, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 15);
            this.label2.TabIndex = 25;
            this.label2.Text = "(ms)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(219, 92);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 15);
            this.label1.TabIndex = 23;
            this.label1.Text = "(ms)";
            // 
            // Connection_ddl
            // 
            this.Connection_ddl.FormattingEnabled = true;
            this.Connection_ddl.Items.AddRange(new object[] {
            "Serial Port",
            "ModBus TCP/IP",
            "ModBus UDP/IP",
            "ModBus RTU/ASCII Over TCP/IP",
            "ModBus RTU/ASCII Over UDP/IP"});
            this.Connection_ddl.Location = new System.Drawing.Point(99, 56);
            this.Connection_ddl.Name = "Connection_ddl";
            this.Connection_ddl.Size = new System.Drawing.Size(120, 23);
            this.Connection_ddl.TabIndex = 0;
            this.Connection_ddl.SelectedIndexChanged += new System.EventHandler(this.Connection_ddl_SelectedIndexChanged);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(31, 122);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(64, 15);
            this.label25.TabIndex = 27;
            this.label25.Text = "Polls Delay";
            // 
            // RTU_Settings_Group
            // 
            this.RTU_Settings_Group.Controls.Add(this.label26);
            this.RTU_Settings_Group.Controls.Add(this.RB_ASCII);
            this.RTU_Settings_Group.Controls.Add(this.RB_RTU);
            this.RTU_Settings_Group.Location = new System.Drawing.Point(6, 147);
            this.RTU_Settings_Group.Name = "RTU_Settings_Group";
            this.RTU_Settings_Group.Size = new System.Drawing.Size(246, 55);
            this.RTU_Settings_Group.TabIndex = 1;
            this.RTU_Settings_Group.TabStop = false;
            this.RTU_Settings_Group.Text = "RTU Settings";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(57, 24);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(38, 15);
            this.label26.TabIndex = 8;
            this.label26.Text = "Mode";
            // 
            // RB_ASCII
            // 
            this.RB_ASCII.AutoSize = true;
            this.RB_ASCII.Location = new System.Drawing.Point(159, 22);
            this.RB_ASCII.Name = "RB_ASCII";
            this.RB_ASCII.Size = new System.Drawing.Size(53, 19);
            this.RB_ASCII.TabIndex = 1;
            this.RB_ASCII.Text = "ASCII";
            this.RB_ASCII.UseVisualStyleBackColor = true;
            // 
            // RB_RTU
            // 
            this.RB_RTU.AutoSize = true;
            this.RB_RTU.Checked = true;
            this.RB_RTU.Location = new System.Drawing.Point(108, 22);
            this.RB_RTU.Name = "RB_RTU";
            this.RB_RTU.Size = new System.Drawing.Size(45, 19);
            this.RB_RTU.TabIndex = 0;
            this.RB_RTU.TabStop = true;
            this.RB_RTU.Text = "RTU";
            this.RB_RTU.UseVisualStyleBackColor = true;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(44, 91);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(51, 15);
            this.label24.TabIndex = 26;
            this.label24.Text = "Timeout";
            // 
            // ResponseTimeout_txt
            // 
            this.ResponseTimeout_txt.Location = new System.Drawing.Point(99, 87);
            this.ResponseTimeout_txt.Name = "ResponseTimeout_txt";
            this.ResponseTimeout_txt.Size = new System.Drawing.Size(120, 23);
            this.ResponseTimeout_txt.TabIndex = 22;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(55, 60);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(40, 15);
            this.label23.TabIndex = 3;
            this.label23.Text = "Media";
            // 
            // Delay_Between_Polls_txt
            // 
            this.Delay_Between_Polls_txt.Location = new System.Drawing.Point(99, 118);
            this.Delay_Between_Polls_txt.Name = "Delay_Between_Polls_txt";
            this.Delay_Between_Polls_txt.Size = new System.Drawing.Size(120, 23);
            this.Delay_Between_Polls_txt.TabIndex = 24;
            // 
            // MasterGroup
            // 
            this.MasterGroup.Controls.Add(this.label22);
            this.MasterGroup.Controls.Add(this.RB_HEX);
            this.MasterGroup.Controls.Add(this.RB_DEC);
            this.MasterGroup.Controls.Add(this.label11);
            this.MasterGroup.Controls.Add(this.Quantity_txt);
            this.MasterGroup.Controls.Add(this.btn_Apply_RW_Cycle);
            this.MasterGroup.Controls.Add(this.label12);
            this.MasterGroup.Controls.Add(this.ScanRate_txt);
            this.MasterGroup.Controls.Add(this.CB_PLC_Address);
            this.MasterGroup.Controls.Add(this.label13);
            this.MasterGroup.Controls.Add(this.Address_RW_txt);
            this.MasterGroup.Controls.Add(this.label9);
            this.MasterGroup.Controls.Add(this.label7);
            this.MasterGroup.Controls.Add(this.SlaveID_txt);
            this.MasterGroup.Controls.Add(this.Functions_R_W_Definition);
            this.MasterGroup.Controls.Add(this.label8);
            this.MasterGroup.Location = new System.Drawing.Point(274, 10);
            this.MasterGroup.Name = "MasterGroup";
            this.MasterGroup.Size = new System.Drawing.Size(251, 404);
            this.MasterGroup.TabIndex = 1;
            this.MasterGroup.TabStop = false;
            this.MasterGroup.Text = "Read/Write Cycle";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(39, 187);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(38, 15);
            this.label22.TabIndex = 26;
            this.label22.Text = "Mode";
            // 
            // RB_HEX
            // 
            this.RB_HEX.AutoSize = true;
            this.RB_HEX.Location = new System.Drawing.Point(148, 185);
            this.RB_HEX.Name = "RB_HEX";
            this.RB_HEX.Size = new System.Drawing.Size(47, 19);
            this.RB_HEX.TabIndex = 25;
            this.RB_HEX.Text = "HEX";
            this.RB_HEX.UseVisualStyleBackColor = true;
            // 
            // RB_DEC
            // 
            this.RB_DEC.AutoSize = true;
            this.RB_DEC.Checked = true;
            this.RB_DEC.Location = new System.Drawing.Point(81, 185);
            this.RB_DEC.Name = "RB_DEC";
            this.RB_DEC.Size = new System.Drawing.Size(47, 19);
            this.RB_DEC.TabIndex = 24;
            this.RB_DEC.TabStop = true;
            this.RB_DEC.Text = "DEC";
            this.RB_DEC.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(24, 122);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 15);
            this.label11.TabIndex = 22;
            this.label11.Text = "Quantity";
            // 
            // Quantity_txt
            // 
            this.Quantity_txt.Location = new System.Drawing.Point(81, 118);
            this.Quantity_txt.Name = "Quantity_txt";
            this.Quantity_txt.Size = new System.Drawing.Size(120, 23);
            this.Quantity_txt.TabIndex = 23;
            this.Quantity_txt.TextChanged += new System.EventHandler(this.Quantity_txt_TextChanged);
            // 
            // btn_Apply_RW_Cycle
            // 
            this.btn_Apply_RW_Cycle.Location = new System.Drawing.Point(81, 243);
            this.btn_Apply_RW_Cycle.Name = "btn_Apply_RW_Cycle";
            this.btn_Apply_RW_Cycle.Size = new System.Drawing.Size(120, 23);
            this.btn_Apply_RW_Cycle.TabIndex = 21;
            this.btn_Apply_RW_Cycle.Text = "Apply";
            this.btn_Apply_RW_Cycle.UseVisualStyleBackColor = true;
            this.btn_Apply_RW_Cycle.Click += new System.EventHandler(this.btn_Apply_RW_Cycle_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(204, 153);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(31, 15);
            this.label12.TabIndex = 13;
            this.label12.Text = "(ms)";
            // 
            // ScanRate_txt
            // 
            this.ScanRate_txt.Location = new System.Drawing.Point(81, 149);
            this.ScanRate_txt.Name = "ScanRate_txt";
            this.ScanRate_txt.Size = new System.Drawing.Size(120, 23);
            this.ScanRate_txt.TabIndex = 12;
            // 
            // CB_PLC_Address
            // 
            this.CB_PLC_Address.AutoSize = true;
            this.CB_PLC_Address.Location = new System.Drawing.Point(81, 218);
            this.CB_PLC_Address.Name = "CB_PLC_Address";
            this.CB_PLC_Address.Size = new System.Drawing.Size(136, 19);
            this.CB_PLC_Address.TabIndex = 18;
            this.CB_PLC_Address.Text = "PLC Address (Base 1)";
            this.CB_PLC_Address.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(19, 155);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(58, 15);
            this.label13.TabIndex = 11;
            this.label13.Text = "Scan Rate";
            // 
            // Address_RW_txt
            // 
            this.Address_RW_txt.Location = new System.Drawing.Point(81, 87);
            this.Address_RW_txt.Name = "Address_RW_txt";
            this.Address_RW_txt.Size = new System.Drawing.Size(120, 23);
            this.Address_RW_txt.TabIndex = 6;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(28, 93);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(49, 15);
            this.label9.TabIndex = 5;
            this.label9.Text = "Address";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(29, 28);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(48, 15);
            this.label7.TabIndex = 0;
            this.label7.Text = "Slave ID";
            // 
            // SlaveID_txt
            // 
            this.SlaveID_txt.Location = new System.Drawing.Point(81, 25);
            this.SlaveID_txt.Name = "SlaveID_txt";
            this.SlaveID_txt.Size = new System.Drawing.Size(120, 23);
            this.SlaveID_txt.TabIndex = 1;
            // 
            // Functions_R_W_Definition
            // 
            this.Functions_R_W_Definition.FormattingEnabled = true;
            this.Functions_R_W_Definition.Location = new System.Drawing.Point(81, 56);
            this.Functions_R_W_Definition.Name = "Functions_R_W_Definition";
            this.Functions_R_W_Definition.Size = new System.Drawing.Size(120, 23);
            this.Functions_R_W_Definition.TabIndex = 3;
            this.Functions_R_W_Definition.SelectedIndexChanged += new System.EventHandler(this.Functions_R_W_Definition_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(23, 62);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 15);
            this.label8.TabIndex = 2;
            this.label8.Text = "Function";
            // 
            // MonitoringtabPage
            // 
            this.MonitoringtabPage.BackColor = System.Drawing.SystemColors.Control;
            this.MonitoringtabPage.Controls.Add(this.btn_Import_fromCSV);
            this.MonitoringtabPage.Controls.Add(this.btn_ExportDataToCSV);
            this.MonitoringtabPage.Controls.Add(this.CB_Auto_Update_Mon);
            this.MonitoringtabPage.Controls.Add(this.GeneralFormat_ddl);
            this.MonitoringtabPage.Controls.Add(this.label10);
            this.MonitoringtabPage.Controls.Add(this.MonitoringGridView);
            this.MonitoringtabPage.Location = new System.Drawing.Point(4, 27);
            this.MonitoringtabPage.Name = "MonitoringtabPage";
            this.MonitoringtabPage.Padding = new System.Windows.Forms.Padding(3);
            this.MonitoringtabPage.Size = new System.Drawing.Size(815, 420);
            this.MonitoringtabPage.TabIndex = 1;
            this.MonitoringtabPage.Text = "Monitoring";
            // 
            // btn_Import_fromCSV
            // 
            this.btn_Import_fromCSV.Location = new System.Drawing.Point(577, 19);
            this.btn_Import_fromCSV.Name = "btn_Import_fromCSV";
            this.btn_Import_fromCSV.Size = new System.Drawing.Size(110, 23);
            this.btn_Import_fromCSV.TabIndex = 5;
            this.btn_Import_fromCSV.Text = "Import from CSV";
            this.btn_Import_fromCSV.UseVisualStyleBackColor = true;
            this.btn_Import_fromCSV.Click += new System.EventHandler(this.btn_Import_fromCSV_Click);
            // 
            // btn_ExportDataToCSV
            // 
            this.btn_ExportDataToCSV.Location = new System.Drawing.Point(689, 19);
            this.btn_ExportDataToCSV.Name = "btn_ExportDataToCSV";
            this.btn_ExportDataToCSV.Size = new System.Drawing.Size(110, 23);
            this.btn_ExportDataToCSV.TabIndex = 4;
            this.btn_ExportDataToCSV.Text = "Export to CSV";
            this.btn_ExportDataToCSV.UseVisualStyleBackColor = true;
            this.btn_ExportDataToCSV.Click += new System.EventHandler(this.btn_ExportDataToCSV_Click);
            // 
            // CB_Auto_Update_Mon
            // 
            this.CB_Auto_Update_Mon.AutoSize = true;
            this.CB_Auto_Update_Mon.Checked = true;
            this.CB_Auto_Update_Mon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CB_Auto_Update_Mon.Location = new System.Drawing.Point(239, 19);
            this.CB_Auto_Update_Mon.Name = "CB_Auto_Update_Mon";
            this.CB_Auto_Update_Mon.Size = new System.Drawing.Size(93, 19);
            this.CB_Auto_Update_Mon.TabIndex = 3;
            this.CB_Auto_Update_Mon.Text = "Auto Update";
            this.CB_Auto_Update_Mon.UseVisualStyleBackColor = true;
            // 
            // GeneralFormat_ddl
            // 
            this.GeneralFormat_ddl.FormattingEnabled = true;
            this.GeneralFormat_ddl.Items.AddRange(new object[] {
            "Signed",
            "Unsigned",
            "HEX-ASCII",
            "Binary",
            "Long AB CD",
            "Long CD AB",
            "Long BA DC",
            "Long DC BA",
            "Float AB CD",
            "Float CD AB",
            "Float BA DC",
            "Float DC BA",
            "Double AB CD EF GH",
            "Double GH EF CD AB",
            "Double BA DC FE HG",
            "Double HG FE DC BA"});
            this.GeneralFormat_ddl.Location = new System.Drawing.Point(100, 19);
            this.GeneralFormat_ddl.Name = "GeneralFormat_ddl";
            this.GeneralFormat_ddl.Size = new System.Drawing.Size(121, 23);
            this.GeneralFormat_ddl.TabIndex = 2;
            this.GeneralFormat_ddl.SelectedIndexChanged += new System.EventHandler(this.GeneralFormat_ddl_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 23);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(88, 15);
            this.label10.TabIndex = 1;
            this.label10.Text = "General Format";
            // 
            // MonitoringGridView
            // 
            this.MonitoringGridView.AllowUserToAddRows = false;
            this.MonitoringGridView.AllowUserToDeleteRows = false;
            this.MonitoringGridView.AllowUserToResizeColumns = false;
            this.MonitoringGridView.AllowUserToResizeRows = false;
            this.MonitoringGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
            this.MonitoringGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MonitoringGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Address_col,
            this.Name_col,
            this.Format_col,
            this.RawValue_col,
            this.Value_col,
            this.WriteMode_col,
            this.WriteValue_col,
            this.Log_column});
            this.MonitoringGridView.Location = new System.Drawing.Point(12, 55);
            this.MonitoringGridView.Name = "MonitoringGridView";
            this.MonitoringGridView.RowHeadersWidth = 60;
            this.MonitoringGridView.RowTemplate.Height = 25;
            this.MonitoringGridView.Size = new System.Drawing.Size(790, 362);
            this.MonitoringGridView.TabIndex = 0;
            this.MonitoringGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.MonitoringGridView_CellEndEdit);
            // 
            // Address_col
            // 
            this.Address_col.HeaderText = "Address";
            this.Address_col.Name = "Address_col";
            this.Address_col.ReadOnly = true;
            this.Address_col.Width = 60;
            // 
            // Name_col
            // 
            this.Name_col.HeaderText = "Name";
            this.Name_col.Name = "Name_col";
            this.Name_col.Width = 90;
            // 
            // Format_col
            // 
            this.Format_col.HeaderText = "Format";
            this.Format_col.Items.AddRange(new object[] {
            "Signed",
            "Unsigned",
            "HEX-ASCII",
            "Binary",
            "Long AB CD",
            "Long CD AB",
            "Long BA DC",
            "Long DC BA",
            "Float AB CD",
            "Float CD AB",
            "Float BA DC",
            "Float DC BA",
            "Double AB CD EF GH",
            "Double GH EF CD AB",
            "Double BA DC FE HG",
            "Double HG FE DC BA"});
            this.Format_col.Name = "Format_col";
            this.Format_col.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Format_col.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // RawValue_col
            // 
            this.RawValue_col.HeaderText = "Raw Value";
            this.RawValue_col.Name = "RawValue_col";
            this.RawValue_col.ReadOnly = true;
            // 
            // Value_col
            // 
            this.Value_col.HeaderText = "ReadValue";
            this.Value_col.Name = "Value_col";
            this.Value_col.ReadOnly = true;
            this.Value_col.Width = 130;
            // 
            // WriteMode_col
            // 
            this.WriteMode_col.HeaderText = "WritMode";
            this.WriteMode_col.Items.AddRange(new object[] {
            "Write",
            "Write Force"});
            this.WriteMode_col.Name = "WriteMode_col";
            this.WriteMode_col.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.WriteMode_col.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.WriteMode_col.Width = 80;
            // 
            // WriteValue_col
            // 
            this.WriteValue_col.HeaderText = "WriteValue";
            this.WriteValue_col.Name = "WriteValue_col";
            this.WriteValue_col.Width = 80;
            // 
            // Log_column
            // 
            this.Log_column.HeaderText = "Log";
            this.Log_column.Items.AddRange(new object[] {
            "False",
            "True"});
            this.Log_column.Name = "Log_column";
            this.Log_column.Width = 60;
            // 
            // AbouttabPage
            // 
            this.AbouttabPage.BackColor = System.Drawing.SystemColors.Control;
            this.AbouttabPage.Controls.Add(this.Help);
            this.AbouttabPage.Controls.Add(this.groupBox12);
            this.AbouttabPage.Controls.Add(this.groupBox11);
            this.AbouttabPage.Location = new System.Drawing.Point(4, 27);
            this.AbouttabPage.Name = "AbouttabPage";
            this.AbouttabPage.Size = new System.Drawing.Size(815, 420);
            this.AbouttabPage.TabIndex = 2;
            this.AbouttabPage.Text = "About";
            // 
            // Help
            // 
            this.Help.Controls.Add(this.PMMrichTextBox);
            this.Help.Location = new System.Drawing.Point(276, 10);
            this.Help.Name = "Help";
            this.Help.Size = new System.Drawing.Size(523, 407);
            this.Help.TabIndex = 9;
            this.Help.TabStop = false;
            this.Help.Text = "Help";
            // 
            // PMMrichTextBox
            // 
            this.PMMrichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PMMrichTextBox.Location = new System.Drawing.Point(18, 23);
            this.PMMrichTextBox.Name = "PMMrichTextBox";
            this.PMMrichTextBox.Size = new System.Drawing.Size(490, 378);
            this.PMMrichTextBox.TabIndex = 0;
            this.PMMrichTextBox.Text = "";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.label18);
            this.groupBox12.Controls.Add(this.label17);
            this.groupBox12.Controls.Add(this.label16);
            this.groupBox12.Controls.Add(this.pictureBox2);
            this.groupBox12.Location = new System.Drawing.Point(3, 200);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(267, 217);
            this.groupBox12.TabIndex = 8;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Licensed To";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label18.ForeColor = System.Drawing.Color.Navy;
            this.label18.Location = new System.Drawing.Point(80, 196);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(96, 15);
            this.label18.TabIndex = 4;
            this.label18.Text = "www.licensee.example";
            this.label18.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.label17.ForeColor = System.Drawing.Color.Navy;
            this.label17.Location = new System.Drawing.Point(62, 181);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(110, 12);
            this.label17.TabIndex = 3;
            this.label17.Text = "SAMPLE CITY 00000,COUNTRY";
            this.label17.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.label16.ForeColor = System.Drawing.Color.Navy;
            this.label16.Location = new System.Drawing.Point(13, 165);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(241, 12);
            this.label16.TabIndex = 2;
            this.label16.Text = "Sample St,Sample Complex Bld. 1,Suite 100";
            this.label16.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(72, 22);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(118, 140);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.label19);
            this.groupBox11.Controls.Add(this.label20);
            this.groupBox11.Controls.Add(this.label21);
            this.groupBox11.Controls.Add(this.pictureBox1);
            this.groupBox11.Location = new System.Drawing.Point(3, 10);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(267, 184);
            this.groupBox11.TabIndex = 0;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Developed By";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.label19.ForeColor = System.Drawing.Color.Teal;
            this.label19.Location = new System.Drawing.Point(92, 167);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(74, 15);
            this.label19.TabIndex = 7;
            this.label19.Text = "developer.example";
            this.label19.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.label20.ForeColor = System.Drawing.Color.Teal;
            this.label20.Location = new System.Drawing.Point(48, 151);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(169, 12);
            this.label20.TabIndex = 6;
            this.label20.Text = "Sample Town,Sample State 00000,COUNTRY";
            this.label20.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font("Segoe UI", 7.5F);
            this.label21.ForeColor = System.Drawing.Color.Teal;
            this.label21.Location = new System.Drawing.Point(48, 137);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(161, 12);
            this.label21.TabIndex = 5;
            this.label21.Text = "100 Sample Road ,suite 1";
            this.label21.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::RalriTor.Properties.Resources.f816ddf2_6375_4814_ae62_24dc5f9870aa;
            this.pictureBox1.Location = new System.Drawing.Point(37, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(186, 94);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // btn_Load_xml_file
            // 
            this.btn_Load_xml_file.Location = new System.Drawing.Point(725, 526);
            this.btn_Load_xml_file.Name = "btn_Load_xml_file";
            this.btn_Load_xml_file.Size = new System.Drawing.Size(100, 23);
            this.btn_Load_xml_file.TabIndex = 9;
            this.btn_Load_xml_file.Text = "Load";
            this.btn_Load_xml_file.UseVisualStyleBackColor = true;
            this.btn_Load_xml_file.Click += new System.EventHandler(this.btn_Load_xml_file_Click);
            // 
            // btn_Save_Com_Setup
            // 
            this.btn_Save_Com_Setup.Location = new System.Drawing.Point(725, 498);
            this.btn_Save_Com_Setup.Name = "btn_Save_Com_Setup";
            this.btn_Save_Com_Setup.Size = new System.Drawing.Size(100, 23);
            this.btn_Save_Com_Setup.TabIndex = 8;
            this.btn_Save_Com_Setup.Text = "Save";
            this.btn_Save_Com_Setup.UseVisualStyleBackColor = true;
            this.btn_Save_Com_Setup.Click += new System.EventHandler(this.btn_Save_Com_Setup_Click_1);
            // 
            // ModBus_Master_Console
            // 
            this.ModBus_Master_Console.BackColor = System.Drawing.SystemColors.InfoText;
            this.ModBus_Master_Console.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ModBus_Master_Console.ForeColor = System.Drawing.Color.Lime;
            this.ModBus_Master_Console.Location = new System.Drawing.Point(16, 469);
            this.ModBus_Master_Console.Multiline = true;
            this.ModBus_Master_Console.Name = "ModBus_Master_Console";
            this.ModBus_Master_Console.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.ModBus_Master_Console.Size = new System.Drawing.Size(699, 202);
            this.ModBus_Master_Console.TabIndex = 1;
            // 
            // btn_Start_Stop
            // 
            this.btn_Start_Stop.Location = new System.Drawing.Point(725, 469);
            this.btn_Start_Stop.Name = "btn_Start_Stop";
            this.btn_Start_Stop.Size = new System.Drawing.Size(100, 24);
            this.btn_Start_Stop.TabIndex = 3;
            this.btn_Start_Stop.Text = "Connect";
            this.btn_Start_Stop.UseVisualStyleBackColor = true;
            this.btn_Start_Stop.Click += new System.EventHandler(this.btn_Start_Stop_Click);
            // 
            // CB_ShowHex
            // 
            this.CB_ShowHex.AutoSize = true;
            this.CB_ShowHex.Location = new System.Drawing.Point(725, 565);
            this.CB_ShowHex.Name = "CB_ShowHex";
            this.CB_ShowHex.Size = new System.Drawing.Size(90, 19);
            this.CB_ShowHex.TabIndex = 4;
            this.CB_ShowHex.Text = "Show Traffic";
            this.CB_ShowHex.UseVisualStyleBackColor = true;
            this.CB_ShowHex.CheckedChanged += new System.EventHandler(this.CB_ShowHex_CheckedChanged);
            // 
            // CB_Always_in_top
            // 
            this.CB_Always_in_top.AutoSize = true;
            this.CB_Always_in_top.Location = new System.Drawing.Point(725, 588);
            this.CB_Always_in_top.Name = "CB_Always_in_top";
            this.CB_Always_in_top.Size = new System.Drawing.Size(104, 19);
            this.CB_Always_in_top.TabIndex = 5;
            this.CB_Always_in_top.Text = "Always On Top";
            this.CB_Always_in_top.UseVisualStyleBackColor = true;
            this.CB_Always_in_top.CheckedChanged += new System.EventHandler(this.CB_Always_in_top_CheckedChanged);
            // 
            // GB_CoomunicationTraffic
            // 
            this.GB_CoomunicationTraffic.Controls.Add(this.CB_Stop_On_Error);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Log_HEX);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Con_Stop_HEX);
            this.GB_CoomunicationTraffic.Controls.Add(this.Com_Traffic_Console);
            this.GB_CoomunicationTraffic.Controls.Add(this.CB_TimeStamp);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Copy_HEX);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Save_HEX);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Clear_HEX);
            this.GB_CoomunicationTraffic.Controls.Add(this.btn_Exit_HEX);
            this.GB_CoomunicationTraffic.Location = new System.Drawing.Point(843, 49);
            this.GB_CoomunicationTraffic.Name = "GB_CoomunicationTraffic";
            this.GB_CoomunicationTraffic.Size = new System.Drawing.Size(431, 622);
            this.GB_CoomunicationTraffic.TabIndex = 0;
            this.GB_CoomunicationTraffic.TabStop = false;
            this.GB_CoomunicationTraffic.Text = "Communication Traffic";
            // 
            // CB_Stop_On_Error
            // 
            this.CB_Stop_On_Error.AutoSize = true;
            this.CB_Stop_On_Error.Location = new System.Drawing.Point(145, 59);
            this.CB_Stop_On_Error.Name = "CB_Stop_On_Error";
            this.CB_Stop_On_Error.Size = new System.Drawing.Size(97, 19);
            this.CB_Stop_On_Error.TabIndex = 11;
            this.CB_Stop_On_Error.Text = "Stop On Error";
            this.CB_Stop_On_Error.UseVisualStyleBackColor = true;
            // 
            // btn_Log_HEX
            // 
            this.btn_Log_HEX.Location = new System.Drawing.Point(340, 23);
            this.btn_Log_HEX.Name = "btn_Log_HEX";
            this.btn_Log_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Log_HEX.TabIndex = 10;
            this.btn_Log_HEX.Text = "Log";
            this.btn_Log_HEX.UseVisualStyleBackColor = true;
            this.btn_Log_HEX.Click += new System.EventHandler(this.btn_Log_HEX_Click_1);
            // 
            // btn_Con_Stop_HEX
            // 
            this.btn_Con_Stop_HEX.Location = new System.Drawing.Point(145, 23);
            this.btn_Con_Stop_HEX.Name = "btn_Con_Stop_HEX";
            this.btn_Con_Stop_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Con_Stop_HEX.TabIndex = 9;
            this.btn_Con_Stop_HEX.Text = "Stop";
            this.btn_Con_Stop_HEX.UseVisualStyleBackColor = true;
            this.btn_Con_Stop_HEX.Click += new System.EventHandler(this.btn_Con_Stop_HEX_Click_1);
            // 
            // Com_Traffic_Console
            // 
            this.Com_Traffic_Console.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Com_Traffic_Console.Location = new System.Drawing.Point(15, 84);
            this.Com_Traffic_Console.Multiline = true;
            this.Com_Traffic_Console.Name = "Com_Traffic_Console";
            this.Com_Traffic_Console.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Com_Traffic_Console.Size = new System.Drawing.Size(400, 526);
            this.Com_Traffic_Console.TabIndex = 8;
            // 
            // CB_TimeStamp
            // 
            this.CB_TimeStamp.AutoSize = true;
            this.CB_TimeStamp.Location = new System.Drawing.Point(15, 59);
            this.CB_TimeStamp.Name = "CB_TimeStamp";
            this.CB_TimeStamp.Size = new System.Drawing.Size(89, 19);
            this.CB_TimeStamp.TabIndex = 7;
            this.CB_TimeStamp.Text = "Time Stamp";
            this.CB_TimeStamp.UseVisualStyleBackColor = true;
            // 
            // btn_Copy_HEX
            // 
            this.btn_Copy_HEX.Location = new System.Drawing.Point(275, 23);
            this.btn_Copy_HEX.Name = "btn_Copy_HEX";
            this.btn_Copy_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Copy_HEX.TabIndex = 4;
            this.btn_Copy_HEX.Text = "Copy";
            this.btn_Copy_HEX.UseVisualStyleBackColor = true;
            this.btn_Copy_HEX.Click += new System.EventHandler(this.btn_Copy_HEX_Click);
            // 
            // btn_Save_HEX
            // 
            this.btn_Save_HEX.Location = new System.Drawing.Point(210, 23);
            this.btn_Save_HEX.Name = "btn_Save_HEX";
            this.btn_Save_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Save_HEX.TabIndex = 3;
            this.btn_Save_HEX.Text = "Save";
            this.btn_Save_HEX.UseVisualStyleBackColor = true;
            this.btn_Save_HEX.Click += new System.EventHandler(this.btn_Save_HEX_Click);
            // 
            // btn_Clear_HEX
            // 
            this.btn_Clear_HEX.Location = new System.Drawing.Point(80, 23);
            this.btn_Clear_HEX.Name = "btn_Clear_HEX";
            this.btn_Clear_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Clear_HEX.TabIndex = 2;
            this.btn_Clear_HEX.Text = "Claer";
            this.btn_Clear_HEX.UseVisualStyleBackColor = true;
            this.btn_Clear_HEX.Click += new System.EventHandler(this.btn_Clear_HEX_Click);
            // 
            // btn_Exit_HEX
            // 
            this.btn_Exit_HEX.Location = new System.Drawing.Point(15, 23);
            this.btn_Exit_HEX.Name = "btn_Exit_HEX";
            this.btn_Exit_HEX.Size = new System.Drawing.Size(65, 23);
            this.btn_Exit_HEX.TabIndex = 0;
            this.btn_Exit_HEX.Text = "Exit";
            this.btn_Exit_HEX.UseVisualStyleBackColor = true;
            this.btn_Exit_HEX.Click += new System.EventHandler(this.btn_Exit_HEX_Click);
            // 
            // btn_Clera_MainCon
            // 
            this.btn_Clera_MainCon.Location = new System.Drawing.Point(725, 619);
            this.btn_Clera_MainCon.Name = "btn_Clera_MainCon";
            this.btn_Clera_MainCon.Size = new System.Drawing.Size(104, 24);
            this.btn_Clera_MainCon.TabIndex = 6;
            this.btn_Clera_MainCon.Text = "Clear Log";
            this.btn_Clera_MainCon.UseVisualStyleBackColor = true;
            this.btn_Clera_MainCon.Click += new System.EventHandler(this.btn_Clear_MainCon_Click);
            // 
            // btn_Save_MainCon
            // 
            this.btn_Save_MainCon.Location = new System.Drawing.Point(725, 647);
            this.btn_Save_MainCon.Name = "btn_Save_MainCon";
            this.btn_Save_MainCon.Size = new System.Drawing.Size(104, 24);
            this.btn_Save_MainCon.TabIndex = 7;
            this.btn_Save_MainCon.Text = "Save Log";
            this.btn_Save_MainCon.UseVisualStyleBackColor = true;
            this.btn_Save_MainCon.Click += new System.EventHandler(this.btn_Save_MainCon_Click);
            // 
            // ALBETRA_OpenDialogFile
            // 
            this.ALBETRA_OpenDialogFile.FileName = "ALBETRAFiles";
            // 
            // CSVFileDialog
            // 
            this.CSVFileDialog.FileName = "CSVFileDialog";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 706);
            this.Controls.Add(this.btn_Load_xml_file);
            this.Controls.Add(this.btn_Save_MainCon);
            this.Controls.Add(this.btn_Clera_MainCon);
            this.Controls.Add(this.btn_Save_Com_Setup);
            this.Controls.Add(this.GB_CoomunicationTraffic);
            this.Controls.Add(this.CB_Always_in_top);
            this.Controls.Add(this.CB_ShowHex);
            this.Controls.Add(this.btn_Start_Stop);
            this.Controls.Add(ALBETRAStatusStrip);
            this.Controls.Add(this.ModBus_Master_Console);
            this.Controls.Add(this.ModBusMaster_TabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "ModBus Master ";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ALBETRAStatusStrip.ResumeLayout(false);
            ALBETRAStatusStrip.PerformLayout();
            this.ModBusMaster_TabControl.ResumeLayout(false);
            this.SettingstabPage.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.Serial_Settings_Group.ResumeLayout(false);
            this.Serial_Settings_Group.PerformLayout();
            this.TCP_Settings_Group.ResumeLayout(false);
            this.TCP_Settings_Group.PerformLayout();
            this.RTU_Settings_Group.ResumeLayout(false);
            this.RTU_Settings_Group.PerformLayout();
            this.MasterGroup.ResumeLayout(false);
            this.MasterGroup.PerformLayout();
            this.MonitoringtabPage.ResumeLayout(false);
            this.MonitoringtabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MonitoringGridView)).EndInit();
            this.AbouttabPage.ResumeLayout(false);
            this.Help.ResumeLayout(false);
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.GB_CoomunicationTraffic.ResumeLayout(false);
            this.GB_CoomunicationTraffic.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStripStatusLabel ALBETRAStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel ALBETRAStripStatusConLabel;
        private System.Windows.Forms.ToolStripStatusLabel ALBETRAConDataStripStatusLabel;
        private System.Windows.Forms.TabControl ModBusMaster_TabControl;
        private System.Windows.Forms.TabPage SettingstabPage;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox ddl_TableName;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.RadioButton RB_MySql;
        private System.Windows.Forms.RadioButton RB_SqlLite;
        private System.Windows.Forms.Button btn_Test_Con;
        private System.Windows.Forms.Button btn_StartStop_LogDB;
        private System.Windows.Forms.Button btn_Truncate;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox ConString_txt;
        private System.Windows.Forms.Button btn_Build_DB;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.TextBox LogTimeDB_txt;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox BrowserLogFolder_txt;
        private System.Windows.Forms.Button btn_SelectLocation;
        private System.Windows.Forms.Button btn_StartStop_Log;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox LogTime_txt;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox ConnectionType_ddl;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.GroupBox Serial_Settings_Group;
        private System.Windows.Forms.ComboBox Stop_Bits_ddl;
        private System.Windows.Forms.ComboBox Parity_ddl;
        private System.Windows.Forms.ComboBox Data_Bits_ddl;
        private System.Windows.Forms.ComboBox Baud_Rate_ddl;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.ComboBox COM_Name_ddl;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox TCP_Settings_Group;
        private System.Windows.Forms.TextBox IP_Address_txt;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.RadioButton RB_IPV6;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton RB_IPV4;
        private System.Windows.Forms.TextBox Connect_Timeout_txt;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox Server_Port_txt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox Connection_ddl;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.GroupBox RTU_Settings_Group;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.RadioButton RB_ASCII;
        private System.Windows.Forms.RadioButton RB_RTU;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox ResponseTimeout_txt;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox Delay_Between_Polls_txt;
        private System.Windows.Forms.GroupBox MasterGroup;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.RadioButton RB_HEX;
        private System.Windows.Forms.RadioButton RB_DEC;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox Quantity_txt;
        private System.Windows.Forms.Button btn_Apply_RW_Cycle;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox ScanRate_txt;
        private System.Windows.Forms.CheckBox CB_PLC_Address;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox Address_RW_txt;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox SlaveID_txt;
        private System.Windows.Forms.ComboBox Functions_R_W_Definition;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage MonitoringtabPage;
        private System.Windows.Forms.Button btn_Import_fromCSV;
        private System.Windows.Forms.Button btn_ExportDataToCSV;
        private System.Windows.Forms.CheckBox CB_Auto_Update_Mon;
        private System.Windows.Forms.ComboBox GeneralFormat_ddl;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.DataGridView MonitoringGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Address_col;
        private System.Windows.Forms.DataGridViewTextBoxColumn Name_col;
        private System.Windows.Forms.DataGridViewComboBoxColumn Format_col;
        private System.Windows.Forms.DataGridViewTextBoxColumn RawValue_col;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value_col;
        private System.Windows.Forms.DataGridViewComboBoxColumn WriteMode_col;
        private System.Windows.Forms.DataGridViewTextBoxColumn WriteValue_col;
        private System.Windows.Forms.DataGridViewComboBoxColumn Log_column;
        private System.Windows.Forms.TabPage AbouttabPage;
        private System.Windows.Forms.GroupBox Help;
        private System.Windows.Forms.RichTextBox PMMrichTextBox;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btn_Load_xml_file;
        private System.Windows.Forms.Button btn_Save_Com_Setup;
        private System.Windows.Forms.TextBox ModBus_Master_Console;
        private System.Windows.Forms.Button btn_Start_Stop;
        private System.Windows.Forms.CheckBox CB_ShowHex;
        private System.Windows.Forms.CheckBox CB_Always_in_top;
        private System.Windows.Forms.GroupBox GB_CoomunicationTraffic;
        private System.Windows.Forms.CheckBox CB_Stop_On_Error;
        private System.Windows.Forms.Button btn_Log_HEX;
        private System.Windows.Forms.Button btn_Con_Stop_HEX;
        private System.Windows.Forms.TextBox Com_Traffic_Console;
        private System.Windows.Forms.CheckBox CB_TimeStamp;
        private System.Windows.Forms.Button btn_Copy_HEX;
        private System.Windows.Forms.Button btn_Save_HEX;
        private System.Windows.Forms.Button btn_Clear_HEX;
        private System.Windows.Forms.Button btn_Exit_HEX;
        private System.Windows.Forms.Button btn_Clera_MainCon;
        private System.Windows.Forms.Button btn_Save_MainCon;
        private System.Windows.Forms.OpenFileDialog ALBETRA_OpenDialogFile;
        private System.Windows.Forms.OpenFileDialog ALBETRAFileDialog;
        private System.Windows.Forms.OpenFileDialog CSVFileDialog;
    }
}
