namespace DevelopTest
{
    partial class Form1
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripCoxUart = new System.Windows.Forms.ToolStripComboBox();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rawViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logDescriptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logAutoSendToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expertSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closePortAfterBurnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsslRXCounter = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslLastRecv = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageCommunication = new System.Windows.Forms.TabPage();
            this.tabPageUpdate = new System.Windows.Forms.TabPage();
            this.tabPageCalibration = new System.Windows.Forms.TabPage();
            this.tabPageService = new System.Windows.Forms.TabPage();
            this.tabPageRudern = new System.Windows.Forms.TabPage();
            this.tabPageRegelung = new System.Windows.Forms.TabPage();
            this.coxBarcode = new System.Windows.Forms.ComboBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.cbxAutoPoll = new System.Windows.Forms.CheckBox();
            this.cbxRecv = new System.Windows.Forms.ComboBox();
            this.btnRecv = new System.Windows.Forms.Button();
            this.btnDevToMCT = new System.Windows.Forms.Button();
            this.lblPacketNr = new System.Windows.Forms.Label();
            this.nudPacketNr = new System.Windows.Forms.NumericUpDown();
            this.btnClosePort = new System.Windows.Forms.Button();
            this.gbExternalDevice = new System.Windows.Forms.GroupBox();
            this.coxAsciiText = new System.Windows.Forms.ComboBox();
            this.btnSendAsciiText = new System.Windows.Forms.Button();
            this.cboxAutoSendAscii = new System.Windows.Forms.CheckBox();
            this.btnScreendump = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.nudRPM = new System.Windows.Forms.NumericUpDown();
            this.hscrollRPM = new System.Windows.Forms.HScrollBar();
            this.label6 = new System.Windows.Forms.Label();
            this.nudPulse = new System.Windows.Forms.NumericUpDown();
            this.nudAddTime = new System.Windows.Forms.NumericUpDown();
            this.btnAddTime = new System.Windows.Forms.Button();
            this.panelUpdateBremse = new System.Windows.Forms.Panel();
            this.cobUpdateBremsFile = new System.Windows.Forms.ComboBox();
            this.btnBrowseUpdateBremsFile = new System.Windows.Forms.Button();
            this.btnStartUpdate = new System.Windows.Forms.Button();
            this.panelUpdateDisplay = new System.Windows.Forms.Panel();
            this.cobUpdateDisplayFile = new System.Windows.Forms.ComboBox();
            this.btnBrowseUpdateDisplayFile = new System.Windows.Forms.Button();
            this.btnUpdateDisplay = new System.Windows.Forms.Button();
            this.lbFlashUpdateStatus = new System.Windows.Forms.Label();
            this.grbFlashExpertSettings = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nudFlashPacketSize = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.nudFlashPacketDelay = new System.Windows.Forms.NumericUpDown();
            this.coxCalibrationFilename = new System.Windows.Forms.ComboBox();
            this.btnBrowseCalibrationfile = new System.Windows.Forms.Button();
            this.rtbCalibration = new System.Windows.Forms.RichTextBox();
            this.btnWriteCalibration = new System.Windows.Forms.Button();
            this.btnSavedCrypted = new System.Windows.Forms.Button();
            this.grbSimulation = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtCalc1Power = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtCalc1RPM = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtCalc1PWM = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtCalc2PWM = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtCalc2RPM = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtCalc2Power = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtServiceBootRevision = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtServiceAppRevision = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtServiceCalibrationName = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtServiceElnerioName = new System.Windows.Forms.TextBox();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.txtServiceSerialNumberHex = new System.Windows.Forms.TextBox();
            this.txtServiceSerialNumberDec = new System.Windows.Forms.TextBox();
            this.btnServiceSaveSerial = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.nudServiceIMax = new System.Windows.Forms.NumericUpDown();
            this.btnServiceTestImax = new System.Windows.Forms.Button();
            this.btnServiceSaveIMax = new System.Windows.Forms.Button();
            this.lblIKorr = new System.Windows.Forms.Label();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.btnServiceTestIKorr = new System.Windows.Forms.Button();
            this.btnServiceIKorrektur = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.coxServiceCalibrationFile = new System.Windows.Forms.TextBox();
            this.btnServiceBrowseCalib = new System.Windows.Forms.Button();
            this.btnServiceWriteCalibration = new System.Windows.Forms.Button();
            this.lblServiceCalibResult = new System.Windows.Forms.Label();
            this.btnServiceRefresh = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvRower = new System.Windows.Forms.DataGridView();
            this.ruderGraph1 = new DevelopCommBrake.RuderGraph();
            this.txtStrokeValues = new System.Windows.Forms.TextBox();
            this.btnRuderstatusStart = new System.Windows.Forms.Button();
            this.btnSaveStrokes = new System.Windows.Forms.Button();
            this.btnLoadStrokes = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.nudRuderBrakelevel = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.nudFreeBrake = new System.Windows.Forms.NumericUpDown();
            this.lblRowerSQL = new System.Windows.Forms.Label();
            this.tBoxRowerSelect = new System.Windows.Forms.TextBox();
            this.cobGraphSelect = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.nud_RowerBremsVal = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.nud_RowerSpeedVal = new System.Windows.Forms.NumericUpDown();
            this.cbxRowerDA_RPM = new System.Windows.Forms.CheckBox();
            this.cbxRowerFreewheel = new System.Windows.Forms.CheckBox();
            this.label_regulationTemperature = new System.Windows.Forms.Label();
            this.nud_regulationTemperature = new System.Windows.Forms.NumericUpDown();
            this.checkBox_regulationEnabled = new System.Windows.Forms.CheckBox();
            this.label22 = new System.Windows.Forms.Label();
            this.nud_regulationPower = new System.Windows.Forms.NumericUpDown();
            this.btn_regulationStart = new System.Windows.Forms.Button();
            this.btn_regulationStop = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.nud_Regulation_pKLow = new System.Windows.Forms.NumericUpDown();
            this.nud_Regulation_iKlow = new System.Windows.Forms.NumericUpDown();
            this.nud_Regulation_dKlow = new System.Windows.Forms.NumericUpDown();
            this.nud_Regulation_pKHigh = new System.Windows.Forms.NumericUpDown();
            this.nud_Regulation_iKHigh = new System.Windows.Forms.NumericUpDown();
            this.nud_Regulation_dKHigh = new System.Windows.Forms.NumericUpDown();
            this.label25 = new System.Windows.Forms.Label();
            this.label_regulation_AuxValues = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label_regulation_ErgoStatus = new System.Windows.Forms.Label();
            this.strokeNumberDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pAvgDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pMaxDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Length_mm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.distanceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rPMavgDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sPMDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pulseCountDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BrakeLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pulseTextDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.dataSetStroke1 = new DevelopCommBrake.DataSetStroke();
            this.tStrokeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer_regulation = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialogFlashBrakeCtrl = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogDisplay = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogCalibration = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogStroke = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogStroke = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialogCalibCrypted = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.nudPacketNr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRPM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPulse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAddTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFlashPacketSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFlashPacketDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudServiceIMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRuderBrakelevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFreeBrake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RowerBremsVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RowerSpeedVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_regulationTemperature)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_regulationPower)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_pKLow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_iKlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_dKlow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_pKHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_iKHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_dKHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetStroke1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tStrokeBindingSource)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageCommunication.SuspendLayout();
            this.tabPageUpdate.SuspendLayout();
            this.tabPageCalibration.SuspendLayout();
            this.tabPageService.SuspendLayout();
            this.tabPageRudern.SuspendLayout();
            this.tabPageRegelung.SuspendLayout();
            this.gbExternalDevice.SuspendLayout();
            this.panelUpdateBremse.SuspendLayout();
            this.panelUpdateDisplay.SuspendLayout();
            this.grbFlashExpertSettings.SuspendLayout();
            this.grbSimulation.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripCoxUart,
            this.optionsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(900, 27);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripCoxUart
            // 
            this.toolStripCoxUart.Name = "toolStripCoxUart";
            this.toolStripCoxUart.Size = new System.Drawing.Size(160, 23);
            this.toolStripCoxUart.ToolTipText = "Port (F5: power simulation, F6: activation)";
            this.toolStripCoxUart.SelectedIndexChanged += new System.EventHandler(this.cbxComPort_SelectedIndexChanged);
            this.toolStripCoxUart.DropDown += new System.EventHandler(this.toolStripCoxUart_DropDown);
            this.toolStripCoxUart.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripCoxUart_KeyDown);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rawViewToolStripMenuItem,
            this.logUpdateToolStripMenuItem,
            this.logDescriptionToolStripMenuItem,
            this.logAutoSendToolStripMenuItem,
            this.expertSettingsToolStripMenuItem,
            this.closePortAfterBurnToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 23);
            this.optionsToolStripMenuItem.Text = "Options";
            // 
            // rawViewToolStripMenuItem
            // 
            this.rawViewToolStripMenuItem.CheckOnClick = true;
            this.rawViewToolStripMenuItem.Name = "rawViewToolStripMenuItem";
            this.rawViewToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.rawViewToolStripMenuItem.Text = "Raw view";
            // 
            // logUpdateToolStripMenuItem
            // 
            this.logUpdateToolStripMenuItem.CheckOnClick = true;
            this.logUpdateToolStripMenuItem.Name = "logUpdateToolStripMenuItem";
            this.logUpdateToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.logUpdateToolStripMenuItem.Text = "Log while updating";
            this.logUpdateToolStripMenuItem.CheckedChanged += new System.EventHandler(this.logUpdateToolStripMenuItem_CheckedChanged);
            // 
            // logDescriptionToolStripMenuItem
            // 
            this.logDescriptionToolStripMenuItem.CheckOnClick = true;
            this.logDescriptionToolStripMenuItem.Name = "logDescriptionToolStripMenuItem";
            this.logDescriptionToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.logDescriptionToolStripMenuItem.Text = "Log descriptions";
            // 
            // logAutoSendToolStripMenuItem
            // 
            this.logAutoSendToolStripMenuItem.CheckOnClick = true;
            this.logAutoSendToolStripMenuItem.Name = "logAutoSendToolStripMenuItem";
            this.logAutoSendToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.logAutoSendToolStripMenuItem.Text = "Log auto send";
            // 
            // expertSettingsToolStripMenuItem
            // 
            this.expertSettingsToolStripMenuItem.CheckOnClick = true;
            this.expertSettingsToolStripMenuItem.Name = "expertSettingsToolStripMenuItem";
            this.expertSettingsToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.expertSettingsToolStripMenuItem.Text = "Expert flash settings";
            this.expertSettingsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.expertSettingsToolStripMenuItem_CheckedChanged);
            // 
            // closePortAfterBurnToolStripMenuItem
            // 
            this.closePortAfterBurnToolStripMenuItem.CheckOnClick = true;
            this.closePortAfterBurnToolStripMenuItem.Name = "closePortAfterBurnToolStripMenuItem";
            this.closePortAfterBurnToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.closePortAfterBurnToolStripMenuItem.Text = "Close port after burn";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslRXCounter,
            this.tsslLastRecv,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 678);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(900, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsslRXCounter
            // 
            this.tsslRXCounter.Name = "tsslRXCounter";
            this.tsslRXCounter.Size = new System.Drawing.Size(40, 17);
            this.tsslRXCounter.Text = "rx=0";
            // 
            // tsslLastRecv
            // 
            this.tsslLastRecv.Name = "tsslLastRecv";
            this.tsslLastRecv.Size = new System.Drawing.Size(600, 17);
            this.tsslLastRecv.Spring = true;
            this.tsslLastRecv.Text = "";
            this.tsslLastRecv.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageCommunication);
            this.tabControl.Controls.Add(this.tabPageUpdate);
            this.tabControl.Controls.Add(this.tabPageCalibration);
            this.tabControl.Controls.Add(this.tabPageService);
            this.tabControl.Controls.Add(this.tabPageRudern);
            this.tabControl.Controls.Add(this.tabPageRegelung);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 27);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(900, 471);
            this.tabControl.TabIndex = 1;
            // 
            // tabPageCommunication
            // 
            this.tabPageCommunication.Controls.Add(this.coxBarcode);
            this.tabPageCommunication.Controls.Add(this.btnSend);
            this.tabPageCommunication.Controls.Add(this.cbxAutoPoll);
            this.tabPageCommunication.Controls.Add(this.cbxRecv);
            this.tabPageCommunication.Controls.Add(this.btnRecv);
            this.tabPageCommunication.Controls.Add(this.btnDevToMCT);
            this.tabPageCommunication.Controls.Add(this.lblPacketNr);
            this.tabPageCommunication.Controls.Add(this.nudPacketNr);
            this.tabPageCommunication.Controls.Add(this.btnClosePort);
            this.tabPageCommunication.Controls.Add(this.gbExternalDevice);
            this.tabPageCommunication.Location = new System.Drawing.Point(4, 22);
            this.tabPageCommunication.Name = "tabPageCommunication";
            this.tabPageCommunication.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCommunication.Size = new System.Drawing.Size(892, 445);
            this.tabPageCommunication.TabIndex = 0;
            this.tabPageCommunication.Text = "Debug";
            this.tabPageCommunication.UseVisualStyleBackColor = true;
            // 
            // coxBarcode
            // 
            this.coxBarcode.FormattingEnabled = true;
            this.coxBarcode.Items.AddRange(new object[] {
            "08 ; GetVersions",
            "12 ; GetAuxValues",
            "38 ; GetSerialNumber",
            "16 00 00 ; GetInfoValues 0",
            "00 00 64 ; SetBrakePwr 100 W"});
            this.coxBarcode.Location = new System.Drawing.Point(8, 8);
            this.coxBarcode.Name = "coxBarcode";
            this.coxBarcode.Size = new System.Drawing.Size(420, 21);
            this.coxBarcode.TabIndex = 0;
            this.coxBarcode.TextChanged += new System.EventHandler(this.coxBarcode_TextChanged);
            this.coxBarcode.Enter += new System.EventHandler(this.coxGenericPacket_Enter);
            this.coxBarcode.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.coxBarcode_PreviewKeyDown);
            this.coxBarcode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.coxBarcode_KeyUp);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(436, 7);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(75, 23);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSendMessage_Click);
            // 
            // cbxAutoPoll
            // 
            this.cbxAutoPoll.Location = new System.Drawing.Point(520, 10);
            this.cbxAutoPoll.Name = "cbxAutoPoll";
            this.cbxAutoPoll.Size = new System.Drawing.Size(80, 17);
            this.cbxAutoPoll.TabIndex = 2;
            this.cbxAutoPoll.Text = "Auto poll";
            this.cbxAutoPoll.UseVisualStyleBackColor = true;
            this.cbxAutoPoll.CheckedChanged += new System.EventHandler(this.cbxAutoPoll_CheckedChanged);
            // 
            // cbxRecv
            // 
            this.cbxRecv.FormattingEnabled = true;
            this.cbxRecv.Items.AddRange(new object[] {
            "09 0D 66 00 01 00 02 00 0A 00 01 ; Versions",
            "39 00 00 30 39 ; SerialNumber"});
            this.cbxRecv.Location = new System.Drawing.Point(8, 40);
            this.cbxRecv.Name = "cbxRecv";
            this.cbxRecv.Size = new System.Drawing.Size(420, 21);
            this.cbxRecv.TabIndex = 3;
            this.cbxRecv.Enter += new System.EventHandler(this.coxReceive_Enter);
            // 
            // btnRecv
            // 
            this.btnRecv.Location = new System.Drawing.Point(436, 39);
            this.btnRecv.Name = "btnRecv";
            this.btnRecv.Size = new System.Drawing.Size(75, 23);
            this.btnRecv.TabIndex = 4;
            this.btnRecv.Text = "Receive";
            this.btnRecv.UseVisualStyleBackColor = true;
            this.btnRecv.Click += new System.EventHandler(this.btnRecv_Click);
            // 
            // btnDevToMCT
            // 
            this.btnDevToMCT.Location = new System.Drawing.Point(520, 39);
            this.btnDevToMCT.Name = "btnDevToMCT";
            this.btnDevToMCT.Size = new System.Drawing.Size(75, 23);
            this.btnDevToMCT.TabIndex = 5;
            this.btnDevToMCT.Text = "Dev->MCT";
            this.btnDevToMCT.UseVisualStyleBackColor = true;
            this.btnDevToMCT.Click += new System.EventHandler(this.btnDevToMCT_Click);
            // 
            // lblPacketNr
            // 
            this.lblPacketNr.Location = new System.Drawing.Point(8, 75);
            this.lblPacketNr.Name = "lblPacketNr";
            this.lblPacketNr.Text = "Packet nr";
            this.lblPacketNr.AutoSize = true;
            // 
            // nudPacketNr
            // 
            this.nudPacketNr.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudPacketNr.Location = new System.Drawing.Point(80, 72);
            this.nudPacketNr.Name = "nudPacketNr";
            this.nudPacketNr.Size = new System.Drawing.Size(60, 20);
            this.nudPacketNr.TabIndex = 7;
            // 
            // btnClosePort
            // 
            this.btnClosePort.Location = new System.Drawing.Point(436, 70);
            this.btnClosePort.Name = "btnClosePort";
            this.btnClosePort.Size = new System.Drawing.Size(75, 23);
            this.btnClosePort.TabIndex = 8;
            this.btnClosePort.Text = "Close port";
            this.btnClosePort.UseVisualStyleBackColor = true;
            this.btnClosePort.Click += new System.EventHandler(this.btnClosePort_Click);
            // 
            // gbExternalDevice
            // 
            this.gbExternalDevice.Controls.Add(this.coxAsciiText);
            this.gbExternalDevice.Controls.Add(this.btnSendAsciiText);
            this.gbExternalDevice.Controls.Add(this.cboxAutoSendAscii);
            this.gbExternalDevice.Controls.Add(this.btnScreendump);
            this.gbExternalDevice.Controls.Add(this.label4);
            this.gbExternalDevice.Controls.Add(this.nudRPM);
            this.gbExternalDevice.Controls.Add(this.hscrollRPM);
            this.gbExternalDevice.Controls.Add(this.label6);
            this.gbExternalDevice.Controls.Add(this.nudPulse);
            this.gbExternalDevice.Controls.Add(this.nudAddTime);
            this.gbExternalDevice.Controls.Add(this.btnAddTime);
            this.gbExternalDevice.Location = new System.Drawing.Point(8, 104);
            this.gbExternalDevice.Name = "gbExternalDevice";
            this.gbExternalDevice.Size = new System.Drawing.Size(600, 150);
            this.gbExternalDevice.Text = "External device (display)";
            // 
            // coxAsciiText
            // 
            this.coxAsciiText.FormattingEnabled = true;
            this.coxAsciiText.Items.AddRange(new object[] {
            "SI4720 ; BL-Mode",
            "SI4733 ; Screendump"});
            this.coxAsciiText.Location = new System.Drawing.Point(8, 20);
            this.coxAsciiText.Name = "coxAsciiText";
            this.coxAsciiText.Size = new System.Drawing.Size(300, 21);
            this.coxAsciiText.TabIndex = 0;
            this.coxAsciiText.Enter += new System.EventHandler(this.coxAsciiText_Enter);
            // 
            // btnSendAsciiText
            // 
            this.btnSendAsciiText.Location = new System.Drawing.Point(316, 19);
            this.btnSendAsciiText.Name = "btnSendAsciiText";
            this.btnSendAsciiText.Size = new System.Drawing.Size(75, 23);
            this.btnSendAsciiText.TabIndex = 1;
            this.btnSendAsciiText.Text = "Send text";
            this.btnSendAsciiText.UseVisualStyleBackColor = true;
            this.btnSendAsciiText.Click += new System.EventHandler(this.btnSendAsciiText_Click);
            // 
            // cboxAutoSendAscii
            // 
            this.cboxAutoSendAscii.Location = new System.Drawing.Point(400, 22);
            this.cboxAutoSendAscii.Name = "cboxAutoSendAscii";
            this.cboxAutoSendAscii.Size = new System.Drawing.Size(90, 17);
            this.cboxAutoSendAscii.TabIndex = 2;
            this.cboxAutoSendAscii.Text = "Auto send";
            this.cboxAutoSendAscii.UseVisualStyleBackColor = true;
            // 
            // btnScreendump
            // 
            this.btnScreendump.Location = new System.Drawing.Point(496, 19);
            this.btnScreendump.Name = "btnScreendump";
            this.btnScreendump.Size = new System.Drawing.Size(90, 23);
            this.btnScreendump.TabIndex = 3;
            this.btnScreendump.Text = "Screendump";
            this.btnScreendump.UseVisualStyleBackColor = true;
            this.btnScreendump.Click += new System.EventHandler(this.btnScreendump_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 57);
            this.label4.Name = "label4";
            this.label4.Text = "RPM";
            this.label4.AutoSize = true;
            // 
            // nudRPM
            // 
            this.nudRPM.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.nudRPM.Location = new System.Drawing.Point(60, 54);
            this.nudRPM.Name = "nudRPM";
            this.nudRPM.Size = new System.Drawing.Size(70, 20);
            this.nudRPM.TabIndex = 5;
            this.nudRPM.ValueChanged += new System.EventHandler(this.nudRPM_ValueChanged);
            // 
            // hscrollRPM
            // 
            this.hscrollRPM.LargeChange = 1;
            this.hscrollRPM.Maximum = 200;
            this.hscrollRPM.Location = new System.Drawing.Point(140, 54);
            this.hscrollRPM.Name = "hscrollRPM";
            this.hscrollRPM.Size = new System.Drawing.Size(300, 17);
            this.hscrollRPM.TabIndex = 6;
            this.hscrollRPM.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hscrollRPM_Scroll);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 89);
            this.label6.Name = "label6";
            this.label6.Text = "Pulse";
            this.label6.AutoSize = true;
            // 
            // nudPulse
            // 
            this.nudPulse.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudPulse.Location = new System.Drawing.Point(60, 86);
            this.nudPulse.Name = "nudPulse";
            this.nudPulse.Size = new System.Drawing.Size(70, 20);
            this.nudPulse.TabIndex = 8;
            this.nudPulse.ValueChanged += new System.EventHandler(this.nudPulse_ValueChanged);
            // 
            // nudAddTime
            // 
            this.nudAddTime.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nudAddTime.Location = new System.Drawing.Point(60, 116);
            this.nudAddTime.Name = "nudAddTime";
            this.nudAddTime.Size = new System.Drawing.Size(70, 20);
            this.nudAddTime.TabIndex = 9;
            // 
            // btnAddTime
            // 
            this.btnAddTime.Location = new System.Drawing.Point(140, 115);
            this.btnAddTime.Name = "btnAddTime";
            this.btnAddTime.Size = new System.Drawing.Size(90, 23);
            this.btnAddTime.TabIndex = 10;
            this.btnAddTime.Text = "Add time";
            this.btnAddTime.UseVisualStyleBackColor = true;
            this.btnAddTime.Click += new System.EventHandler(this.btnAddTime_Click);
            // 
            // tabPageUpdate
            // 
            this.tabPageUpdate.Controls.Add(this.panelUpdateBremse);
            this.tabPageUpdate.Controls.Add(this.panelUpdateDisplay);
            this.tabPageUpdate.Controls.Add(this.lbFlashUpdateStatus);
            this.tabPageUpdate.Controls.Add(this.grbFlashExpertSettings);
            this.tabPageUpdate.Location = new System.Drawing.Point(4, 22);
            this.tabPageUpdate.Name = "tabPageUpdate";
            this.tabPageUpdate.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUpdate.Size = new System.Drawing.Size(892, 445);
            this.tabPageUpdate.TabIndex = 1;
            this.tabPageUpdate.Text = "Update";
            this.tabPageUpdate.UseVisualStyleBackColor = true;
            // 
            // panelUpdateBremse
            // 
            this.panelUpdateBremse.Controls.Add(this.cobUpdateBremsFile);
            this.panelUpdateBremse.Controls.Add(this.btnBrowseUpdateBremsFile);
            this.panelUpdateBremse.Controls.Add(this.btnStartUpdate);
            this.panelUpdateBremse.Location = new System.Drawing.Point(8, 8);
            this.panelUpdateBremse.Name = "panelUpdateBremse";
            this.panelUpdateBremse.Size = new System.Drawing.Size(600, 40);
            // 
            // cobUpdateBremsFile
            // 
            this.cobUpdateBremsFile.FormattingEnabled = true;
            this.cobUpdateBremsFile.Location = new System.Drawing.Point(4, 8);
            this.cobUpdateBremsFile.Name = "cobUpdateBremsFile";
            this.cobUpdateBremsFile.Size = new System.Drawing.Size(420, 21);
            this.cobUpdateBremsFile.TabIndex = 0;
            // 
            // btnBrowseUpdateBremsFile
            // 
            this.btnBrowseUpdateBremsFile.Location = new System.Drawing.Point(430, 7);
            this.btnBrowseUpdateBremsFile.Name = "btnBrowseUpdateBremsFile";
            this.btnBrowseUpdateBremsFile.Size = new System.Drawing.Size(75, 23);
            this.btnBrowseUpdateBremsFile.TabIndex = 1;
            this.btnBrowseUpdateBremsFile.Text = "Browse...";
            this.btnBrowseUpdateBremsFile.UseVisualStyleBackColor = true;
            this.btnBrowseUpdateBremsFile.Click += new System.EventHandler(this.btnBrowseUpdateFile_Click);
            // 
            // btnStartUpdate
            // 
            this.btnStartUpdate.Location = new System.Drawing.Point(510, 7);
            this.btnStartUpdate.Name = "btnStartUpdate";
            this.btnStartUpdate.Size = new System.Drawing.Size(85, 23);
            this.btnStartUpdate.TabIndex = 2;
            this.btnStartUpdate.Text = "Update brake";
            this.btnStartUpdate.UseVisualStyleBackColor = true;
            this.btnStartUpdate.Click += new System.EventHandler(this.btnStartUpdate_Click);
            // 
            // panelUpdateDisplay
            // 
            this.panelUpdateDisplay.Controls.Add(this.cobUpdateDisplayFile);
            this.panelUpdateDisplay.Controls.Add(this.btnBrowseUpdateDisplayFile);
            this.panelUpdateDisplay.Controls.Add(this.btnUpdateDisplay);
            this.panelUpdateDisplay.Location = new System.Drawing.Point(8, 52);
            this.panelUpdateDisplay.Name = "panelUpdateDisplay";
            this.panelUpdateDisplay.Size = new System.Drawing.Size(600, 40);
            // 
            // cobUpdateDisplayFile
            // 
            this.cobUpdateDisplayFile.FormattingEnabled = true;
            this.cobUpdateDisplayFile.Location = new System.Drawing.Point(4, 8);
            this.cobUpdateDisplayFile.Name = "cobUpdateDisplayFile";
            this.cobUpdateDisplayFile.Size = new System.Drawing.Size(420, 21);
            this.cobUpdateDisplayFile.TabIndex = 0;
            // 
            // btnBrowseUpdateDisplayFile
            // 
            this.btnBrowseUpdateDisplayFile.Location = new System.Drawing.Point(430, 7);
            this.btnBrowseUpdateDisplayFile.Name = "btnBrowseUpdateDisplayFile";
            this.btnBrowseUpdateDisplayFile.Size = new System.Drawing.Size(75, 23);
            this.btnBrowseUpdateDisplayFile.TabIndex = 1;
            this.btnBrowseUpdateDisplayFile.Text = "Browse...";
            this.btnBrowseUpdateDisplayFile.UseVisualStyleBackColor = true;
            this.btnBrowseUpdateDisplayFile.Click += new System.EventHandler(this.btnBrowseUpdateDisplayFile_Click);
            // 
            // btnUpdateDisplay
            // 
            this.btnUpdateDisplay.Location = new System.Drawing.Point(510, 7);
            this.btnUpdateDisplay.Name = "btnUpdateDisplay";
            this.btnUpdateDisplay.Size = new System.Drawing.Size(85, 23);
            this.btnUpdateDisplay.TabIndex = 2;
            this.btnUpdateDisplay.Text = "Update display";
            this.btnUpdateDisplay.UseVisualStyleBackColor = true;
            this.btnUpdateDisplay.Click += new System.EventHandler(this.btnUpdateDisplay_Click);
            // 
            // lbFlashUpdateStatus
            // 
            this.lbFlashUpdateStatus.Location = new System.Drawing.Point(12, 100);
            this.lbFlashUpdateStatus.Name = "lbFlashUpdateStatus";
            this.lbFlashUpdateStatus.Size = new System.Drawing.Size(590, 20);
            this.lbFlashUpdateStatus.Text = "Status";
            // 
            // grbFlashExpertSettings
            // 
            this.grbFlashExpertSettings.Controls.Add(this.label1);
            this.grbFlashExpertSettings.Controls.Add(this.nudFlashPacketSize);
            this.grbFlashExpertSettings.Controls.Add(this.label2);
            this.grbFlashExpertSettings.Controls.Add(this.nudFlashPacketDelay);
            this.grbFlashExpertSettings.Location = new System.Drawing.Point(8, 128);
            this.grbFlashExpertSettings.Name = "grbFlashExpertSettings";
            this.grbFlashExpertSettings.Size = new System.Drawing.Size(300, 80);
            this.grbFlashExpertSettings.Text = "Expert settings";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 25);
            this.label1.Name = "label1";
            this.label1.Text = "Packet size (bytes)";
            this.label1.AutoSize = true;
            // 
            // nudFlashPacketSize
            // 
            this.nudFlashPacketSize.Maximum = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.nudFlashPacketSize.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nudFlashPacketSize.Value = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.nudFlashPacketSize.Location = new System.Drawing.Point(150, 22);
            this.nudFlashPacketSize.Name = "nudFlashPacketSize";
            this.nudFlashPacketSize.Size = new System.Drawing.Size(80, 20);
            this.nudFlashPacketSize.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 53);
            this.label2.Name = "label2";
            this.label2.Text = "Packet delay (ms)";
            this.label2.AutoSize = true;
            // 
            // nudFlashPacketDelay
            // 
            this.nudFlashPacketDelay.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudFlashPacketDelay.Location = new System.Drawing.Point(150, 50);
            this.nudFlashPacketDelay.Name = "nudFlashPacketDelay";
            this.nudFlashPacketDelay.Size = new System.Drawing.Size(80, 20);
            this.nudFlashPacketDelay.TabIndex = 3;
            // 
            // tabPageCalibration
            // 
            this.tabPageCalibration.Controls.Add(this.coxCalibrationFilename);
            this.tabPageCalibration.Controls.Add(this.btnBrowseCalibrationfile);
            this.tabPageCalibration.Controls.Add(this.rtbCalibration);
            this.tabPageCalibration.Controls.Add(this.btnWriteCalibration);
            this.tabPageCalibration.Controls.Add(this.btnSavedCrypted);
            this.tabPageCalibration.Controls.Add(this.grbSimulation);
            this.tabPageCalibration.Location = new System.Drawing.Point(4, 22);
            this.tabPageCalibration.Name = "tabPageCalibration";
            this.tabPageCalibration.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCalibration.Size = new System.Drawing.Size(892, 445);
            this.tabPageCalibration.TabIndex = 2;
            this.tabPageCalibration.Text = "Calibration";
            this.tabPageCalibration.UseVisualStyleBackColor = true;
            // 
            // coxCalibrationFilename
            // 
            this.coxCalibrationFilename.FormattingEnabled = true;
            this.coxCalibrationFilename.Location = new System.Drawing.Point(8, 8);
            this.coxCalibrationFilename.Name = "coxCalibrationFilename";
            this.coxCalibrationFilename.Size = new System.Drawing.Size(420, 21);
            this.coxCalibrationFilename.TabIndex = 0;
            this.coxCalibrationFilename.SelectedIndexChanged += new System.EventHandler(this.coxCalibrationFilename_SelectedIndexChanged);
            // 
            // btnBrowseCalibrationfile
            // 
            this.btnBrowseCalibrationfile.Location = new System.Drawing.Point(436, 7);
            this.btnBrowseCalibrationfile.Name = "btnBrowseCalibrationfile";
            this.btnBrowseCalibrationfile.Size = new System.Drawing.Size(75, 23);
            this.btnBrowseCalibrationfile.TabIndex = 1;
            this.btnBrowseCalibrationfile.Text = "Browse...";
            this.btnBrowseCalibrationfile.UseVisualStyleBackColor = true;
            this.btnBrowseCalibrationfile.Click += new System.EventHandler(this.btnBrowseCalibrationfile_Click);
            // 
            // rtbCalibration
            // 
            this.rtbCalibration.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.rtbCalibration.Location = new System.Drawing.Point(8, 36);
            this.rtbCalibration.Name = "rtbCalibration";
            this.rtbCalibration.Size = new System.Drawing.Size(503, 300);
            this.rtbCalibration.TabIndex = 2;
            this.rtbCalibration.Text = "; DevelopTest default calibration table\n" +
    "1, 5, \"Default\", \"Default device\"\n" +
    "100, 600, 1000, 2000, 1, 2, 50\n" +
    "1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1\n" +
    "10, 20, 30, 40, 50, 60, 70, 80, 90, 100\n" +
    "20, 40, 60, 80, 100, 120, 140, 160, 180, 200\n" +
    "30, 60, 90, 120, 150, 180, 210, 240, 270, 300\n" +
    "40, 80, 120, 160, 200, 240, 280, 320, 360, 400\n" +
    "50, 100, 150, 200, 250, 300, 350, 400, 450, 500\n" +
    "60, 120, 180, 240, 300, 360, 420, 480, 540, 600\n" +
    "70, 140, 210, 280, 350, 420, 490, 560, 630, 700\n" +
    "80, 160, 240, 320, 400, 480, 560, 640, 720, 800\n" +
    "90, 180, 270, 360, 450, 540, 630, 720, 810, 900\n" +
    "100, 200, 300, 400, 500, 600, 700, 800, 900, 1000\n" +
    "110, 220, 330, 440, 550, 660, 770, 880, 990, 1100\n" +
    "120, 240, 360, 480, 600, 720, 840, 960, 1080, 1200\n" +
    "130, 260, 390, 520, 650, 780, 910, 1040, 1170, 1300\n" +
    "140, 280, 420, 560, 700, 840, 980, 1120, 1260, 1400\n" +
    "150, 300, 450, 600, 750, 900, 1050, 1200, 1350, 1500\n";
            this.rtbCalibration.TextChanged += new System.EventHandler(this.rtbCalibration_TextChanged);
            // 
            // btnWriteCalibration
            // 
            this.btnWriteCalibration.Location = new System.Drawing.Point(520, 36);
            this.btnWriteCalibration.Name = "btnWriteCalibration";
            this.btnWriteCalibration.Size = new System.Drawing.Size(90, 23);
            this.btnWriteCalibration.TabIndex = 3;
            this.btnWriteCalibration.Text = "Write";
            this.btnWriteCalibration.UseVisualStyleBackColor = true;
            this.btnWriteCalibration.Click += new System.EventHandler(this.btnWriteCalibration_Click);
            // 
            // btnSavedCrypted
            // 
            this.btnSavedCrypted.Location = new System.Drawing.Point(520, 66);
            this.btnSavedCrypted.Name = "btnSavedCrypted";
            this.btnSavedCrypted.Size = new System.Drawing.Size(90, 23);
            this.btnSavedCrypted.TabIndex = 4;
            this.btnSavedCrypted.Text = "Save crypted";
            this.btnSavedCrypted.UseVisualStyleBackColor = true;
            this.btnSavedCrypted.Click += new System.EventHandler(this.btnSavedCrypted_Click);
            // 
            // grbSimulation
            // 
            this.grbSimulation.Controls.Add(this.label11);
            this.grbSimulation.Controls.Add(this.txtCalc1Power);
            this.grbSimulation.Controls.Add(this.label12);
            this.grbSimulation.Controls.Add(this.txtCalc1RPM);
            this.grbSimulation.Controls.Add(this.label13);
            this.grbSimulation.Controls.Add(this.txtCalc1PWM);
            this.grbSimulation.Controls.Add(this.label14);
            this.grbSimulation.Controls.Add(this.txtCalc2PWM);
            this.grbSimulation.Controls.Add(this.label15);
            this.grbSimulation.Controls.Add(this.txtCalc2RPM);
            this.grbSimulation.Controls.Add(this.label16);
            this.grbSimulation.Controls.Add(this.txtCalc2Power);
            this.grbSimulation.Visible = false;
            this.grbSimulation.Location = new System.Drawing.Point(520, 100);
            this.grbSimulation.Name = "grbSimulation";
            this.grbSimulation.Size = new System.Drawing.Size(250, 140);
            this.grbSimulation.Text = "Simulation";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 23);
            this.label11.Name = "label11";
            this.label11.Text = "Power";
            this.label11.AutoSize = true;
            // 
            // txtCalc1Power
            // 
            this.txtCalc1Power.Location = new System.Drawing.Point(8, 40);
            this.txtCalc1Power.Name = "txtCalc1Power";
            this.txtCalc1Power.Size = new System.Drawing.Size(70, 20);
            this.txtCalc1Power.TabIndex = 1;
            this.txtCalc1Power.TextChanged += new System.EventHandler(this.txtCalc1Power_TextChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(88, 23);
            this.label12.Name = "label12";
            this.label12.Text = "RPM";
            this.label12.AutoSize = true;
            // 
            // txtCalc1RPM
            // 
            this.txtCalc1RPM.Location = new System.Drawing.Point(88, 40);
            this.txtCalc1RPM.Name = "txtCalc1RPM";
            this.txtCalc1RPM.Size = new System.Drawing.Size(70, 20);
            this.txtCalc1RPM.TabIndex = 3;
            this.txtCalc1RPM.TextChanged += new System.EventHandler(this.txtCalc1RPM_TextChanged);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(168, 23);
            this.label13.Name = "label13";
            this.label13.Text = "PWM";
            this.label13.AutoSize = true;
            // 
            // txtCalc1PWM
            // 
            this.txtCalc1PWM.ReadOnly = true;
            this.txtCalc1PWM.Location = new System.Drawing.Point(168, 40);
            this.txtCalc1PWM.Name = "txtCalc1PWM";
            this.txtCalc1PWM.Size = new System.Drawing.Size(70, 20);
            this.txtCalc1PWM.TabIndex = 5;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(8, 73);
            this.label14.Name = "label14";
            this.label14.Text = "PWM";
            this.label14.AutoSize = true;
            // 
            // txtCalc2PWM
            // 
            this.txtCalc2PWM.Location = new System.Drawing.Point(8, 90);
            this.txtCalc2PWM.Name = "txtCalc2PWM";
            this.txtCalc2PWM.Size = new System.Drawing.Size(70, 20);
            this.txtCalc2PWM.TabIndex = 7;
            this.txtCalc2PWM.TextChanged += new System.EventHandler(this.txtCalc2PWM_TextChanged);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(88, 73);
            this.label15.Name = "label15";
            this.label15.Text = "RPM";
            this.label15.AutoSize = true;
            // 
            // txtCalc2RPM
            // 
            this.txtCalc2RPM.Location = new System.Drawing.Point(88, 90);
            this.txtCalc2RPM.Name = "txtCalc2RPM";
            this.txtCalc2RPM.Size = new System.Drawing.Size(70, 20);
            this.txtCalc2RPM.TabIndex = 9;
            this.txtCalc2RPM.TextChanged += new System.EventHandler(this.txtCalc2RPM_TextChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(168, 73);
            this.label16.Name = "label16";
            this.label16.Text = "Power";
            this.label16.AutoSize = true;
            // 
            // txtCalc2Power
            // 
            this.txtCalc2Power.ReadOnly = true;
            this.txtCalc2Power.Location = new System.Drawing.Point(168, 90);
            this.txtCalc2Power.Name = "txtCalc2Power";
            this.txtCalc2Power.Size = new System.Drawing.Size(70, 20);
            this.txtCalc2Power.TabIndex = 11;
            // 
            // tabPageService
            // 
            this.tabPageService.Controls.Add(this.label8);
            this.tabPageService.Controls.Add(this.txtServiceBootRevision);
            this.tabPageService.Controls.Add(this.label7);
            this.tabPageService.Controls.Add(this.txtServiceAppRevision);
            this.tabPageService.Controls.Add(this.label3);
            this.tabPageService.Controls.Add(this.txtServiceCalibrationName);
            this.tabPageService.Controls.Add(this.label10);
            this.tabPageService.Controls.Add(this.txtServiceElnerioName);
            this.tabPageService.Controls.Add(this.lblSerialNumber);
            this.tabPageService.Controls.Add(this.txtServiceSerialNumberHex);
            this.tabPageService.Controls.Add(this.txtServiceSerialNumberDec);
            this.tabPageService.Controls.Add(this.btnServiceSaveSerial);
            this.tabPageService.Controls.Add(this.label5);
            this.tabPageService.Controls.Add(this.nudServiceIMax);
            this.tabPageService.Controls.Add(this.btnServiceTestImax);
            this.tabPageService.Controls.Add(this.btnServiceSaveIMax);
            this.tabPageService.Controls.Add(this.lblIKorr);
            this.tabPageService.Controls.Add(this.numericUpDown2);
            this.tabPageService.Controls.Add(this.btnServiceTestIKorr);
            this.tabPageService.Controls.Add(this.btnServiceIKorrektur);
            this.tabPageService.Controls.Add(this.label9);
            this.tabPageService.Controls.Add(this.coxServiceCalibrationFile);
            this.tabPageService.Controls.Add(this.btnServiceBrowseCalib);
            this.tabPageService.Controls.Add(this.btnServiceWriteCalibration);
            this.tabPageService.Controls.Add(this.lblServiceCalibResult);
            this.tabPageService.Controls.Add(this.btnServiceRefresh);
            this.tabPageService.Location = new System.Drawing.Point(4, 22);
            this.tabPageService.Name = "tabPageService";
            this.tabPageService.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageService.Size = new System.Drawing.Size(892, 445);
            this.tabPageService.TabIndex = 3;
            this.tabPageService.Text = "Service";
            this.tabPageService.UseVisualStyleBackColor = true;
            this.tabPageService.Enter += new System.EventHandler(this.tabPageService_Enter);
            this.tabPageService.Leave += new System.EventHandler(this.tabPageService_Leave);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 13);
            this.label8.Name = "label8";
            this.label8.Text = "Boot revision";
            this.label8.AutoSize = true;
            // 
            // txtServiceBootRevision
            // 
            this.txtServiceBootRevision.ReadOnly = true;
            this.txtServiceBootRevision.Location = new System.Drawing.Point(130, 10);
            this.txtServiceBootRevision.Name = "txtServiceBootRevision";
            this.txtServiceBootRevision.Size = new System.Drawing.Size(100, 20);
            this.txtServiceBootRevision.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 39);
            this.label7.Name = "label7";
            this.label7.Text = "App revision";
            this.label7.AutoSize = true;
            // 
            // txtServiceAppRevision
            // 
            this.txtServiceAppRevision.ReadOnly = true;
            this.txtServiceAppRevision.Location = new System.Drawing.Point(130, 36);
            this.txtServiceAppRevision.Name = "txtServiceAppRevision";
            this.txtServiceAppRevision.Size = new System.Drawing.Size(100, 20);
            this.txtServiceAppRevision.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 65);
            this.label3.Name = "label3";
            this.label3.Text = "Product name";
            this.label3.AutoSize = true;
            // 
            // txtServiceCalibrationName
            // 
            this.txtServiceCalibrationName.ReadOnly = true;
            this.txtServiceCalibrationName.Location = new System.Drawing.Point(130, 62);
            this.txtServiceCalibrationName.Name = "txtServiceCalibrationName";
            this.txtServiceCalibrationName.Size = new System.Drawing.Size(200, 20);
            this.txtServiceCalibrationName.TabIndex = 5;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(8, 91);
            this.label10.Name = "label10";
            this.label10.Text = "Device name";
            this.label10.AutoSize = true;
            // 
            // txtServiceElnerioName
            // 
            this.txtServiceElnerioName.ReadOnly = true;
            this.txtServiceElnerioName.Location = new System.Drawing.Point(130, 88);
            this.txtServiceElnerioName.Name = "txtServiceElnerioName";
            this.txtServiceElnerioName.Size = new System.Drawing.Size(200, 20);
            this.txtServiceElnerioName.TabIndex = 7;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.Location = new System.Drawing.Point(8, 117);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Text = "Serial number";
            this.lblSerialNumber.AutoSize = true;
            // 
            // txtServiceSerialNumberHex
            // 
            this.txtServiceSerialNumberHex.Location = new System.Drawing.Point(130, 114);
            this.txtServiceSerialNumberHex.Name = "txtServiceSerialNumberHex";
            this.txtServiceSerialNumberHex.Size = new System.Drawing.Size(100, 20);
            this.txtServiceSerialNumberHex.TabIndex = 9;
            this.txtServiceSerialNumberHex.Enter += new System.EventHandler(this.txtServiceSerialNumber_Enter);
            this.txtServiceSerialNumberHex.TextChanged += new System.EventHandler(this.txtServiceSerialNumber_TextChanged);
            // 
            // txtServiceSerialNumberDec
            // 
            this.txtServiceSerialNumberDec.Location = new System.Drawing.Point(236, 114);
            this.txtServiceSerialNumberDec.Name = "txtServiceSerialNumberDec";
            this.txtServiceSerialNumberDec.Size = new System.Drawing.Size(100, 20);
            this.txtServiceSerialNumberDec.TabIndex = 10;
            this.txtServiceSerialNumberDec.TextChanged += new System.EventHandler(this.txtServiceSerialNumberDec_TextChanged);
            // 
            // btnServiceSaveSerial
            // 
            this.btnServiceSaveSerial.Location = new System.Drawing.Point(342, 113);
            this.btnServiceSaveSerial.Name = "btnServiceSaveSerial";
            this.btnServiceSaveSerial.Size = new System.Drawing.Size(90, 23);
            this.btnServiceSaveSerial.TabIndex = 11;
            this.btnServiceSaveSerial.Text = "Save serial";
            this.btnServiceSaveSerial.UseVisualStyleBackColor = true;
            this.btnServiceSaveSerial.Click += new System.EventHandler(this.btnServiceSaveSerial_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 143);
            this.label5.Name = "label5";
            this.label5.Text = "Imax (mA)";
            this.label5.AutoSize = true;
            // 
            // nudServiceIMax
            // 
            this.nudServiceIMax.DecimalPlaces = 1;
            this.nudServiceIMax.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            65536});
            this.nudServiceIMax.Location = new System.Drawing.Point(130, 140);
            this.nudServiceIMax.Name = "nudServiceIMax";
            this.nudServiceIMax.Size = new System.Drawing.Size(100, 20);
            this.nudServiceIMax.TabIndex = 13;
            this.nudServiceIMax.ValueChanged += new System.EventHandler(this.nudServiceIMax_ValueChanged);
            this.nudServiceIMax.Enter += new System.EventHandler(this.nudServiceIMax_Enter);
            // 
            // btnServiceTestImax
            // 
            this.btnServiceTestImax.Location = new System.Drawing.Point(236, 139);
            this.btnServiceTestImax.Name = "btnServiceTestImax";
            this.btnServiceTestImax.Size = new System.Drawing.Size(100, 23);
            this.btnServiceTestImax.TabIndex = 14;
            this.btnServiceTestImax.Text = "Test Imax";
            this.btnServiceTestImax.UseVisualStyleBackColor = true;
            this.btnServiceTestImax.Click += new System.EventHandler(this.btnServiceTestImax_Click);
            // 
            // btnServiceSaveIMax
            // 
            this.btnServiceSaveIMax.Location = new System.Drawing.Point(342, 139);
            this.btnServiceSaveIMax.Name = "btnServiceSaveIMax";
            this.btnServiceSaveIMax.Size = new System.Drawing.Size(90, 23);
            this.btnServiceSaveIMax.TabIndex = 15;
            this.btnServiceSaveIMax.Text = "Save Imax";
            this.btnServiceSaveIMax.UseVisualStyleBackColor = true;
            this.btnServiceSaveIMax.Click += new System.EventHandler(this.btnServiceSaveIMax_Click);
            // 
            // lblIKorr
            // 
            this.lblIKorr.Location = new System.Drawing.Point(8, 169);
            this.lblIKorr.Name = "lblIKorr";
            this.lblIKorr.Text = "I-correction (%)";
            this.lblIKorr.AutoSize = true;
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown2.Location = new System.Drawing.Point(130, 166);
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Size = new System.Drawing.Size(100, 20);
            this.numericUpDown2.TabIndex = 17;
            // 
            // btnServiceTestIKorr
            // 
            this.btnServiceTestIKorr.Location = new System.Drawing.Point(236, 165);
            this.btnServiceTestIKorr.Name = "btnServiceTestIKorr";
            this.btnServiceTestIKorr.Size = new System.Drawing.Size(100, 23);
            this.btnServiceTestIKorr.TabIndex = 18;
            this.btnServiceTestIKorr.Text = "Test I-corr.";
            this.btnServiceTestIKorr.UseVisualStyleBackColor = true;
            // 
            // btnServiceIKorrektur
            // 
            this.btnServiceIKorrektur.Location = new System.Drawing.Point(342, 165);
            this.btnServiceIKorrektur.Name = "btnServiceIKorrektur";
            this.btnServiceIKorrektur.Size = new System.Drawing.Size(90, 23);
            this.btnServiceIKorrektur.TabIndex = 19;
            this.btnServiceIKorrektur.Text = "Save I-corr.";
            this.btnServiceIKorrektur.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 195);
            this.label9.Name = "label9";
            this.label9.Text = "Calibration file";
            this.label9.AutoSize = true;
            // 
            // coxServiceCalibrationFile
            // 
            this.coxServiceCalibrationFile.ReadOnly = true;
            this.coxServiceCalibrationFile.Location = new System.Drawing.Point(130, 192);
            this.coxServiceCalibrationFile.Name = "coxServiceCalibrationFile";
            this.coxServiceCalibrationFile.Size = new System.Drawing.Size(300, 20);
            this.coxServiceCalibrationFile.TabIndex = 21;
            // 
            // btnServiceBrowseCalib
            // 
            this.btnServiceBrowseCalib.Location = new System.Drawing.Point(436, 191);
            this.btnServiceBrowseCalib.Name = "btnServiceBrowseCalib";
            this.btnServiceBrowseCalib.Size = new System.Drawing.Size(75, 23);
            this.btnServiceBrowseCalib.TabIndex = 22;
            this.btnServiceBrowseCalib.Text = "Browse...";
            this.btnServiceBrowseCalib.UseVisualStyleBackColor = true;
            this.btnServiceBrowseCalib.Click += new System.EventHandler(this.btnBrowseCalibrationfile_Click);
            // 
            // btnServiceWriteCalibration
            // 
            this.btnServiceWriteCalibration.Location = new System.Drawing.Point(516, 191);
            this.btnServiceWriteCalibration.Name = "btnServiceWriteCalibration";
            this.btnServiceWriteCalibration.Size = new System.Drawing.Size(90, 23);
            this.btnServiceWriteCalibration.TabIndex = 23;
            this.btnServiceWriteCalibration.Text = "Write";
            this.btnServiceWriteCalibration.UseVisualStyleBackColor = true;
            this.btnServiceWriteCalibration.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblServiceCalibResult
            // 
            this.lblServiceCalibResult.Location = new System.Drawing.Point(130, 218);
            this.lblServiceCalibResult.Name = "lblServiceCalibResult";
            this.lblServiceCalibResult.Size = new System.Drawing.Size(480, 20);
            this.lblServiceCalibResult.Text = "";
            // 
            // btnServiceRefresh
            // 
            this.btnServiceRefresh.Location = new System.Drawing.Point(8, 240);
            this.btnServiceRefresh.Name = "btnServiceRefresh";
            this.btnServiceRefresh.Size = new System.Drawing.Size(100, 23);
            this.btnServiceRefresh.TabIndex = 25;
            this.btnServiceRefresh.Text = "Refresh";
            this.btnServiceRefresh.UseVisualStyleBackColor = true;
            this.btnServiceRefresh.Click += new System.EventHandler(this.btnServiceRefresh_Click);
            // 
            // tabPageRudern
            // 
            this.tabPageRudern.Controls.Add(this.splitContainer1);
            this.tabPageRudern.Controls.Add(this.txtStrokeValues);
            this.tabPageRudern.Controls.Add(this.btnRuderstatusStart);
            this.tabPageRudern.Controls.Add(this.btnSaveStrokes);
            this.tabPageRudern.Controls.Add(this.btnLoadStrokes);
            this.tabPageRudern.Controls.Add(this.label17);
            this.tabPageRudern.Controls.Add(this.nudRuderBrakelevel);
            this.tabPageRudern.Controls.Add(this.label18);
            this.tabPageRudern.Controls.Add(this.nudFreeBrake);
            this.tabPageRudern.Controls.Add(this.lblRowerSQL);
            this.tabPageRudern.Controls.Add(this.tBoxRowerSelect);
            this.tabPageRudern.Controls.Add(this.cobGraphSelect);
            this.tabPageRudern.Controls.Add(this.label19);
            this.tabPageRudern.Controls.Add(this.nud_RowerBremsVal);
            this.tabPageRudern.Controls.Add(this.label20);
            this.tabPageRudern.Controls.Add(this.nud_RowerSpeedVal);
            this.tabPageRudern.Controls.Add(this.cbxRowerDA_RPM);
            this.tabPageRudern.Controls.Add(this.cbxRowerFreewheel);
            this.tabPageRudern.Location = new System.Drawing.Point(4, 22);
            this.tabPageRudern.Name = "tabPageRudern";
            this.tabPageRudern.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRudern.Size = new System.Drawing.Size(892, 445);
            this.tabPageRudern.TabIndex = 4;
            this.tabPageRudern.Text = "Rudern";
            this.tabPageRudern.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(8, 8);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgvRower);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ruderGraph1);
            this.splitContainer1.Size = new System.Drawing.Size(870, 280);
            this.splitContainer1.SplitterDistance = 430;
            this.splitContainer1.TabIndex = 0;
            // 
            // dgvRower
            // 
            this.dgvRower.AllowUserToAddRows = false;
            this.dgvRower.AllowUserToDeleteRows = false;
            this.dgvRower.AutoGenerateColumns = false;
            this.dgvRower.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRower.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.strokeNumberDataGridViewTextBoxColumn,
            this.pAvgDataGridViewTextBoxColumn,
            this.pMaxDataGridViewTextBoxColumn,
            this.Length_mm,
            this.distanceDataGridViewTextBoxColumn,
            this.rPMavgDataGridViewTextBoxColumn,
            this.sPMDataGridViewTextBoxColumn,
            this.pulseCountDataGridViewTextBoxColumn,
            this.BrakeLevel,
            this.pulseTextDataGridViewTextBoxColumn});
            this.dgvRower.DataSource = this.tStrokeBindingSource;
            this.dgvRower.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRower.ReadOnly = true;
            this.dgvRower.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRower.Name = "dgvRower";
            this.dgvRower.TabIndex = 0;
            this.dgvRower.SelectionChanged += new System.EventHandler(this.dgvRower_SelectionChanged);
            // 
            // ruderGraph1
            // 
            this.ruderGraph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ruderGraph1.Name = "ruderGraph1";
            this.ruderGraph1.TabIndex = 0;
            this.ruderGraph1.SelectedValueChanged += new System.EventHandler<DevelopCommBrake.EventArgsSelected>(this.ruderGraph1_SelectedValueChanged);
            // 
            // txtStrokeValues
            // 
            this.txtStrokeValues.ReadOnly = true;
            this.txtStrokeValues.Location = new System.Drawing.Point(8, 294);
            this.txtStrokeValues.Name = "txtStrokeValues";
            this.txtStrokeValues.Size = new System.Drawing.Size(760, 20);
            this.txtStrokeValues.TabIndex = 1;
            // 
            // btnRuderstatusStart
            // 
            this.btnRuderstatusStart.Location = new System.Drawing.Point(8, 322);
            this.btnRuderstatusStart.Name = "btnRuderstatusStart";
            this.btnRuderstatusStart.Size = new System.Drawing.Size(75, 23);
            this.btnRuderstatusStart.TabIndex = 2;
            this.btnRuderstatusStart.Text = "Start";
            this.btnRuderstatusStart.UseVisualStyleBackColor = true;
            this.btnRuderstatusStart.Click += new System.EventHandler(this.btnRuderstatusStart_Click);
            // 
            // btnSaveStrokes
            // 
            this.btnSaveStrokes.Location = new System.Drawing.Point(88, 322);
            this.btnSaveStrokes.Name = "btnSaveStrokes";
            this.btnSaveStrokes.Size = new System.Drawing.Size(75, 23);
            this.btnSaveStrokes.TabIndex = 3;
            this.btnSaveStrokes.Text = "Save...";
            this.btnSaveStrokes.UseVisualStyleBackColor = true;
            this.btnSaveStrokes.Click += new System.EventHandler(this.btnSaveStrokes_Click);
            // 
            // btnLoadStrokes
            // 
            this.btnLoadStrokes.Location = new System.Drawing.Point(168, 322);
            this.btnLoadStrokes.Name = "btnLoadStrokes";
            this.btnLoadStrokes.Size = new System.Drawing.Size(75, 23);
            this.btnLoadStrokes.TabIndex = 4;
            this.btnLoadStrokes.Text = "Load...";
            this.btnLoadStrokes.UseVisualStyleBackColor = true;
            this.btnLoadStrokes.Click += new System.EventHandler(this.btnLoadStrokes_Click);
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(260, 327);
            this.label17.Name = "label17";
            this.label17.Text = "Brake level";
            this.label17.AutoSize = true;
            // 
            // nudRuderBrakelevel
            // 
            this.nudRuderBrakelevel.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudRuderBrakelevel.Location = new System.Drawing.Point(340, 324);
            this.nudRuderBrakelevel.Name = "nudRuderBrakelevel";
            this.nudRuderBrakelevel.Size = new System.Drawing.Size(60, 20);
            this.nudRuderBrakelevel.TabIndex = 6;
            this.nudRuderBrakelevel.ValueChanged += new System.EventHandler(this.BrakelevelFreeChanged);
            this.nudRuderBrakelevel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nudRuderBrakelevel_KeyPress);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(410, 327);
            this.label18.Name = "label18";
            this.label18.Text = "Free brake";
            this.label18.AutoSize = true;
            // 
            // nudFreeBrake
            // 
            this.nudFreeBrake.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudFreeBrake.Location = new System.Drawing.Point(480, 324);
            this.nudFreeBrake.Name = "nudFreeBrake";
            this.nudFreeBrake.Size = new System.Drawing.Size(70, 20);
            this.nudFreeBrake.TabIndex = 8;
            this.nudFreeBrake.ValueChanged += new System.EventHandler(this.BrakelevelFreeChanged);
            // 
            // lblRowerSQL
            // 
            this.lblRowerSQL.Location = new System.Drawing.Point(8, 359);
            this.lblRowerSQL.Name = "lblRowerSQL";
            this.lblRowerSQL.Text = "Filter";
            this.lblRowerSQL.AutoSize = true;
            // 
            // tBoxRowerSelect
            // 
            this.tBoxRowerSelect.Location = new System.Drawing.Point(60, 356);
            this.tBoxRowerSelect.Name = "tBoxRowerSelect";
            this.tBoxRowerSelect.Size = new System.Drawing.Size(300, 20);
            this.tBoxRowerSelect.TabIndex = 10;
            this.tBoxRowerSelect.TextChanged += new System.EventHandler(this.tBoxRowerSelect_TextChanged);
            // 
            // cobGraphSelect
            // 
            this.cobGraphSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobGraphSelect.FormattingEnabled = true;
            this.cobGraphSelect.Items.AddRange(new object[] {
            "Encoder;0",
            "Encoder + PWM;1",
            "Encoder + RPM;2",
            "Encoder + PWM + RPM;3"});
            this.cobGraphSelect.Location = new System.Drawing.Point(370, 356);
            this.cobGraphSelect.Name = "cobGraphSelect";
            this.cobGraphSelect.Size = new System.Drawing.Size(180, 21);
            this.cobGraphSelect.TabIndex = 11;
            this.cobGraphSelect.SelectedIndexChanged += new System.EventHandler(this.RowerSetupChanged);
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(8, 391);
            this.label19.Name = "label19";
            this.label19.Text = "Brake value";
            this.label19.AutoSize = true;
            // 
            // nud_RowerBremsVal
            // 
            this.nud_RowerBremsVal.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nud_RowerBremsVal.Location = new System.Drawing.Point(90, 388);
            this.nud_RowerBremsVal.Name = "nud_RowerBremsVal";
            this.nud_RowerBremsVal.Size = new System.Drawing.Size(70, 20);
            this.nud_RowerBremsVal.TabIndex = 13;
            this.nud_RowerBremsVal.ValueChanged += new System.EventHandler(this.RowerSetupChanged);
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(170, 391);
            this.label20.Name = "label20";
            this.label20.Text = "Speed value";
            this.label20.AutoSize = true;
            // 
            // nud_RowerSpeedVal
            // 
            this.nud_RowerSpeedVal.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nud_RowerSpeedVal.Location = new System.Drawing.Point(250, 388);
            this.nud_RowerSpeedVal.Name = "nud_RowerSpeedVal";
            this.nud_RowerSpeedVal.Size = new System.Drawing.Size(70, 20);
            this.nud_RowerSpeedVal.TabIndex = 15;
            this.nud_RowerSpeedVal.ValueChanged += new System.EventHandler(this.RowerSetupChanged);
            // 
            // cbxRowerDA_RPM
            // 
            this.cbxRowerDA_RPM.Location = new System.Drawing.Point(330, 390);
            this.cbxRowerDA_RPM.Name = "cbxRowerDA_RPM";
            this.cbxRowerDA_RPM.Size = new System.Drawing.Size(100, 17);
            this.cbxRowerDA_RPM.TabIndex = 16;
            this.cbxRowerDA_RPM.Text = "D/A from RPM";
            this.cbxRowerDA_RPM.UseVisualStyleBackColor = true;
            this.cbxRowerDA_RPM.CheckedChanged += new System.EventHandler(this.RowerSetupChanged);
            // 
            // cbxRowerFreewheel
            // 
            this.cbxRowerFreewheel.Location = new System.Drawing.Point(440, 390);
            this.cbxRowerFreewheel.Name = "cbxRowerFreewheel";
            this.cbxRowerFreewheel.Size = new System.Drawing.Size(100, 17);
            this.cbxRowerFreewheel.TabIndex = 17;
            this.cbxRowerFreewheel.Text = "Freewheel";
            this.cbxRowerFreewheel.UseVisualStyleBackColor = true;
            this.cbxRowerFreewheel.CheckedChanged += new System.EventHandler(this.RowerSetupChanged);
            // 
            // tabPageRegelung
            // 
            this.tabPageRegelung.Controls.Add(this.label_regulationTemperature);
            this.tabPageRegelung.Controls.Add(this.nud_regulationTemperature);
            this.tabPageRegelung.Controls.Add(this.checkBox_regulationEnabled);
            this.tabPageRegelung.Controls.Add(this.label22);
            this.tabPageRegelung.Controls.Add(this.nud_regulationPower);
            this.tabPageRegelung.Controls.Add(this.btn_regulationStart);
            this.tabPageRegelung.Controls.Add(this.btn_regulationStop);
            this.tabPageRegelung.Controls.Add(this.groupBox1);
            this.tabPageRegelung.Controls.Add(this.label25);
            this.tabPageRegelung.Controls.Add(this.label_regulation_AuxValues);
            this.tabPageRegelung.Controls.Add(this.label26);
            this.tabPageRegelung.Controls.Add(this.label_regulation_ErgoStatus);
            this.tabPageRegelung.Location = new System.Drawing.Point(4, 22);
            this.tabPageRegelung.Name = "tabPageRegelung";
            this.tabPageRegelung.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRegelung.Size = new System.Drawing.Size(892, 445);
            this.tabPageRegelung.TabIndex = 5;
            this.tabPageRegelung.Text = "Regelung";
            this.tabPageRegelung.UseVisualStyleBackColor = true;
            // 
            // label_regulationTemperature
            // 
            this.label_regulationTemperature.Location = new System.Drawing.Point(8, 13);
            this.label_regulationTemperature.Name = "label_regulationTemperature";
            this.label_regulationTemperature.Text = "Temperature set value";
            this.label_regulationTemperature.AutoSize = true;
            // 
            // nud_regulationTemperature
            // 
            this.nud_regulationTemperature.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.nud_regulationTemperature.Value = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this.nud_regulationTemperature.Location = new System.Drawing.Point(150, 10);
            this.nud_regulationTemperature.Name = "nud_regulationTemperature";
            this.nud_regulationTemperature.Size = new System.Drawing.Size(70, 20);
            this.nud_regulationTemperature.TabIndex = 1;
            // 
            // checkBox_regulationEnabled
            // 
            this.checkBox_regulationEnabled.Location = new System.Drawing.Point(240, 12);
            this.checkBox_regulationEnabled.Name = "checkBox_regulationEnabled";
            this.checkBox_regulationEnabled.Size = new System.Drawing.Size(150, 17);
            this.checkBox_regulationEnabled.TabIndex = 2;
            this.checkBox_regulationEnabled.Text = "Regulation enabled";
            this.checkBox_regulationEnabled.UseVisualStyleBackColor = true;
            this.checkBox_regulationEnabled.CheckedChanged += new System.EventHandler(this.checkBox_regulationEnabled_CheckedChanged);
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(8, 41);
            this.label22.Name = "label22";
            this.label22.Text = "Power (W)";
            this.label22.AutoSize = true;
            // 
            // nud_regulationPower
            // 
            this.nud_regulationPower.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_regulationPower.Location = new System.Drawing.Point(150, 38);
            this.nud_regulationPower.Name = "nud_regulationPower";
            this.nud_regulationPower.Size = new System.Drawing.Size(70, 20);
            this.nud_regulationPower.TabIndex = 4;
            // 
            // btn_regulationStart
            // 
            this.btn_regulationStart.Location = new System.Drawing.Point(240, 36);
            this.btn_regulationStart.Name = "btn_regulationStart";
            this.btn_regulationStart.Size = new System.Drawing.Size(75, 23);
            this.btn_regulationStart.TabIndex = 5;
            this.btn_regulationStart.Text = "Start";
            this.btn_regulationStart.UseVisualStyleBackColor = true;
            this.btn_regulationStart.Click += new System.EventHandler(this.btn_regulationStart_Click);
            // 
            // btn_regulationStop
            // 
            this.btn_regulationStop.Enabled = false;
            this.btn_regulationStop.Location = new System.Drawing.Point(320, 36);
            this.btn_regulationStop.Name = "btn_regulationStop";
            this.btn_regulationStop.Size = new System.Drawing.Size(75, 23);
            this.btn_regulationStop.TabIndex = 6;
            this.btn_regulationStop.Text = "Stop";
            this.btn_regulationStop.UseVisualStyleBackColor = true;
            this.btn_regulationStop.Click += new System.EventHandler(this.btn_regulationStop_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label24);
            this.groupBox1.Controls.Add(this.nud_Regulation_pKLow);
            this.groupBox1.Controls.Add(this.nud_Regulation_iKlow);
            this.groupBox1.Controls.Add(this.nud_Regulation_dKlow);
            this.groupBox1.Controls.Add(this.nud_Regulation_pKHigh);
            this.groupBox1.Controls.Add(this.nud_Regulation_iKHigh);
            this.groupBox1.Controls.Add(this.nud_Regulation_dKHigh);
            this.groupBox1.Location = new System.Drawing.Point(8, 70);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(300, 110);
            this.groupBox1.Text = "PID";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(8, 43);
            this.label21.Name = "label21";
            this.label21.Text = "low";
            this.label21.AutoSize = true;
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(8, 73);
            this.label23.Name = "label23";
            this.label23.Text = "high";
            this.label23.AutoSize = true;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(60, 19);
            this.label24.Name = "label24";
            this.label24.Text = "P             I             D";
            this.label24.AutoSize = true;
            // 
            // nud_Regulation_pKLow
            // 
            this.nud_Regulation_pKLow.DecimalPlaces = 2;
            this.nud_Regulation_pKLow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_pKLow.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nud_Regulation_pKLow.Location = new System.Drawing.Point(60, 40);
            this.nud_Regulation_pKLow.Name = "nud_Regulation_pKLow";
            this.nud_Regulation_pKLow.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_pKLow.TabIndex = 3;
            // 
            // nud_Regulation_iKlow
            // 
            this.nud_Regulation_iKlow.DecimalPlaces = 2;
            this.nud_Regulation_iKlow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_iKlow.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nud_Regulation_iKlow.Location = new System.Drawing.Point(140, 40);
            this.nud_Regulation_iKlow.Name = "nud_Regulation_iKlow";
            this.nud_Regulation_iKlow.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_iKlow.TabIndex = 4;
            // 
            // nud_Regulation_dKlow
            // 
            this.nud_Regulation_dKlow.DecimalPlaces = 2;
            this.nud_Regulation_dKlow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_dKlow.Location = new System.Drawing.Point(220, 40);
            this.nud_Regulation_dKlow.Name = "nud_Regulation_dKlow";
            this.nud_Regulation_dKlow.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_dKlow.TabIndex = 5;
            // 
            // nud_Regulation_pKHigh
            // 
            this.nud_Regulation_pKHigh.DecimalPlaces = 2;
            this.nud_Regulation_pKHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_pKHigh.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nud_Regulation_pKHigh.Location = new System.Drawing.Point(60, 70);
            this.nud_Regulation_pKHigh.Name = "nud_Regulation_pKHigh";
            this.nud_Regulation_pKHigh.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_pKHigh.TabIndex = 6;
            // 
            // nud_Regulation_iKHigh
            // 
            this.nud_Regulation_iKHigh.DecimalPlaces = 2;
            this.nud_Regulation_iKHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_iKHigh.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nud_Regulation_iKHigh.Location = new System.Drawing.Point(140, 70);
            this.nud_Regulation_iKHigh.Name = "nud_Regulation_iKHigh";
            this.nud_Regulation_iKHigh.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_iKHigh.TabIndex = 7;
            // 
            // nud_Regulation_dKHigh
            // 
            this.nud_Regulation_dKHigh.DecimalPlaces = 2;
            this.nud_Regulation_dKHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nud_Regulation_dKHigh.Location = new System.Drawing.Point(220, 70);
            this.nud_Regulation_dKHigh.Name = "nud_Regulation_dKHigh";
            this.nud_Regulation_dKHigh.Size = new System.Drawing.Size(70, 20);
            this.nud_Regulation_dKHigh.TabIndex = 8;
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(8, 193);
            this.label25.Name = "label25";
            this.label25.Text = "Aux values";
            this.label25.AutoSize = true;
            // 
            // label_regulation_AuxValues
            // 
            this.label_regulation_AuxValues.Location = new System.Drawing.Point(100, 193);
            this.label_regulation_AuxValues.Name = "label_regulation_AuxValues";
            this.label_regulation_AuxValues.Size = new System.Drawing.Size(660, 20);
            this.label_regulation_AuxValues.Text = "";
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(8, 219);
            this.label26.Name = "label26";
            this.label26.Text = "Ergo status";
            this.label26.AutoSize = true;
            // 
            // label_regulation_ErgoStatus
            // 
            this.label_regulation_ErgoStatus.Location = new System.Drawing.Point(100, 219);
            this.label_regulation_ErgoStatus.Name = "label_regulation_ErgoStatus";
            this.label_regulation_ErgoStatus.Size = new System.Drawing.Size(660, 20);
            this.label_regulation_ErgoStatus.Text = "";
            // 
            // strokeNumberDataGridViewTextBoxColumn
            // 
            this.strokeNumberDataGridViewTextBoxColumn.DataPropertyName = "strokeNumber";
            this.strokeNumberDataGridViewTextBoxColumn.HeaderText = "Stroke";
            this.strokeNumberDataGridViewTextBoxColumn.Name = "strokeNumberDataGridViewTextBoxColumn";
            this.strokeNumberDataGridViewTextBoxColumn.ReadOnly = true;
            this.strokeNumberDataGridViewTextBoxColumn.Width = 60;
            // 
            // pAvgDataGridViewTextBoxColumn
            // 
            this.pAvgDataGridViewTextBoxColumn.DataPropertyName = "PAvg";
            this.pAvgDataGridViewTextBoxColumn.HeaderText = "P-avg";
            this.pAvgDataGridViewTextBoxColumn.Name = "pAvgDataGridViewTextBoxColumn";
            this.pAvgDataGridViewTextBoxColumn.ReadOnly = true;
            this.pAvgDataGridViewTextBoxColumn.Width = 60;
            // 
            // pMaxDataGridViewTextBoxColumn
            // 
            this.pMaxDataGridViewTextBoxColumn.DataPropertyName = "PMax";
            this.pMaxDataGridViewTextBoxColumn.HeaderText = "P-max";
            this.pMaxDataGridViewTextBoxColumn.Name = "pMaxDataGridViewTextBoxColumn";
            this.pMaxDataGridViewTextBoxColumn.ReadOnly = true;
            this.pMaxDataGridViewTextBoxColumn.Width = 60;
            // 
            // Length_mm
            // 
            this.Length_mm.DataPropertyName = "Length_mm";
            this.Length_mm.HeaderText = "Length mm";
            this.Length_mm.Name = "Length_mm";
            this.Length_mm.ReadOnly = true;
            this.Length_mm.Width = 60;
            // 
            // distanceDataGridViewTextBoxColumn
            // 
            this.distanceDataGridViewTextBoxColumn.DataPropertyName = "Distance";
            this.distanceDataGridViewTextBoxColumn.HeaderText = "Distance";
            this.distanceDataGridViewTextBoxColumn.Name = "distanceDataGridViewTextBoxColumn";
            this.distanceDataGridViewTextBoxColumn.ReadOnly = true;
            this.distanceDataGridViewTextBoxColumn.Width = 60;
            // 
            // rPMavgDataGridViewTextBoxColumn
            // 
            this.rPMavgDataGridViewTextBoxColumn.DataPropertyName = "RPMavg";
            this.rPMavgDataGridViewTextBoxColumn.HeaderText = "RPM avg";
            this.rPMavgDataGridViewTextBoxColumn.Name = "rPMavgDataGridViewTextBoxColumn";
            this.rPMavgDataGridViewTextBoxColumn.ReadOnly = true;
            this.rPMavgDataGridViewTextBoxColumn.Width = 60;
            // 
            // sPMDataGridViewTextBoxColumn
            // 
            this.sPMDataGridViewTextBoxColumn.DataPropertyName = "SPM";
            this.sPMDataGridViewTextBoxColumn.HeaderText = "SPM";
            this.sPMDataGridViewTextBoxColumn.Name = "sPMDataGridViewTextBoxColumn";
            this.sPMDataGridViewTextBoxColumn.ReadOnly = true;
            this.sPMDataGridViewTextBoxColumn.Width = 60;
            // 
            // pulseCountDataGridViewTextBoxColumn
            // 
            this.pulseCountDataGridViewTextBoxColumn.DataPropertyName = "pulseCount";
            this.pulseCountDataGridViewTextBoxColumn.HeaderText = "Pulses";
            this.pulseCountDataGridViewTextBoxColumn.Name = "pulseCountDataGridViewTextBoxColumn";
            this.pulseCountDataGridViewTextBoxColumn.ReadOnly = true;
            this.pulseCountDataGridViewTextBoxColumn.Width = 60;
            // 
            // BrakeLevel
            // 
            this.BrakeLevel.DataPropertyName = "BrakeLevel";
            this.BrakeLevel.HeaderText = "Brake level";
            this.BrakeLevel.Name = "BrakeLevel";
            this.BrakeLevel.ReadOnly = true;
            this.BrakeLevel.Width = 60;
            // 
            // pulseTextDataGridViewTextBoxColumn
            // 
            this.pulseTextDataGridViewTextBoxColumn.DataPropertyName = "pulseText";
            this.pulseTextDataGridViewTextBoxColumn.HeaderText = "Pulses";
            this.pulseTextDataGridViewTextBoxColumn.Name = "pulseTextDataGridViewTextBoxColumn";
            this.pulseTextDataGridViewTextBoxColumn.ReadOnly = true;
            this.pulseTextDataGridViewTextBoxColumn.Width = 300;
            // 
            // tStrokeBindingSource
            // 
            this.tStrokeBindingSource.DataMember = "tStroke";
            this.tStrokeBindingSource.DataSource = this.dataSetStroke1;
            // 
            // dataSetStroke1
            // 
            this.dataSetStroke1.DataSetName = "DataSetStroke";
            // 
            // rtbLog
            // 
            this.rtbLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rtbLog.Location = new System.Drawing.Point(0, 498);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new System.Drawing.Size(900, 180);
            this.rtbLog.TabIndex = 2;
            this.rtbLog.Text = "";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer_regulation
            // 
            this.timer_regulation.Interval = 500;
            this.timer_regulation.Tick += new System.EventHandler(this.timer_regulation_Tick);
            // 
            // openFileDialogFlashBrakeCtrl
            // 
            this.openFileDialogFlashBrakeCtrl.Filter = "Brake controller update (*.sc;*.s19)|*.sc;*.s19|All files|*.*";
            // 
            // openFileDialogDisplay
            // 
            this.openFileDialogDisplay.Filter = "Display update (*.hex)|*.hex|All files|*.*";
            // 
            // openFileDialogCalibration
            // 
            // 
            // openFileDialogStroke
            // 
            this.openFileDialogStroke.Filter = "Strokes (*.xml)|*.xml";
            // 
            // saveFileDialogStroke
            // 
            this.saveFileDialogStroke.Filter = "Strokes (*.xml)|*.xml";
            this.saveFileDialogStroke.DefaultExt = "xml";
            // 
            // saveFileDialogCalibCrypted
            // 
            this.saveFileDialogCalibCrypted.Filter = "*.kcr|*.kcr|*.kc0|*.kc0";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 700);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "DevelopTest";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudPacketNr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRPM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPulse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAddTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFlashPacketSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFlashPacketDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudServiceIMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRuderBrakelevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFreeBrake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RowerBremsVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_RowerSpeedVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_regulationTemperature)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_regulationPower)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_pKLow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_iKlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_dKlow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_pKHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_iKHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Regulation_dKHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetStroke1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tStrokeBindingSource)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPageCommunication.ResumeLayout(false);
            this.tabPageCommunication.PerformLayout();
            this.tabPageUpdate.ResumeLayout(false);
            this.tabPageUpdate.PerformLayout();
            this.tabPageCalibration.ResumeLayout(false);
            this.tabPageCalibration.PerformLayout();
            this.tabPageService.ResumeLayout(false);
            this.tabPageService.PerformLayout();
            this.tabPageRudern.ResumeLayout(false);
            this.tabPageRudern.PerformLayout();
            this.tabPageRegelung.ResumeLayout(false);
            this.tabPageRegelung.PerformLayout();
            this.gbExternalDevice.ResumeLayout(false);
            this.gbExternalDevice.PerformLayout();
            this.panelUpdateBremse.ResumeLayout(false);
            this.panelUpdateBremse.PerformLayout();
            this.panelUpdateDisplay.ResumeLayout(false);
            this.panelUpdateDisplay.PerformLayout();
            this.grbFlashExpertSettings.ResumeLayout(false);
            this.grbFlashExpertSettings.PerformLayout();
            this.grbSimulation.ResumeLayout(false);
            this.grbSimulation.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
