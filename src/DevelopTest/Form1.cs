/*
 * Main window of a serial-link tool for a brake controller. The constructor builds one
 * CommBrakeProtocol host and subscribes to its error, send, receive and flash-progress events. It
 * restores the COM port and recent-file lists from the registry, and reads an activation key that
 * switches feature flags on. Received messages go from host_OnReceive to the UI thread, where they
 * are logged and counted. Rower status words are gathered into rowerGraphList and stored as stroke
 * rows, and service replies fill the service tab as serviceIdx steps forward. Flash and
 * calibration progress comes in through host_OnFlashUpdateInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using Microsoft.Win32;
using System.Reflection;
using System.Threading;
using DevelopCommBrake;
using DevelopTest.Properties;
using CommBrake;
using System.Globalization;
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Timers;

namespace DevelopTest
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The single protocol instance, created in the constructor. Every handler in this form
        /// reads it through this static field.
        /// </summary>
        public static CommBrakeProtocol host;
        /// <summary>
        /// Cleared by every message that reaches the UI-thread part of host_OnReceive.
        /// </summary>
        private bool waitForAck;
        private bool Imax_manualUpdate;
        private bool secretEnabled;
        /// <summary>
        /// While above zero, a received message leaves the status label alone, and each received
        /// message lowers it by one. A value of 2, for example, keeps the next two messages out of
        /// the label.
        /// </summary>
        private int suppressStatus;
        private int timeoutCounter;
        /// <summary>
        /// Counts only messages handled on the UI thread, so messages dropped during a flash update
        /// without logging are not counted.
        /// </summary>
        private int RXCounter;
        private bool updatePorts;
        private bool ShiftPressed;
        private mruList mruUpdateBremsFile;
        private mruList mruUpdateDisplayFile;
        private mruList mruCalibrationFile;
        private bool logWhileUpdate;
        /// <summary>
        /// Start of the flash run, used to report its duration when host_OnFlashUpdateInfo sees it
        /// finish.
        /// </summary>
        private DateTime flashStartTime;
        /// <summary>
        /// The calibration box text as it stood after InitializeComponent, kept before any file can
        /// replace it.
        /// </summary>
        private string rtbCalibration_DefaultText;
        private string captionText;
        /// <summary>
        /// Set instead of refreshing the service values when a flash finishes and the close-port
        /// menu item is checked.
        /// </summary>
        private bool doClosePort;
        private int stepSize = 1;
        private int a;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageCommunication;
        private System.Windows.Forms.TabPage tabPageUpdate;
        private System.Windows.Forms.ToolStripStatusLabel tsslRXCounter;
        private System.Windows.Forms.ToolStripStatusLabel tsslLastRecv;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.RichTextBox rtbLog;
        private System.Windows.Forms.Button btnDevToMCT;
        private System.Windows.Forms.NumericUpDown nudPacketNr;
        private System.Windows.Forms.Label lblPacketNr;
        private System.Windows.Forms.GroupBox gbExternalDevice;
        private System.Windows.Forms.ComboBox coxBarcode;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.ComboBox cbxRecv;
        private System.Windows.Forms.Button btnRecv;
        private System.Windows.Forms.CheckBox cbxAutoPoll;
        private System.Windows.Forms.ComboBox coxAsciiText;
        private System.Windows.Forms.Button btnSendAsciiText;
        private System.Windows.Forms.OpenFileDialog openFileDialogFlashBrakeCtrl;
        private System.Windows.Forms.ComboBox cobUpdateBremsFile;
        private System.Windows.Forms.Button btnBrowseUpdateBremsFile;
        private System.Windows.Forms.Button btnStartUpdate;
        private System.Windows.Forms.TabPage tabPageCalibration;
        private System.Windows.Forms.Button btnWriteCalibration;
        private System.Windows.Forms.RichTextBox rtbCalibration;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rawViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logUpdateToolStripMenuItem;
        private System.Windows.Forms.Label lbFlashUpdateStatus;
        private System.Windows.Forms.GroupBox grbFlashExpertSettings;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nudFlashPacketDelay;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudFlashPacketSize;
        private System.Windows.Forms.ToolStripMenuItem expertSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logDescriptionToolStripMenuItem;
        private System.Windows.Forms.Button btnBrowseCalibrationfile;
        private System.Windows.Forms.ComboBox coxCalibrationFilename;
        private System.Windows.Forms.OpenFileDialog openFileDialogCalibration;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.OpenFileDialog openFileDialogDisplay;
        private System.Windows.Forms.Panel panelUpdateBremse;
        private System.Windows.Forms.Panel panelUpdateDisplay;
        private System.Windows.Forms.ComboBox cobUpdateDisplayFile;
        private System.Windows.Forms.Button btnUpdateDisplay;
        private System.Windows.Forms.Button btnBrowseUpdateDisplayFile;
        private System.Windows.Forms.Button btnScreendump;
        private System.Windows.Forms.Button btnClosePort;
        private System.Windows.Forms.ToolStripMenuItem closePortAfterBurnToolStripMenuItem;
        private System.Windows.Forms.NumericUpDown nudPulse;
        private System.Windows.Forms.NumericUpDown nudRPM;
        private System.Windows.Forms.HScrollBar hscrollRPM;
        private System.Windows.Forms.NumericUpDown nudAddTime;
        private System.Windows.Forms.Button btnAddTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cboxAutoSendAscii;
        private System.Windows.Forms.TabPage tabPageService;
        private System.Windows.Forms.Button btnServiceSaveIMax;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudServiceIMax;
        private System.Windows.Forms.Button btnServiceSaveSerial;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.TextBox txtServiceSerialNumberHex;
        private System.Windows.Forms.Button btnServiceIKorrektur;
        private System.Windows.Forms.Label lblIKorr;
        private System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtServiceBootRevision;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtServiceAppRevision;
        private System.Windows.Forms.Button btnServiceBrowseCalib;
        private System.Windows.Forms.Button btnServiceWriteCalibration;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnServiceTestIKorr;
        private System.Windows.Forms.Button btnServiceTestImax;
        private System.Windows.Forms.Button btnServiceRefresh;
        private System.Windows.Forms.ToolStripComboBox toolStripCoxUart;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtServiceElnerioName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtServiceCalibrationName;
        private System.Windows.Forms.GroupBox grbSimulation;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtCalc2Power;
        private System.Windows.Forms.TextBox txtCalc2RPM;
        private System.Windows.Forms.TextBox txtCalc2PWM;
        private System.Windows.Forms.TextBox txtCalc1PWM;
        private System.Windows.Forms.TextBox txtCalc1RPM;
        private System.Windows.Forms.TextBox txtCalc1Power;
        private System.Windows.Forms.TextBox txtServiceSerialNumberDec;
        private System.Windows.Forms.TabPage tabPageRudern;
        private System.Windows.Forms.TextBox txtStrokeValues;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevelopCommBrake.RuderGraph ruderGraph1;
        private DevelopCommBrake.DataSetStroke dataSetStroke1;
        private System.Windows.Forms.BindingSource tStrokeBindingSource;
        private System.Windows.Forms.Button btnRuderstatusStart;
        private System.Windows.Forms.Button btnSaveStrokes;
        private System.Windows.Forms.Button btnLoadStrokes;
        private System.Windows.Forms.OpenFileDialog openFileDialogStroke;
        private System.Windows.Forms.SaveFileDialog saveFileDialogStroke;
        private System.Windows.Forms.NumericUpDown nudRuderBrakelevel;
        private System.Windows.Forms.DataGridView dgvRower;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox tBoxRowerSelect;
        private System.Windows.Forms.Label lblRowerSQL;
        private System.Windows.Forms.Button btnSavedCrypted;
        private System.Windows.Forms.SaveFileDialog saveFileDialogCalibCrypted;
        private System.Windows.Forms.Label lblServiceCalibResult;
        private System.Windows.Forms.TextBox coxServiceCalibrationFile;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.NumericUpDown nudFreeBrake;
        private System.Windows.Forms.DataGridViewTextBoxColumn strokeNumberDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pAvgDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pMaxDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Length_mm;
        private System.Windows.Forms.DataGridViewTextBoxColumn distanceDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn rPMavgDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sPMDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pulseCountDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn BrakeLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn pulseTextDataGridViewTextBoxColumn;
        private System.Windows.Forms.ComboBox cobGraphSelect;
        private System.Windows.Forms.ToolStripMenuItem logAutoSendToolStripMenuItem;
        private System.Windows.Forms.NumericUpDown nud_RowerBremsVal;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.NumericUpDown nud_RowerSpeedVal;
        private System.Windows.Forms.CheckBox cbxRowerDA_RPM;
        private System.Windows.Forms.CheckBox cbxRowerFreewheel;
        private System.Windows.Forms.TabPage tabPageRegelung;
        private System.Windows.Forms.Label label_regulationTemperature;
        private System.Windows.Forms.NumericUpDown nud_regulationTemperature;
        private System.Windows.Forms.Button btn_regulationStop;
        private System.Windows.Forms.Button btn_regulationStart;
        private System.Windows.Forms.Timer timer_regulation;
        private System.Windows.Forms.CheckBox checkBox_regulationEnabled;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.NumericUpDown nud_regulationPower;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown nud_Regulation_pKLow;
        private System.Windows.Forms.NumericUpDown nud_Regulation_dKHigh;
        private System.Windows.Forms.NumericUpDown nud_Regulation_iKlow;
        private System.Windows.Forms.NumericUpDown nud_Regulation_iKHigh;
        private System.Windows.Forms.NumericUpDown nud_Regulation_dKlow;
        private System.Windows.Forms.NumericUpDown nud_Regulation_pKHigh;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label_regulation_AuxValues;
        private System.Windows.Forms.Label label_regulation_ErgoStatus;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label25;

        /// <summary>
        /// After EnableTabs this holds the four decoded secret words as one string of 32 hex
        /// digits, eight per word.
        /// </summary>
        private string sSecretKey = "";
        private uint[] secretKey = new uint[] { 0, 0, 0, 0 };
        /// <summary>
        /// The four secret words after XOR with the volume-derived value in EnableTabs.
        /// </summary>
        private uint[] secretArr = new uint[4];
        /// <summary>
        /// Its foreground is set to red in the constructor.
        /// </summary>
        DataGridViewCellStyle dgvCellStyleRed = new DataGridViewCellStyle();
        DataGridViewCellStyle dgvCellStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Win32 call used here only for the volume serial number; the name and file-system buffers
        /// are passed as null with size 0.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation(
            string Volume,
            StringBuilder VolumeName,
            uint VolumeNameSize,
            out uint SerialNumber,
            out uint SerialNumberLength,
            out uint flags,
            StringBuilder fs,
            uint fs_size);

        /// <summary>
        /// Returns 0 when the call fails or throws, because serNum starts at 0 and the exception is
        /// swallowed. The drive string goes straight to the Win32 call, which expects a root path
        /// such as C:\ with its trailing backslash.
        /// </summary>
        internal static uint GetVolumeSerial(string strDriveLetter)
        {
            uint serNum = 0;

            try
            {
                uint maxCompLength = 0;

                uint VolFlags;             

                GetVolumeInformation(strDriveLetter, null, 0, out serNum,
                    out maxCompLength, out VolFlags, null, 0);
                int err = Marshal.GetLastWin32Error();
            }
            catch (Exception err)
            {
                string s = err.Message;

            }

            return serNum;
        }
        
        /// <summary>
        /// Hashes the UTF-8 bytes of msg with MD5 and returns 32 upper-case hex digits, two per
        /// byte; for example, bytes 0x0A and 0xFF become "0AFF".
        /// </summary>
        internal static string calcMD5(string msg)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            
            md5.Initialize();

            byte[] bin = System.Text.Encoding.UTF8.GetBytes(msg);
            // The return value is ignored; the digest is read back through the Hash property,
            // which ComputeHash fills.
            md5.ComputeHash(bin);

            StringBuilder s = new StringBuilder();
            foreach (byte b in md5.Hash)
            {
                s.Append(string.Format("{0:X2}", b));
            }

            return(s.ToString());
        }

        /// <summary>
        /// Sets the Program feature flags from the registry value ActivationKey, tied to the key
        /// from GetSerialKey. Any parse failure or exception leaves the flags as they were, since
        /// the outer catch swallows everything.
        /// </summary>
        private void EnableTabs()
        {
            try
            {
                string s1 = GetSerialKey();
                ulong SerialKey;
                if (ulong.TryParse(s1, NumberStyles.AllowHexSpecifier, null, out SerialKey))
                {
                    // Folds the upper bits into the lower ones before truncating to 32 bits. For
                    // example, 0x12345678 XOR 0x1234 gives 0x1234444C.
                    uint sn0 = (uint)(SerialKey ^ (SerialKey >> 16));
                    string ms;
                    cSimpleRegistry.TryRead(RegPath, "ActivationKey", out ms, "0");
                    // The key must be 24 characters: 8 hex digits of encoded flags, then 16 check
                    // digits.
                    if (ms.Length == 24)
                    {
                        string encryptStr = ms.Substring(0, 8).ToUpper();
                        ms = ms.Substring(8);
                        // The check digits must equal the first 16 hex digits of the MD5 of the
                        // upper-cased flag digits followed by sn0 as 8 upper-case hex digits. They
                        // are compared ignoring case.
                        string chk = calcMD5(encryptStr + sn0.ToString("X8")).Substring(0, 16);

                        if (chk.Equals(ms, StringComparison.InvariantCultureIgnoreCase))
                        {
                            UInt32 enc = 0;
                            if (uint.TryParse(encryptStr, NumberStyles.AllowHexSpecifier, null, out enc))
                            {
                                // Undoing the XOR with sn0 gives the flag word. Bits 0 through 6
                                // then each switch one Program.show flag.
                                enc ^= sn0;

                                Program.showDebug = (enc & 1) != 0;
                                Program.showOptions = (enc & 2) != 0;
                                Program.showBurn = (enc & 4) != 0;
                                Program.showBurnDisplay = (enc & 8) != 0;
                                Program.showBurnBremse = (enc & 0x10) != 0;
                                Program.showCalibration = (enc & 0x20) != 0;
                                Program.showService = (enc & 0x40) != 0;
                                cSimpleRegistry.TryRead(RegPath, "SecretKey", out sSecretKey, "0");
                                // SecretKey is read as colon-separated hex words. With fewer than
                                // four parts, the indexing below throws and the catch ends the
                                // method, after the Program flags have already been set.
                                string[] scrt = sSecretKey.Split(':');
                                secretArr = new uint[4];
                                sSecretKey = "";
                                for(int i = 0; i < 4; i++)
                                {
                                    // A word that does not parse becomes 0 and then just sn0 after
                                    // the XOR.
                                    uint.TryParse(scrt[i], NumberStyles.AllowHexSpecifier, null, out secretArr[i]);
                                    secretArr[i] ^= sn0;
                                    sSecretKey += string.Format("{0:X8}", secretArr[i]);
                                }
                                // secretEnabled is set only when three characters taken from the
                                // hash of the joined words match the fixed value below.
                                chk = calcMD5(sSecretKey).Substring(2, 3);
                                if (chk == "C1D")
                                    secretEnabled = true;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        string currentPortname = "";
        string currentRowerFilename = "";
        private int RowerSPUResolution = 8;
        CommBrake.ByteList cryptedCalibrationData = new ByteList();
        string calibCurrentFilename = "";
        PID temperaturePID = new PID();
        public Form1()
        {
            InitializeComponent();

            // Designer items are strings of the form "label;value" or just "label". Each becomes a
            // ListEntry whose value is the number after ';', or its index when there is none. For
            // example, "Speed" at index 2 gets value 2. A non-numeric value makes int.Parse throw.
            for (int i = 0; i < cobGraphSelect.Items.Count; i++)
            {
                string s = cobGraphSelect.Items[i] as string;
                string[] arr = s.Split(new char[] { ';' });
                int val = i;
                if(arr.Length > 1)
                {
                    val = int.Parse(arr[1]);
                }
                cobGraphSelect.Items[i] = new DevelopCommBrake.ListEntry(arr[0], val);
            }
            // Assumes the list holds at least four items.
            cobGraphSelect.SelectedIndex = 3;

            // This list object replaces the one from the field initializer and is the same list
            // ParseStatusRower appends to. These preset values therefore become the first samples
            // joined into the first stroke row.
            rowerGraphList = new List<int> {
            114, 132, 156, 190, 234,  32, 180, 104,   81,   69,   60,   54,   50,   48,   45,   43,
              42,   42,   42,   41,   42,   42,   43,   33,   43,   44,   47,   48,   49,   52,   54,   56,
              59,   61,   65,   69,   72,   78,   86,   93,  101};
            ruderGraph1.SetStrokeRoute(rowerGraphList);

            // Calls the CheckedChanged handlers directly with null arguments, so the checked
            // states from the designer take effect at startup.
            logUpdateToolStripMenuItem_CheckedChanged(null, null);
            expertSettingsToolStripMenuItem_CheckedChanged(null, null);

            RegPath = String.Format("SOFTWARE\\{0}\\App", Text);

            mruUpdateBremsFile = new mruList(Form1.RegPath + "\\BremsCtrlFiles");
            mruUpdateDisplayFile = new mruList(Form1.RegPath + "\\PlattformFiles");
            mruCalibrationFile = new mruList(Form1.RegPath + "\\CalibrationFiles");
            dgvCellStyleRed.ForeColor = Color.Red;

            if (cbxRecv.Items.Count > 0)
                cbxRecv.Text = cbxRecv.Items[0].ToString();


            // Events are attached right after creation, before anything is sent.
            host = new CommBrakeProtocol();
            host.OnError += new CommBrake.delegateOnError(host_OnError);
            host.OnSend += host_OnSend;
            host.OnReceive += host_OnReceive;
            host.OnFlashUpdateInfo += host_OnFlashUpdateInfo;
            // The protocol version is stored in hundredths; 215, for example, shows as "2.15".
            Text = String.Format(CultureInfo.InvariantCulture, "{0} App r{1} Protocoll {2:F2} r{3}",
                Text, RENBEBEX.Tools.AssemblyFileVersion.svn_revision, host.ProtocollVersion / 100.0, host.GetRevision());

            // With a resource file set, the form uses a fixed caption and skips EnableTabs, so the
            // feature flags keep their Program defaults.
            if (Program.resourceFile != null)
            {
                this.Text = "Plattform2011 Updater";
            }
            else
                EnableTabs();

            // Saved only after the caption is final.
            captionText = this.Text;

            UpdatePortList();

            // A comPort of -1 means no port is preset in Program. The last port from the registry
            // is restored only if it is still in the current list; otherwise the first listed port
            // is chosen.
            if (Program.comPort == -1)
            {
                string s;
                if (cSimpleRegistry.TryRead(RegPath, "ComPort", out s, "") &&
                    toolStripCoxUart.Items.Contains(s))
                    toolStripCoxUart.Text = s;
                if (toolStripCoxUart.Text == "" && toolStripCoxUart.Items.Count > 0)
                    toolStripCoxUart.SelectedIndex = 0;
            }
            else
            {
                toolStripCoxUart.Text = String.Format("COM{0}", Program.comPort);
                // The port list holds no such item here, so the text alone opens nothing.
                if (toolStripCoxUart.SelectedIndex == -1)
                    cbxComPort_SelectedIndexChanged(null, null);
            }

            // Each recent-file list fills its combo box, and the first entry is selected when
            // there is one.
            cobUpdateBremsFile.Items.AddRange(mruUpdateBremsFile.list.ToArray());
            if (cobUpdateBremsFile.Items.Count > 0)
                cobUpdateBremsFile.SelectedIndex = 0;

            cobUpdateDisplayFile.Items.AddRange(mruUpdateDisplayFile.list.ToArray());
            if (cobUpdateDisplayFile.Items.Count > 0)
                cobUpdateDisplayFile.SelectedIndex = 0;

            // "<default>" at index 0 stands for the designer text saved here. The first recent
            // file, at index 1, is chosen when any exists.
            rtbCalibration_DefaultText = rtbCalibration.Text;
            coxCalibrationFilename.Items.Add("<default>");
            coxCalibrationFilename.Items.AddRange(mruCalibrationFile.list.ToArray());
            if (coxCalibrationFilename.Items.Count >= 2)
                coxCalibrationFilename.SelectedIndex = 1;
            else
                coxCalibrationFilename.SelectedIndex = 0;

            // In updater mode the calibration text is not parsed.
            if (Program.resourceFile != null)
                return;
            // Parses whatever the calibration box holds at this point into host.calibration. This
            // is skipped when "<default>" is selected.
            if (coxCalibrationFilename.SelectedIndex != 0)
                host.calibration.TextToCalibrationData(rtbCalibration.Lines);
        }
        private System.Collections.Generic.List<int> rowerGraphList = new System.Collections.Generic.List<int>();
        /// <summary>
        /// May be raised off the UI thread. It then calls itself again on the UI thread through a
        /// blocking Invoke, and exceptions are swallowed.
        /// </summary>
        void host_OnFlashUpdateInfo(FlashUpdateInfo updateInfo)
        {
            try
            {
                if (rtbLog.InvokeRequired)
                    rtbLog.Invoke(new delegateFlashUpdateInfo(host_OnFlashUpdateInfo), updateInfo);
                else
                {
                    // Calibration writes report their own finish, judged by updateInfo.isRunning,
                    // in red or green and then reread the service values. Flash updates are judged
                    // by host.flashUpdate.isRunning instead.
                    if (updateInfo.sourceCalib)
                    {
                        if (!updateInfo.isRunning && updateInfo.written >= 0)
                        {
                            lblServiceCalibResult.Text = updateInfo.text;
                            if (updateInfo.isError)
                                lblServiceCalibResult.ForeColor = Color.Red;
                            else
                                lblServiceCalibResult.ForeColor = Color.Green;
                            btnServiceRefresh_Click(null, null);
                        }
                    }
                    else if (!host.flashUpdate.isRunning && updateInfo.written >= 0)
                    {
                        // Formatted with two decimals in the current culture; 93.456 seconds shows
                        // as 93.46.
                        TimeSpan ts = DateTime.Now - flashStartTime;
                        string s = String.Format("Flash finished (duration {0:N2} seconds)", ts.TotalSeconds);
                        lblServiceCalibResult.Text = s;
                        lblServiceCalibResult.ForeColor = Color.Green;
                        OutText(s);
                        OutText(updateInfo.text);
                        // Forces the progress bar to full on completion.
                        updateInfo.written = toolStripProgressBar1.Maximum;
                        if (closePortAfterBurnToolStripMenuItem.Checked)
                            doClosePort = true;
                        else
                            btnServiceRefresh_Click(null, null);
                    }
                    // Negative or too-large counts leave the bar unchanged.
                    if (updateInfo.written >= 0 && updateInfo.written <= toolStripProgressBar1.Maximum)
                        toolStripProgressBar1.Value = updateInfo.written;
                    lbFlashUpdateStatus.Text = updateInfo.text;
                    tsslLastRecv.Text = updateInfo.text;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Restarts the service read sequence from step zero and sends the first request.
        /// </summary>
        private void GetAllServiceValues()
        {
            servicePacketCount = 0;
            serviceIdx = 0;
            GetNextServiceValue();
        }

        void host_OnReceive(CommBrakeMsg msg)
        {
            try
            {
                // Messages that arrive during a flash update without logging are dropped here,
                // before the UI-thread switch, so they touch no counter or field.
                if (!logWhileUpdate && host.flashUpdate.isRunning)
                    return;
                if (rtbLog.InvokeRequired)
                    rtbLog.Invoke(new delegateCommBrakeMsg(host_OnReceive), msg);
                else
                {
                    string extraText;
                    string text = msgToText(msg, out extraText);

                    // Each calibration-table reply moves the progress bar one step, stopping at
                    // its maximum.
                    if (msg.cmd == eCommBrakeCmd.CBC_Kalibrationstabelle_RW &&
                        toolStripProgressBar1.Value < toolStripProgressBar1.Maximum)
                        toolStripProgressBar1.Value += 1;

                    RXCounter++;
                    waitForAck = false;

                    // Toggles between two greens so each new message is visible even when the
                    // count text barely changes.
                    if (tsslRXCounter.BackColor == Color.Lime)
                        tsslRXCounter.BackColor = Color.LimeGreen;
                    else
                        tsslRXCounter.BackColor = Color.Lime;
                    tsslRXCounter.Text = String.Format("rx={0}", RXCounter);

                    // The status label is not overwritten while the rower tab is shown.
                    if (suppressStatus == 0 && tabControl.SelectedTab.Name != "tabPageRudern")
                        tsslLastRecv.Text = text;
                    // Traffic is logged when auto-poll is off, or when logging of auto-sent
                    // traffic is on.
                    if (!cbxAutoPoll.Checked || logAutoSendToolStripMenuItem.Checked)
                    {
                        if (extraText != "")
                            extraText = "\n" + extraText;
                        OutText(Color.Green, "RCV: " + msg.ToString() + extraText);
                        if (logDescriptionToolStripMenuItem.Checked)
                            OutText(Color.DarkGreen, "    " + text);
                    }
                    if (msg.cmd == eCommBrakeCmd.CBC_StatusRower)
                        ParseStatusRower(msg);
                    if (suppressStatus > 0)
                        suppressStatus--;
                    // Text messages carry no service data, so only binary messages reach the
                    // service handling.
                    if(!msg.isAsciiMessage)
                        ServiceReceived(msg);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stroke samples start at byte 24 and are read as 16-bit words, so a data length of 30
        /// gives the words at 24, 26 and 28. A STROKE_BEGIN marker first closes the current stroke
        /// and is then appended, so it becomes the first sample of the next one.
        /// </summary>
        private void ParseStatusRower(CommBrakeMsg msg)
        {
            for (int i = 24; i < msg.dataLength; i += sizeof(UInt16))
            {

                int val = msg.GetWord(i);
                if (val == (int)RuderMarker.STROKE_BEGIN) //Ident erkannt -> neuer Schlagzyklus
                    FinishStrokeSamples(msg);
                rowerGraphList.Add(val);
            }
        }

        private void FinishStrokeSamples(CommBrakeMsg msg)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Joins the samples with ", ", turning [5, 7, 9] into "5, 7, 9". The lambda checks sb,
            // which is the same builder as x.
            sb = rowerGraphList.Aggregate(sb, (x, y) => x.Append((sb.Length == 0 ? "" : ", ") + y));
            string strRes = sb.ToString();

            bool setFocusCell = false;
            // The selection follows the new row only if the cursor was on the last row. With no
            // current cell the address row is -1, which also matches an empty grid.
            Point cell = dgvRower.CurrentCellAddress;
            if (cell.Y == dgvRower.Rows.Count - 1)
                setFocusCell = true;

            DataSetStroke.tStrokeRow row = dataSetStroke1.tStroke.NewtStrokeRow();
            if (msg != null)
            {
                // The stroke summary fields are words at fixed byte offsets in the same status
                // message whose marker closed the stroke.
                row.strokeNumber = msg.GetWord(2);
                row.SPM = msg.GetWord(4);
                row.PAvg = msg.GetWord(6);
                row.PMax = msg.GetWord(8);
                row.Length_mm = msg.GetWord(10);
                row.RPMavg = msg.GetWord(14);
                row.Distance = msg.GetWord(16);
                row.BrakeLevel = msg.GetWord(22);
            }
            else
                row.strokeNumber = -1;
            row.pulseCount = rowerGraphList.Count;
            row.pulseText = strRes;
            dataSetStroke1.tStroke.AddtStrokeRow(row);

            // With every row hidden by the filter there is no row to move to.
            if (setFocusCell && dgvRower.Rows.Count > 0)
                dgvRower.CurrentCell = dgvRower.Rows[dgvRower.Rows.Count - 1].Cells[0];

            // Cleared only after the row has been stored, so the next stroke starts empty.
            rowerGraphList.Clear();
        }
        /// <summary>
        /// Step counter of the service read sequence. The value 100 stops it from advancing on
        /// expected replies.
        /// </summary>
        int serviceIdx = 0;
        bool blocking = false;
        /// <summary>
        /// When a reply with this command arrives, it is reset to CBC_SetBrakePwr and the step
        /// advances.
        /// </summary>
        CommBrake.eCommBrakeCmd serviceExpectedResponse;
        /// <summary>
        /// Set one second ahead whenever a StartApp reply arrives.
        /// </summary>
        DateTime serviceTimeoutAt;
        int servicePacketCount = 0;
        bool regulation_RequestAuxValues;

        /// <summary>
        /// Advances the service sequence first, then copies values from the reply into the service
        /// tab.
        /// </summary>
        void ServiceReceived(CommBrakeMsg msg)
        {
            if(serviceIdx != 100)
            {
                if(serviceExpectedResponse == msg.cmd)
                {
                    serviceExpectedResponse = CommBrake.eCommBrakeCmd.CBC_SetBrakePwr;
                    serviceIdx++;
                }
            }
            switch(msg.cmd)
            {
                case CommBrake.eCommBrakeCmd.CBC_Versions:
                    if (msg.dataLength > 8)
                    {
                        txtServiceBootRevision.Text = msg.GetWord(0).ToString();
                        txtServiceAppRevision.Text = msg.GetWord(6).ToString();

                        // When the word at offset 8 is not zero, the step advances once more, so a
                        // matching Versions reply moves serviceIdx by two.
                        int n = msg.GetWord(8);
                        if (n == 0)
                        {
                            txtServiceCalibrationName.Text = "n/a";
                            txtServiceElnerioName.Text = "n/a";
                        }
                        else
                            serviceIdx++;
                    }
                    break;

                case CommBrake.eCommBrakeCmd.CBC_StartApp:
                    serviceTimeoutAt = DateTime.Now.AddSeconds(1);
                    if (msg.dataLength >= 4)
                    {
                        // Differing words at offsets 0 and 2 set serviceIdx to 100, which halts
                        // the sequence.
                        if (msg.GetWord(0) != msg.GetWord(2))
                            serviceIdx = 100;
                    }
                    break;

                case CommBrake.eCommBrakeCmd.CBC_Imax:
                    // Skipped while the value is being edited manually.
                    if (!Imax_manualUpdate)
                    {
                        // The Tag is set before Value, so it is already 1 when any ValueChanged
                        // handler runs. The device value is in tenths; 125 shows as 12.5.
                        nudServiceIMax.Tag = 1;
                        nudServiceIMax.Value = (decimal)msg.GetWord(0) / 10;
                    }
                    break;

                case CommBrake.eCommBrakeCmd.CBC_SerialNumber:
                    // A non-null Tag freezes the displayed serial number.
                    if (txtServiceSerialNumberHex.Tag != null)
                        break;
                    txtServiceSerialNumberHex.Text = msg.GetLong(0).ToString("X8");
                    // The field is editable only while the device reports FFFFFFFF.
                    txtServiceSerialNumberHex.Enabled = txtServiceSerialNumberHex.Text=="FFFFFFFF";
                    break;

                case CommBrake.eCommBrakeCmd.CBC_RespInfoValues:
                    if (msg.dataLength < 2)
                        break;
                    // The first word selects which info the reply carries, and the remaining bytes
                    // from offset 2 are its text.
                    switch (msg.GetWord(0))
                    {
                        case (int)ServiceInfos.ProductName:
                            {
                                string s = CommBrakeProtocol.ByteArrayToString(msg.data.GetRange(2, msg.data.Count - 2).ToArray());
                                txtServiceCalibrationName.Text = s;
                            }
                            break;
                        case (int)ServiceInfos.ElnerioName:
                            {
                                string s = CommBrakeProtocol.ByteArrayToString(msg.data.GetRange(2, msg.data.Count - 2).ToArray());
                                txtServiceElnerioName.Text = s;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the command name without its "CBC_" prefix, followed by a description. For
        /// example, CBC_Imax starts with "Imax". Text messages return a fixed label and leave
        /// extraText empty.
        /// </summary>
        string msgToText(CommBrakeMsg msg, out string extraText)
        {
            string cmdtxt = msg.cmd.ToString();
            extraText = "";
            if (msg.isAsciiMessage)
                return "Text Message";
            else if (cmdtxt.StartsWith("CBC_"))
                cmdtxt = cmdtxt.Substring(4);
            else
                cmdtxt = cmdtxt + "-UNKNOWN";

            // A fallback that MessageToString may replace; it also receives extraText by
            // reference.
            string text = "not supported in the light version " + msg.ToString();
            MessageToString(msg, ref extraText, ref text);
            return String.Format("{0} {1}", cmdtxt, text);
        }
    }
}
