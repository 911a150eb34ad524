/*
 * Provides the tab-page handlers of the main form, covering several separate areas. Calibration
 * files are loaded from Motorola S19 with a 36-byte comment block and an image at 0x1E00,
 * optionally crypted and saved again. Other areas are the display flash update, the service tab,
 * rower stroke recording and graphing, a PID temperature regulation loop and a few calculators.
 * Most handlers build a CommBrakeMsg and send it through the shared host connection. State shared
 * across calls lives in fields such as cryptedCalibrationData, blocking, Imax_manualUpdate,
 * serviceEntered and regulation_RequestAuxValues, which tie related handlers together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using CommBrake;
using DevelopCommBrake;
using System.Linq;

namespace DevelopTest
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Loads a calibration file and fills cryptedCalibrationData with a 3-byte header followed
        /// by the image bytes read from 0x1E00, leaving the data uncrypted. Results and errors go
        /// to rtbCalibration, and nothing is thrown for a missing or short comment block.
        /// </summary>
        void LoadFile_kcr(string filename)
        {
            // Cleared first, so a failed or invalid load leaves the buffer empty rather than
            // holding data from the previous file.
            cryptedCalibrationData.Clear();

            // Same loader settings as LoadFile_kc0 and btnSavedCrypted_Click, so all three read
            // and write the same S19 layout.
            HexLoader loader = new HexLoader(eFileType.MotorolaS19, 2, 0xFFFF);

            bool loaded = loader.Load(filename);
            if (loaded)
            {
                rtbCalibration.Text = "Calibration loaded\n";

                // The comment block has to hold at least 36 bytes: version at 0, software type at
                // 1, calibration name at 2..15 and device name at 16..35.
                if (loader.CommentData.Count >= 36)
                {
                    byte version = loader.CommentData[0];
                    SoftwareType softType = new SoftwareType(loader.CommentData[1]);
                    // The calibration name is taken from bytes 2 to 15 and the device name from
                    // bytes 16 to 35.
                    string currentCalib = ByteListToString(loader.CommentData.GetRange(2, 14));
                    string deviceName = ByteListToString(loader.CommentData.GetRange(16, 20));

                    // insert the calib/crypt header - addition 2 byte original version and original SwVersion, that are important for creating the final calig_kc0 file
                    ByteList bl_header = new ByteList();
                    // 0xcc marks this buffer as coming from this loader; LoadFile_kc0 writes 0xc0
                    // in the same position.
                    bl_header.Add(0xcc);
                    bl_header.Add(version);
                    bl_header.Add((byte)softType.softwareType);
                    // Here the header is added before the image bytes, so the buffer starts with
                    // the three header bytes and then the data from 0x1E00.
                    cryptedCalibrationData.AddRange(bl_header);

                    IMemoryImage mi = loader.GetMemoryImage();
                    // The number of bytes taken comes from GetUsedSize, queried from 0x1E00 with
                    // 0x100 as its second argument, and that many bytes are then read from the
                    // same start address.
                    int length = mi.GetUsedSize(0x1E00, 0x100);
                    cryptedCalibrationData.AddRange(mi.GetRange(0x1E00, length));

                    rtbCalibration.AppendText(string.Format("Table version: {0}\n", version));
                    rtbCalibration.AppendText(string.Format("SW-Type      : {0}/{1}\n", softType.softwareType, softType.ToString()));
                    rtbCalibration.AppendText(string.Format("Calib        : '{0}'\n", currentCalib));
                    rtbCalibration.AppendText(string.Format("DeviceName   : '{0}'\n", deviceName));
                }
                else
                {
                    rtbCalibration.AppendText("Invalid file format");
                }
            }
            else
            {
                rtbCalibration.Text = "Calibration loading failed";
            }
        }
        /// <summary>
        /// Same loading and comment-block checks as LoadFile_kcr, but the image is crypted with the
        /// secret key before the header is added. The header starts with 0xc0 instead of 0xcc.
        /// </summary>
        void LoadFile_kc0(string filename)
        {
            cryptedCalibrationData.Clear();
            
            HexLoader loader = new HexLoader(eFileType.MotorolaS19, 2, 0xFFFF);

            bool loaded = loader.Load(filename);
            if (loaded)
            {
                rtbCalibration.Text = "Calibration loaded\n";

                // Same 36-byte comment-block layout as in LoadFile_kcr.
                if (loader.CommentData.Count >= 36)
                {
                    byte version = loader.CommentData[0];
                    SoftwareType softType = new SoftwareType(loader.CommentData[1]);
                    string currentCalib = ByteListToString(loader.CommentData.GetRange(2, 14));
                    string deviceName = ByteListToString(loader.CommentData.GetRange(16, 20));

                    // insert the calib/crypt header - addition 2 byte original version and original SwVersion, that are important for creating the final calig_kc0 file
                    ByteList bl_header = new ByteList();
                    // The header is built here but added only after crypting, so its three bytes
                    // never pass through CryptCalibData2.
                    bl_header.Add(0xc0);
                    bl_header.Add(version);
                    bl_header.Add((byte)softType.softwareType);

                   
                    IMemoryImage mi = loader.GetMemoryImage();
                    int length = mi.GetUsedSize(0x1E00, 0x100);
                    cryptedCalibrationData.AddRange(mi.GetRange(0x1E00, length));


                    // Calculate the values with the corresponding kc0-key
                    cryptedCalibrationData = host.calibration.CryptCalibData2(cryptedCalibrationData, secretKey, eEndian.Big);
                    // Removes the 94 bytes at offsets 418 through 511 of the crypted data, so the
                    // buffer must hold at least 512 bytes at this point.
                    cryptedCalibrationData.RemoveRange(418, 94);    // remove the "bad" calib-header from the kcr recording (0x33/..., incl the kcr hash) => total 0x5E byte to remove)     
                    // Inserted at index 0, so the final layout is 0xc0, version, software type and
                    // then the trimmed crypted data.
                    cryptedCalibrationData.InsertRange(0, bl_header);

                    rtbCalibration.AppendText(string.Format("Table version: {0}\n", version));
                    rtbCalibration.AppendText(string.Format("SW-Type      : {0}/{1}\n", softType.softwareType, softType.ToString()));
                    rtbCalibration.AppendText(string.Format("Calib        : '{0}'\n", currentCalib));
                    rtbCalibration.AppendText(string.Format("DeviceName   : '{0}'\n", deviceName));
                }
                else
                {
                    rtbCalibration.AppendText("Invalid file format");
                }
            }
            else
            {
                rtbCalibration.Text = "Calibration loading failed";
            }
        }
        /// <summary>
        /// Reads the embedded resource named by Program.resourceFile as UTF-8 text into the loader.
        /// If no resource has that name, GetManifestResourceStream returns null and the
        /// StreamReader constructor throws. That exception is caught and shown by
        /// btnUpdateDisplay_Click.
        /// </summary>
        bool LoadResourceFile(HexLoader hexLoader)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            var stream = new StreamReader(assembly.GetManifestResourceStream(Program.resourceFile), System.Text.Encoding.UTF8);

            return hexLoader.Load(stream);
        }
        /// <summary>
        /// Starts a display flash update: loads the hex image on the UI thread, reconnects the
        /// port, sets the flash parameters and hands the loaded image to the update thread. Any
        /// exception is shown in the output and in the status label.
        /// </summary>
        private void btnUpdateDisplay_Click(object sender, EventArgs e)
        {
            try
            {
                string filename = cobUpdateDisplayFile.Text;
                // The combo box is disabled when Form1_Load fixed the file from
                // Program.updateFileDisplay, and in that case the recently-used list is not
                // touched.
                if (cobUpdateDisplayFile.Enabled)
                {
                    mruUpdateDisplayFile.Update(filename, cobUpdateDisplayFile);
                }

                // loading the file in the flashupdate thread may cause a timeout running the thread
                // therefore the loading is proceeded in the main thred first
                // then starting the flashupdate thread with that memory image
                flashStartTime = DateTime.Now;
                string text = string.Format("FlashUpdate DISPLAY with file '{0}' started", filename);
                OutText(text);
                lbFlashUpdateStatus.Text = text;
                
                HexLoader loader = new HexLoader(eFileType.IntelHex, 1, 0xFFFF);

                // Normal working release-file
                bool loaderResult;
                // An embedded resource takes precedence over the file name in the combo box
                // whenever Program.resourceFile is set.
                if (Program.resourceFile == null)
                {
                    loaderResult = loader.Load(filename);
                }
                else
                {
                    loaderResult = LoadResourceFile(loader);
                }

                if (loaderResult == true)
                {
                    // Show the active device-port
                    text = "Reconnect to " + toolStripCoxUart.Text;
                    OutText(text);
                    lbFlashUpdateStatus.Text = text;
                    string port = host.InitPort(toolStripCoxUart.Text);
                    // InitPort signals success only with the exact string "OK"; any other string
                    // is shown as the port error and stops the update before flashing.
                    if (port != "OK")
                    {
                        text = "Port: " + port;
                        OutText(text);
                        lbFlashUpdateStatus.Text = text;
                        return;
                    }

                    loader.memory.WordSize = 1;
                    toolStripProgressBar1.Value = 0;
                    // The progress bar range is set to 480 * 1024 = 491520 before the update
                    // starts.
                    toolStripProgressBar1.Maximum = 480 * 1024;
                    // Restoring the defaults first means the packet size set on the next line, and
                    // the expert packet delay, always override whatever RestoreSettings loads.
                    host.flashUpdate.RestoreSettings();
                    host.flashUpdate.WORDS_PER_PACKET = 128;
                    
                    // The packet delay from the form is applied only in expert mode; otherwise the
                    // restored value stays in effect.
                    if (expertSettingsToolStripMenuItem.Checked)
                    {
                        host.flashUpdate.PacketDelay = (int)nudFlashPacketDelay.Value;
                    }

                    host.flashUpdate.StartFlashUpdateDisplay(loader);
                }
                else
                {
                    text = "File import error: " + loader.lastError;
                    OutText(text);
                    lbFlashUpdateStatus.Text = text;
                }
            }
            catch (Exception ex)
            {
                OutText(ex.Message);
                lbFlashUpdateStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Pre-fills the dialog with the current combo text and writes the chosen file back only
        /// when the user confirms.
        /// </summary>
        private void btnBrowseUpdateDisplayFile_Click(object sender, EventArgs e)
        {
            openFileDialogDisplay.FileName = cobUpdateDisplayFile.Text;
            DialogResult res = openFileDialogDisplay.ShowDialog();
            if (res == DialogResult.OK)
            {
                string filename = openFileDialogDisplay.FileName;
                cobUpdateDisplayFile.Text = filename;
            }
        }

        /// <summary>
        /// Applies the startup options from Program: window size and position, files fixed in
        /// advance, and which tab pages and panels are visible.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (Program.AutoClosePort)
            {
                closePortAfterBurnToolStripMenuItem.Checked = true;
            }
            // A width or X of -1 means no stored value, and the designer size or location is kept.
            if (Program.size.Width != -1)
            {
                this.Size = Program.size;
            }
            if (Program.location.X != -1)
            {
                this.Location = Program.location;
            }

            // A file given in advance is locked in: its combo box is disabled and the browse
            // button hidden, so btnUpdateDisplay_Click also skips the recently-used update.
            if (Program.updateFileDisplay != "")
            {
                this.cobUpdateDisplayFile.Items.Clear();
                this.cobUpdateDisplayFile.Items.Add(Program.updateFileDisplay);
                this.cobUpdateDisplayFile.Text = Program.updateFileDisplay;
                this.cobUpdateDisplayFile.Enabled = false;
                this.btnBrowseUpdateDisplayFile.Visible = false;
            }
            if (Program.updateFileBremse != "")
            {
                this.cobUpdateBremsFile.Enabled = false;
                this.cobUpdateBremsFile.Text = Program.updateFileBremse;
                this.btnBrowseUpdateBremsFile.Visible = false;
            }
            if (Program.updateFileCalibration != "")
            {
                this.coxCalibrationFilename.Enabled = false;
                this.coxCalibrationFilename.Text = Program.updateFileCalibration;
                // With a fixed calibration file the text box is read-only, which also makes
                // rtbCalibration_TextChanged stop parsing edits.
                this.rtbCalibration.ReadOnly = true;
                this.btnBrowseCalibrationfile.Visible = false;   
            }

            if (!Program.showDebug)
            {
                // Removing the pages from the tab control hides them completely, including their
                // Enter handlers.
                tabControl.Controls.Remove(tabPageCommunication);
                tabControl.Controls.Remove(tabPageRudern);
                tabControl.Controls.Remove(tabPageRegelung);
            }
            this.optionsToolStripMenuItem.Visible = Program.showOptions;
            if (!Program.showCalibration)
            {
                tabControl.Controls.Remove(tabPageCalibration);
            }
            if (!Program.showService)
            {
                tabControl.Controls.Remove(tabPageService);
            }
            if (!Program.showBurn)
            {
                tabControl.Controls.Remove(tabPageUpdate);
            }
            else
            {
                // These panels are set only when the update page stays, since otherwise they are
                // not shown anyway.
                panelUpdateDisplay.Visible = Program.showBurnDisplay;
                panelUpdateBremse.Visible = Program.showBurnBremse;
            }
            // Mono leaves the page that becomes selected after a removal hidden.
            if (tabControl.SelectedTab != null)
                tabControl.SelectedTab.Show();
            tabControl.Refresh();

            btnSavedCrypted.Visible = secretEnabled;
            if (secretEnabled)
            {
                // The key is passed to the calibration object only when secret functions are
                // enabled; the crypted-save button is hidden otherwise.
                host.calibration.SetKey(secretArr);
            }
        }


        private void btnScreendump_Click(object sender, EventArgs e)
        {
            CommBrakeMsg msg = new CommBrakeMsg();
            msg.SetAsciiMsg("SI4733\n\r");
            msg.Send();
        }

        private void btnClosePort_Click(object sender, EventArgs e)
        {
            host.ClosePort();
        }

        /// <summary>
        /// Sends an RPM value to the device and keeps the numeric box and the scroll bar in step
        /// with each other. The blocking flag stops the ValueChanged raised by setting nudRPM.Value
        /// from updating the controls again in a nested call.
        /// </summary>
        private void rpmUpdate(int rpmValue)
        {
            if (!blocking)
            {
                blocking = true;
                // Setting these values can fire nudRPM_ValueChanged, which calls back into this
                // method while blocking is still true.
                nudRPM.Value = rpmValue;
                hscrollRPM.Value = rpmValue;
                blocking = false;
            }
            CommBrakeMsg msg = new CommBrakeMsg();
            msg.SetAsciiMsg("SI4720\n\r");  // Enter BL-Mode
            msg.Send();
            // The RPM value is sent as decimal text after the command, for example "SI4604
            // 1500\n\r" for 1500.
            msg.SetAsciiMsg(string.Format("SI4604 {0}\n\r", rpmValue)); // Update RPM
            msg.Send();
        }

        private void nudRPM_ValueChanged(object sender, EventArgs e)
        {
            rpmUpdate((int)nudRPM.Value);
        }

        private void hscrollRPM_Scroll(object sender, ScrollEventArgs e)
        {
            rpmUpdate(hscrollRPM.Value);
        }

        private void nudPulse_ValueChanged(object sender, EventArgs e)
        {
            CommBrakeMsg msg = new CommBrakeMsg();
            msg.SetAsciiMsg("SI4720\n\r");  // Enter BL-Mode
            msg.Send();
            msg.SetAsciiMsg(string.Format("SI4605 {0}\n\r", (int)nudPulse.Value)); // Update Pulse
            msg.Send();
        }

        private void btnAddTime_Click(object sender, EventArgs e)
        {
            CommBrakeMsg msg = new CommBrakeMsg();
            msg.SetAsciiMsg("SI4720\n\r");  // Enter BL-Mode
            msg.Send();
            msg.SetAsciiMsg(string.Format("SI4606 {0}\n\r", (int)nudAddTime.Value)); // Update Time
            msg.Send();
        }

        /// <summary>
        /// Parses the hex serial, unlocks the secret functions, saves the serial, and then
        /// refreshes the service values.
        /// </summary>
        private void btnServiceSaveSerial_Click(object sender, EventArgs e)
        {
            uint serial;
            // AllowHexSpecifier accepts bare hex digits only, so "1A2B" gives 0x1A2B while a "0x"
            // prefix makes parsing fail.
            if (UInt32.TryParse(txtServiceSerialNumberHex.Text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out serial))
            {
                // The unlock message is sent before the save command in the same click.
                CommBrakeMsg scmd_secretEnable = new CommBrakeMsg(eCommBrakeCmd.CBC_EnableSecretFunctions, "00 00 00 00 00 00 00 00");  // Secret FirmwareUnlock
                scmd_secretEnable.Send();

                CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_SaveSerialNumber);
                msg.AddUInt32(serial);
                msg.Send();
            }
            // Runs even when parsing fails, so the fields are reloaded from the device in every
            // case.
            btnServiceRefresh_Click(null, null);
        }

        /// <summary>
        /// Sends the save command without a value; the value saved is the one last sent by
        /// btnServiceTestImax_Click.
        /// </summary>
        private void btnServiceSaveIMax_Click(object sender, EventArgs e)
        {
            CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_SaveImax);
            msg.Send();

            btnServiceRefresh_Click(null, null);
        }

        /// <summary>
        /// A non-null Tag marks one change that is not a manual edit: that change only clears the
        /// Tag. Any other change enables the test button, disables saving until a test has been
        /// sent, and sets Imax_manualUpdate.
        /// </summary>
        private void nudServiceIMax_ValueChanged(object sender, EventArgs e)
        {
            if (nudServiceIMax.Tag == null)
            {
                btnServiceTestImax.Enabled = true;
                btnServiceSaveIMax.Enabled = false;
                Imax_manualUpdate = true;
            }
            else
            {
                nudServiceIMax.Tag = null;
            }
        }

        /// <summary>
        /// Sends the current Imax to the device for testing after unlocking the secret functions,
        /// and only then allows it to be saved.
        /// </summary>
        private void btnServiceTestImax_Click(object sender, EventArgs e)
        {
            CommBrakeMsg scmd_secretEnable = new CommBrakeMsg(eCommBrakeCmd.CBC_EnableSecretFunctions, "00 00 00 00 00 00 00 00");  // Secret FirmwareUnlock
            scmd_secretEnable.Send();
            CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_Set_Imax_RegSpeed_DA);
            // The box value is scaled by 10 and truncated toward zero, so 24.0 becomes 240 and
            // 24.57 becomes 245. Values that do not fit a UInt16 make the decimal conversion throw
            // an OverflowException.
            UInt16 val = (UInt16)(10m * nudServiceIMax.Value);
            msg.AddUInt16(val);
            msg.AddUInt16(0x100);
            msg.AddUInt16(511);

            // The Imax word is followed by the two fixed words 0x100 and 511 in the same message.
            msg.Send();
            btnServiceSaveIMax.Enabled = true;
        }

        /// <summary>
        /// Clears the Imax manual-edit flag, the serial Tag and the revision and name fields before
        /// GetAllServiceValues fills them again.
        /// </summary>
        private void btnServiceRefresh_Click(object sender, EventArgs e)
        {
            Imax_manualUpdate = false;
            txtServiceSerialNumberHex.Tag = null;
            txtServiceAppRevision.Text = "";
            txtServiceBootRevision.Text = "";
            txtServiceCalibrationName.Text = "";
            txtServiceElnerioName.Text = "";

            GetAllServiceValues();
        }

        /// <summary>
        /// The Tag set here is cleared again in btnServiceRefresh_Click.
        /// </summary>
        private void txtServiceSerialNumber_Enter(object sender, EventArgs e)
        {
            txtServiceSerialNumberHex.Tag = 1;
        }

        private void txtServiceSerialNumber_TextChanged(object sender, EventArgs e)
        {
            // The comparison is exact and case-sensitive: only the text "FFFFFFFF" disables
            // saving, while "ffffffff" leaves the button enabled.
            btnServiceSaveSerial.Enabled = txtServiceSerialNumberHex.Text != "FFFFFFFF";
        }

        private void nudServiceIMax_Enter(object sender, EventArgs e)
        {
            Imax_manualUpdate = true;
        }

        private void toolStripCoxUart_DropDown(object sender, EventArgs e)
        {
            UpdatePortList();    
        }
        /// <summary>
        /// Failed parses leave the out value at 0, so an empty or non-numeric box is computed as 0
        /// rather than skipped.
        /// </summary>
        void CalcPWMFromPowerRPM()
        {
            int power;
            int.TryParse(txtCalc1Power.Text, out power);
            int rpm;
            int.TryParse(txtCalc1RPM.Text, out rpm);
            txtCalc1PWM.Text = host.PowerRpmToDA(power, rpm).ToString();
        }
        /// <summary>
        /// Follows the same rule: unparsable text counts as 0 for either input.
        /// </summary>
        void CalcPowerFromPWMRPM()
        {
            int pwm;
            int.TryParse(txtCalc2PWM.Text, out pwm);
            int rpm;
            int.TryParse(txtCalc2RPM.Text, out rpm);
            txtCalc2Power.Text = host.RpmDAToPower(rpm, pwm).ToString();
        }
        private void txtCalc1Power_TextChanged(object sender, EventArgs e)
        {
            CalcPWMFromPowerRPM();
        }

        private void txtCalc1RPM_TextChanged(object sender, EventArgs e)
        {
            CalcPWMFromPowerRPM();
        }

        private void txtCalc2PWM_TextChanged(object sender, EventArgs e)
        {
            CalcPowerFromPWMRPM();
        }

        private void txtCalc2RPM_TextChanged(object sender, EventArgs e)
        {
            CalcPowerFromPWMRPM();
        }

        /// <summary>
        /// In editable mode, every text change is parsed as calibration data. "OK" is shown only
        /// when data results; an empty result leaves both status texts as they were.
        /// </summary>
        private void rtbCalibration_TextChanged(object sender, EventArgs e)
        {
            if (rtbCalibration.ReadOnly == false)
            {
                // try to read the calibration data
                ByteList data = host.calibration.TextToCalibrationData(rtbCalibration.Lines);
                if (data.Count > 0)
                {
                    lbFlashUpdateStatus.Text = "OK";
                    tsslLastRecv.Text = "OK";
                }
            }
        }

        /// <summary>
        /// F5 shows the simulation group, and F6 opens a new non-modal activation form each time it
        /// is pressed.
        /// </summary>
        private void toolStripCoxUart_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F5:
                    this.grbSimulation.Show();
                    break;
                case Keys.F6:
                    FormActivation f = new FormActivation();
                    f.Show();
                    break;
            }
        }
        /// <summary>
        /// Derives a 10-character key from the volume serial of C:\. The serial is turned into
        /// decimal text and passed to calcMD5, and characters 2 through 11 of the result are kept.
        /// The result therefore needs at least 12 characters, or Substring throws.
        /// </summary>
        internal static string GetSerialKey()
        {
            uint volumeSerial = GetVolumeSerial("C:\\");
            string md5 = calcMD5(volumeSerial.ToString());
            return md5.Substring(2, 10);
        }

        /// <summary>
        /// Mirrors the decimal serial into the hex box as uppercase hex without padding, so 255
        /// becomes "FF". That in turn fires the hex box's TextChanged, which sets the save button
        /// state. Text that is not a valid uint leaves the hex box unchanged.
        /// </summary>
        private void txtServiceSerialNumberDec_TextChanged(object sender, EventArgs e)
        {
            uint serial;
            if (uint.TryParse(txtServiceSerialNumberDec.Text, out serial))
            {
                txtServiceSerialNumberHex.Text = string.Format("{0:X}", serial);
            }
        }
        /// <summary>
        /// Builds a fixed stroke status message with fixed setup words and samples and loops it back, for
        /// testing the rower view without a device.
        /// </summary>
        void AddSimulatedStroke()
        {
            // The graph list is cleared so the looped-back stroke is drawn on its own.
            rowerGraphList.Clear();
            List<int> samples = new List<int>();
            samples.Add(20299);
            samples.Add(114);
            samples.Add(132);
            samples.Add(156);
            samples.Add(190);
            samples.Add(234);
            samples.Add(32);
            samples.Add(180);
            samples.Add(104);
            samples.Add(81);
            samples.Add(69);
            samples.Add(60);
            samples.Add(54);
            samples.Add(50);
            samples.Add(48);
            samples.Add(45);
            samples.Add(43);
            samples.Add(42);
            samples.Add(42);
            samples.Add(42);
            samples.Add(41);
            samples.Add(42);
            samples.Add(42);
            samples.Add(43);
            samples.Add(33);
            samples.Add(43);
            samples.Add(44);
            samples.Add(47);
            samples.Add(48);
            samples.Add(49);
            samples.Add(52);
            samples.Add(54);
            samples.Add(56);
            samples.Add(59);
            samples.Add(61);
            samples.Add(65);
            samples.Add(69);
            samples.Add(72);
            samples.Add(78);
            samples.Add(86);
            samples.Add(93);
            samples.Add(101);
            samples.Add(34);

            CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_StatusRower);
            // The message starts with a zero word and the current stroke count from the dataset,
            // followed by the setup words and then one UInt16 per sample.
            msg.AddInt16(0x0000);
            msg.AddUInt16((UInt16)dataSetStroke1.tStroke.Count);
            msg.AddInt16(20);    //pulseResolution
            msg.AddInt16(240);   //IMax =240
            msg.AddInt16(420);    //IMaxStroke =420
            msg.AddInt16(1018);   //IMaxEnd =1018
            msg.AddInt16(6000);   //rpmMax
            msg.AddInt16(60);     //rpmStroke
            msg.AddInt16(0x5555);    //paddle-Filter
            msg.AddInt16(200);    //rpmFilter
            msg.AddInt16(198);    //rpmLAFilter
            msg.AddInt16(10);    //strokestate
            foreach (int sample in samples)
                msg.AddUInt16((UInt16)sample);
            a *= 2;
            // LoopSend is used instead of the Send call found elsewhere in this file.
            msg.LoopSend();
        }
        /// <summary>
        /// Toggles stroke recording based on the auto-poll check box. While polling it stops
        /// polling and finishes the samples; otherwise it clears the dataset, configures the device
        /// and starts polling.
        /// </summary>
        private void btnRuderstatusStart_Click(object sender, EventArgs e)
        {
            if (cbxAutoPoll.Checked)
            {
                SetAutoPoll(false);
                FinishStrokeSamples(null);   
            }
            else
            {
                dataSetStroke1.Clear();
                CommBrakeMsg msgRowerControlOn = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeEnable);
                msgRowerControlOn.Send();
                // The 20 ms pauses between messages block the UI thread.
                Thread.Sleep(20);

                SendRowerSetup();
                Thread.Sleep(20);

                SetRowerControlLine();
                // Auto-poll is switched on only after the setup and the control line are in place,
                // and SendCommBrakeMessage then sends the first request.
                SetAutoPoll(true);

                SendCommBrakeMessage();
            }
        }

        /// <summary>
        /// Sends four UInt16 words in a fixed order: the flag word, the free-brake value, the brake
        /// value and the speed value.
        /// </summary>
        private void SendRowerSetup()
        {
            CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_WriteSetup);
            int flag = 0;
            if (cbxRowerFreewheel.Checked)
            {
                // Bit 15 marks freewheel, bit 14 marks DA RPM, and the low bits come from the
                // selected graph entry. Freewheel plus DA RPM with a bitmask of 0x0003 gives
                // 0xC003.
                flag |= 0x8000;
            }
            if (cbxRowerDA_RPM.Checked)
            {
                flag |= 0x4000;
            }
            // A ListEntry must be selected in cobGraphSelect here, because the as-cast gives null
            // otherwise and reading graphBitmask then throws.
            flag |= (cobGraphSelect.SelectedItem as ListEntry).graphBitmask;

            msg.AddUInt16((ushort)flag);
            msg.AddUInt16((ushort)nudFreeBrake.Value);
            msg.AddUInt16((ushort)nud_RowerBremsVal.Value);
            msg.AddUInt16((ushort)nud_RowerSpeedVal.Value);
            msg.Send();
        }

        /// <summary>
        /// Writes the brake level and free brake as hex bytes, with the free brake split into a
        /// high and a low byte. For example, level 10 and free brake 300 give "05  00 0A  01 2C":
        /// 300 / 256 truncates to 1 and 300 % 256 is 44 (0x2C).
        /// </summary>
        private void SetRowerControlLine()
        {
            coxBarcode.Text = string.Format("05  00 {0:X2}  {1:X2} {2:X2}", (int)nudRuderBrakelevel.Value, (int)(nudFreeBrake.Value / 256), (int)(nudFreeBrake.Value % 256));
        }

        /// <summary>
        /// Saves all strokes as XML and makes that file current for the title; errors from the
        /// dialog or the write are shown in a message box.
        /// </summary>
        private void btnSaveStrokes_Click(object sender, EventArgs e)
        {
            try
            {
                if (saveFileDialogStroke.ShowDialog() == DialogResult.OK)
                {                
                    dataSetStroke1.WriteXml(saveFileDialogStroke.FileName);
                    currentRowerFilename = saveFileDialogStroke.FileName;
                    UpdateTitle();
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void btnLoadStrokes_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialogStroke.ShowDialog() == DialogResult.OK)
                {
                    string filename = openFileDialogStroke.FileName;
                    LoadRowerXML(filename);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the stroke dataset with the file contents and makes that file current for the
        /// title. It then parses each row's comma-separated pulse text, skipping any entry that is
        /// not an integer.
        /// </summary>
        private void LoadRowerXML(string filename)
        {
            // Without the Clear, ReadXml would merge the file's rows into the rows already loaded.
            dataSetStroke1.Clear();
            dataSetStroke1.ReadXml(filename);

            currentRowerFilename = filename;
            UpdateTitle();

            List<int> pwmAllList = new List<int>();

            foreach (DataSetStroke.tStrokeRow row in dataSetStroke1.tStroke.AsEnumerable())
            {
                string[] pulses = row.pulseText.Split(",".ToCharArray());
                foreach (string s in pulses)
                {
                    int val;
                    if (int.TryParse(s, out val))
                    {
                        pwmAllList.Add(val);
                    }
                }
            }
        }

        /// <summary>
        /// Shows statistics for the range selected in the graph: the encoder sum, the PWM sum and
        /// an RPM value derived from the encoder sum.
        /// </summary>
        private void ruderGraph1_SelectedValueChanged(object sender, EventArgsSelected e)
        {
            if (e.SelectedOffset != -1)
            {
                // Keeps values that are negative or have no bit from 12 up set, which drops the
                // marker values added as 0x10000 plus a stroke number. The separator 32 passes
                // the filter.
                List<int> posVals = ruderGraph1.StrokeList.values.Where(x => x < 0 || (x & ~0x0FFF)==0).ToList();
                // The offset and count index the filtered list, so the positions of markers that
                // were dropped do not shift the selection.
                IEnumerable<int> subset = posVals.Skip(e.SelectedOffset).Take(e.SelectedCount);
                Console.WriteLine(subset.Count());
                int sumEncoder = subset.Sum();
                // The encoder sum is scaled by the resolution and divided by 1000 for display. A
                // sum of 500 at resolution 20 gives 10000, which is shown as "RPM=10.0".
                int sumUS = sumEncoder * RowerSPUResolution;
                float sumPosUS = subset.Where(x => x > 0).Sum();
                if (sumPosUS > 0)
                {
                    // Each count stands for RowerSPUResolution µs. For example, with 10 samples,
                    // resolution 20 and a sum of 1000, the result is 6e9 / 2e6 = 3000.
                    sumPosUS = 600000000.0f*e.SelectedCount / (100.0f * RowerSPUResolution * sumPosUS);
                }
                // The PWM values are taken with the same offset and count but without the marker
                // filter.
                subset = ruderGraph1.PWMList.Skip(e.SelectedOffset).Take(e.SelectedCount);
                int sumPWM = subset.Sum();
                string text = string.Format("enc={0} pwm={1} RPM={2:0.0} Resolution={3}µs", sumEncoder, sumPWM, sumUS / 1000.0f, sumPosUS, e.SelectedOffset, e.SelectedOffset + e.SelectedCount - 1, e.SelectedCount, RowerSPUResolution);
                tsslLastRecv.Text = text;
            }
            else
            {
                tsslLastRecv.Text = String.Format("No selection");
            }
        }

        private void RowerSetupChanged(object sender, EventArgs e)
        {
            SendRowerSetup();
        }

        /// <summary>
        /// Rebuilds the graph route from the selected grid rows.
        /// </summary>
        private void dgvRower_SelectionChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv == null || dgv.CurrentRow == null)
            {
                return;
            }
            List<int> lindex = new List<int>();
            foreach(object obj in dgv.SelectedRows)
            {
                DataGridViewRow row = obj as DataGridViewRow;
                lindex.Add(row.Index);
            }
            // Sorting the indexes makes the route follow the grid order, not the order in which
            // the rows were selected.
            lindex.Sort();
            List<int> routeList = new List<int>();
            foreach (int index in lindex)
            {
                DataRowView drv = dgv.Rows[index].DataBoundItem as DataRowView;
                // Mono reports the selection change while a filter rebinds the rows, before they are bound.
                if (drv == null)
                    continue;
                DataSetStroke.tStrokeRow dataRow = drv.Row as DataSetStroke.tStrokeRow;
                string pulseText = dataRow.pulseText;
                int strokeNo = dataRow.strokeNumber;

                string[] pulses = pulseText.Split(",".ToCharArray());
                // Each stroke is framed by a begin marker, its pulses, and a final value of
                // STROKE_NUMBER plus the stroke number. Negative stroke numbers are clamped to 0
                // by Math.Max.
                routeList.Add((int)RuderMarker.STROKE_BEGIN);
                foreach (string s in pulses)
                {
                    int val;
                    if (int.TryParse(s, out val))
                    {
                        routeList.Add(val);
                    }
                }
                routeList.Add((int)RuderMarker.STROKE_NUMBER + Math.Max(0, strokeNo));
            }
            ruderGraph1.SetStrokeRoute(routeList);
        }

        /// <summary>
        /// The text is used directly as the binding source's row-filter expression. An invalid
        /// expression throws, and its message replaces "OK" in the status box.
        /// </summary>
        private void tBoxRowerSelect_TextChanged(object sender, EventArgs e)
        {
            try
            {
                tStrokeBindingSource.Filter = tBoxRowerSelect.Text;
                txtStrokeValues.Text = "OK";
            }
            catch (System.Exception ex)
            {
                txtStrokeValues.Text = ex.Message;
            }
        }

        private void nudRuderBrakelevel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only an uppercase 'S' triggers the simulation; other keys pass through to the
            // numeric box.
            if (e.KeyChar == 'S')
            {
                AddSimulatedStroke();
            }
        }

        /// <summary>
        /// Saves the calibration text as a crypted S19 file. The first 0x24 (36) bytes of the plain
        /// data become the file's header block, and the crypted data is written at 0x1E00, the
        /// address the loaders read from.
        /// </summary>
        private void btnSavedCrypted_Click(object sender, EventArgs e)
        {
            ByteList bl = host.calibration.TextToCalibrationData(rtbCalibration.Lines);
            // More than 40 bytes are required; with 40 or fewer nothing happens and no dialog
            // opens.
            if (bl.Count > 40)
            {
                ByteList header = new ByteList();
                header.AddRange(bl.GetRange(0, 0x24));
                
                // The default output is crypted with the little-endian setting and then
                // byte-swapped in groups of 4. This is computed before the dialog opens, even if
                // the user then cancels.
                ByteList cryptedData = host.calibration.CryptCalibData(bl, eEndian.Little);
                cryptedData = host.calibration.ByteSwap(cryptedData, 4);               
                saveFileDialogCalibCrypted.FileName = Path.GetFileNameWithoutExtension(calibCurrentFilename);
                if (saveFileDialogCalibCrypted.ShowDialog() == DialogResult.OK)
                {
                    // The extension check is case-insensitive, so ".KC0" also selects the
                    // secret-key, big-endian crypting, which replaces the swapped data completely.
                    if (saveFileDialogCalibCrypted.FileName.ToLower().EndsWith(".kc0"))
                    {
                        cryptedData = host.calibration.CryptCalibData(bl, secretKey, eEndian.Big);
                    }
                    HexLoader filedata = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
                    filedata.memory.endianType = eEndian.Little;
                    filedata.memory.AddRange(0x1E00, cryptedData);
                    filedata.SaveToFile(saveFileDialogCalibCrypted.FileName, header);
                    
                    UpdateTitle();
                }
            }
        }

        // Mono raises the page's Enter again at every focus move inside it. As on Windows, the
        // refresh runs only when the page is entered; its Leave ends that.
        bool serviceEntered;

        /// <summary>
        /// The refresh runs on the first Enter only; serviceEntered stays true until
        /// tabPageService_Leave resets it.
        /// </summary>
        private void tabPageService_Enter(object sender, EventArgs e)
        {
            if (!serviceEntered)
                btnServiceRefresh_Click(null, null);
            serviceEntered = true;
        }

        private void tabPageService_Leave(object sender, EventArgs e)
        {
            serviceEntered = false;
        }

        private void BrakelevelFreeChanged(object sender, EventArgs e)
        {
            SetRowerControlLine();
        }

        /// <summary>
        /// Starts the regulation loop: it swaps the button states, starts the timer, resets the PID
        /// with the gains from the form and subscribes to received messages. Start is disabled
        /// until stop is pressed, so only one subscription is active per run.
        /// </summary>
        private void btn_regulationStart_Click(object sender, EventArgs e)
        {
            btn_regulationStart.Enabled = false;
            btn_regulationStop.Enabled = true;
            timer_regulation.Enabled = true;

            if (checkBox_regulationEnabled.Checked)
            {
                // With regulation enabled, the power starts at 0 and is then set by the PID on
                // each aux-value reply.
                nud_regulationPower.Value = 0;
            }
            temperaturePID.Config_Low(nud_Regulation_pKLow.Value, nud_Regulation_iKlow.Value, nud_Regulation_dKlow.Value);
            temperaturePID.Config_High(nud_Regulation_pKHigh.Value, nud_Regulation_iKHigh.Value, nud_Regulation_dKHigh.Value);
            // Reset comes after both configurations, so the new gains start from a cleared state.
            temperaturePID.Reset();

            host.OnReceive += new delegateCommBrakeMsg(regulation_OnReceive);
            CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeEnable);
            msg.Send();
        }

        private void btn_regulationStop_Click(object sender, EventArgs e)
        {
            btn_regulationStart.Enabled = true;
            btn_regulationStop.Enabled = false;
            timer_regulation.Enabled = false;
            // Delegate removal matches on target and method, so this new delegate removes the one
            // added in btn_regulationStart_Click.
            host.OnReceive -= new delegateCommBrakeMsg(regulation_OnReceive);
        }

        /// <summary>
        /// Handles only aux-value and ergo-status messages; all other commands are ignored.
        /// </summary>
        private void regulation_OnReceive(CommBrakeMsg msg)
        {
            string hex = "";
            string ascii = "";
            switch (msg.cmd)
            {
                case eCommBrakeCmd.CBC_AuxValues:
                    MessageToString(msg, ref hex, ref ascii);

                    // Word 4 of the aux values is used as the measured temperature for the PID.
                    double temperature = msg.GetWord(4);
                    label_regulation_AuxValues.Text = ascii;

                    regulationCalc(temperature);

                    break;
                case eCommBrakeCmd.CBC_StatusErgo:
                    MessageToString(msg, ref hex, ref ascii);
                    label_regulation_ErgoStatus.Text = ascii;
                    break;
            }
        }
        /// <summary>
        /// Runs the PID only when regulation is enabled, and clamps the result to 0..600 before
        /// writing it to the power box. For example, a PID output of -35 becomes 0 and 720 becomes
        /// 600.
        /// </summary>
        private void regulationCalc(double istTemperature)
        {
            if (checkBox_regulationEnabled.Checked == true)
            {
                double power = temperaturePID.Calculate((decimal)istTemperature, nud_regulationTemperature.Value);
                    
                //limit the power
                if (power < 0)
                {
                    power = 0;
                }
                if (power > 600)
                {
                    power = 600;
                }
                nud_regulationPower.Value = (decimal)power;
            }
        }
        /// <summary>
        /// Alternates between two requests on successive ticks: one tick asks for aux values and
        /// the next sends the current power. Each request is therefore sent every second tick.
        /// </summary>
        private void timer_regulation_Tick(object sender, EventArgs e)
        {
            CommBrakeMsg msg = new CommBrakeMsg();
            if (regulation_RequestAuxValues)
            {
                msg.cmd = eCommBrakeCmd.CBC_GetAuxValues;
            }
            else
            {
                // The power box value is truncated to a short before it is sent.
                short setPower = (short)nud_regulationPower.Value;
                msg.cmd = eCommBrakeCmd.CBC_SetBrakePwr;
                msg.AddInt16(setPower);
            }
            msg.Send();
            regulation_RequestAuxValues = !regulation_RequestAuxValues;
        }

        /// <summary>
        /// Only the temperature label's enabled state follows the check box; the PID input itself
        /// is gated in regulationCalc.
        /// </summary>
        private void checkBox_regulationEnabled_CheckedChanged(object sender, EventArgs e)
        {
            label_regulationTemperature.Enabled = checkBox_regulationEnabled.Checked;
        }

        /// <summary>
        /// Disposes the designer components container only when disposing is true, before the base
        /// form disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
