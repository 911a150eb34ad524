/*
 * Decodes, logs and sends brake-controller messages for a WinForms test form, and also handles
 * serial port choice, polling, service queries and flash and calibration uploads. MessageToString
 * turns a received message into readable data text, and CBStatusToText expands the status bits.
 * Send, error and finish events, like the rest of the form, write to the log through OutText,
 * which hands the work to the UI thread when needed. timer1_Tick drives the repeating work: it
 * closes the port on request, ages the acknowledgement wait, resends the typed message or ASCII
 * text, and steps the service query sequence while that tab is visible. Typed messages are parsed
 * by BuildMsgFromString, and calibration files are loaded by ReloadCalibrationFile before they are
 * written through host.calibration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CommBrake;
using System.IO;
using System.Globalization;
using System.Drawing;
using System.Security.Cryptography;

namespace DevelopTest
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sets dataText to a readable form of msg's payload, chosen by command; an unknown command
        /// leaves dataText as passed in. extraText is appended to, not replaced, so the caller's
        /// starting value is kept. Offsets step by two, and the length checks (at least 14 bytes
        /// before reading offset 12) treat each field as a two-byte word at that byte offset.
        /// </summary>
        private void MessageToString(CommBrakeMsg msg, ref string extraText, ref string dataText)
        {
            switch (msg.cmd)
            {
                case eCommBrakeCmd.CBC_StatusErgo: // StatusErgo
                    {
                        string tmpText;
                        // The last two ergo fields are optional, and short payloads show "--"
                        // instead. For example, dataLength 14 prints the word at offset 12 as
                        // P-Ist1W but shows BrakeLevel as "--".
                        if (msg.dataLength >= 14)
                            tmpText = msg.GetWord(12).ToString();
                        else
                            tmpText = "--";
                        string tmpTextL;
                        if (msg.dataLength >= 16)
                            tmpTextL = msg.GetWord(14).ToString();
                        else
                            tmpTextL = "--";
                        dataText = string.Format("P-Ist {0}W, DA-Ist {1}, RPM {2}, Stat={3}, I-Ist={4} SPU-Count={5} P-Ist1W={6} BrakeLevel={7}",
                            msg.GetWord(0),
                            msg.GetWord(2),
                            msg.GetWord(4),
                            msg.GetWord(6),
                            msg.GetWord(8),
                            msg.GetWord(10),
                            tmpText,
                            tmpTextL);
                        // The word at offset 6 is the status bit field, which is also printed as
                        // Stat in dataText.
                        extraText += CBStatusToText(msg.GetWord(6));
                        if (msg.dataLength >= 18)
                            dataText += string.Format(" Ronde {0:0.0}", msg.GetWord(16) / 10d);
                        break;
                    }
                case eCommBrakeCmd.CBC_StatusRower: // RowerStatus
                    {
                        // Twelve fixed words fill the first 24 bytes, and the "#" value counts the
                        // words that follow them, e.g. a 30-byte payload gives #3.
                        dataText = string.Format("status={0} Strokes {1}, SPM {2} P-Avg {3}W, P-Max {4}W, Length={5}mm, vSpeed={6}m/h RPM-S={7} Distance {8}m, Set-DA={9} I-Ist={10}mA BL={11} #{12}",
                            msg.GetWord(0), msg.GetWord(2), msg.GetWord(4), msg.GetWord(6), msg.GetWord(8), msg.GetWord(10), msg.GetWord(12), msg.GetWord(14), msg.GetWord(16), msg.GetWord(18), msg.GetWord(20), msg.GetWord(22), (msg.dataLength - 24) / 2);
                        extraText += CBStatusToText(msg.GetWord(0));
                        // Unlike the ergo case, the whole accumulated extraText, including
                        // whatever the caller passed in, is also appended to dataText.
                        dataText += " Status:" + extraText;
                        break;
                    }
                case eCommBrakeCmd.CBC_SetBrakeLevel:
                    {
                        dataText = string.Format("BrakeLevel {0}",
                           msg.GetWord(0));
                        break;
                    };
                case eCommBrakeCmd.CBC_Versions:
                    {
                        // The word at offset 8 tells where the reply came from: zero shows "Boot",
                        // any other value "App".
                        dataText = string.Format("BOOT_SVN_REV={0} HW_Plat={1} HW_Rev={2} App_Rev={3} Src={4}",
                            msg.GetWord(0),
                            msg.GetWord(2),
                            msg.GetWord(4),
                            msg.GetWord(6),
                            msg.GetWord(8) == 0 ? "Boot" : "App");
                        break;
                    }
                case eCommBrakeCmd.CBC_AuxValues:
                    {
                        dataText = string.Format("Dreh={0} Direction={1} Temp={2} AD_P24V={3} AD_Poti={4} AD_Res={5}",
                            msg.GetWord(0),
                            msg.GetWord(2),
                            msg.GetWord(4),
                            msg.GetWord(6),
                            msg.GetWord(8),
                            msg.GetWord(10));
                        break;
                    }
                case eCommBrakeCmd.CBC_RespInfoValues:
                    {
                        // The first word picks which info block the reply carries; that block's
                        // fields start at byte offset 2.
                        int idx = msg.GetWord(0);
                        dataText = idx.ToString() + ": ";
                        switch (idx)
                        {
                            case 0:
                                dataText += string.Format("TableVersion {0} CalType {1} SWType {2} minWatt{3} maxWatt {4} stdEnergy {5} stdMetric {6} drehzAbh {7}",
                                    msg.GetWord(2), msg.GetWord(4), msg.GetWord(6), msg.GetWord(8), msg.GetWord(10), msg.GetWord(12), msg.GetWord(14), msg.GetWord(16));
                                break;
                            case (int)ServiceInfos.ProductName:
                                // Name replies are text, so every byte from offset 2 to the end
                                // goes through ByteArrayToString instead of being read as words,
                                // and the result is put in quotes.
                                dataText += "\"" + CommBrakeProtocol.ByteArrayToString(msg.data.GetRange(2, msg.data.Count - 2).ToArray()) + "\"";
                                break;
                            case (int)ServiceInfos.ElnerioName:
                                dataText += "\"" + CommBrakeProtocol.ByteArrayToString(msg.data.GetRange(2, msg.data.Count - 2).ToArray()) + "\"";
                                break;
                            // The layout is chosen by length: under 16 bytes shows six values, 16
                            // or more adds BrakeLVLCnt, and 18 or more also stores and shows the
                            // resolution.
                            case 3:
                                // RowerResolution 
                                if (msg.dataLength >= 16)
                                {
                                    dataText += string.Format("transSPU {0} transEncoder {1} RPM2mm {2} physic2physio {3} Watt/sec {4} DA/sec {5} BrakeLVLCnt= {6}",
                                        msg.GetWord(2),
                                        msg.GetWord(4), msg.GetWord(6),
                                        msg.GetWord(8), msg.GetWord(10),
                                        msg.GetWord(12), msg.GetWord(14));
                                    // The trailing word is optional. When present, it is also
                                    // stored in RowerSPUResolution, so decoding this reply changes
                                    // form state, not only the text.
                                    if (msg.dataLength >= 18)
                                    {
                                        RowerSPUResolution = msg.GetWord(16);
                                        dataText += string.Format(" RowerResultion={0}µs", RowerSPUResolution);
                                    }
                                }
                                else
                                {
                                    dataText += string.Format("transSPU {0} transEncoder {1} RPM2mm {2} physic2physio {3} Watt/sec {4} DA/sec {5}",
                                        msg.GetWord(2),
                                        msg.GetWord(4), msg.GetWord(6),
                                        msg.GetWord(8), msg.GetWord(10),
                                        msg.GetWord(12));
                                }
                                break;

                        }
                        break;
                    }
                case eCommBrakeCmd.CBC_EnableSecretFunctions:
                    {
                        // Both values are printed as eight uppercase hex digits, joined by a
                        // colon.
                        dataText = string.Format("key {0:X8}:{1:X8}", msg.GetLong(0), msg.GetLong(4));
                        break;
                    }
                case eCommBrakeCmd.CBC_SecretFunctionsStatus:
                    {
                        // Any positive word counts as enabled; zero shows Disabled.
                        dataText = string.Format("SecretFunctions: {0}", msg.GetWord(0) > 0 ? "Enabled":"Disabled");
                        break;
                    }
                case eCommBrakeCmd.CBC_Imax:
                    {
                        // The word is divided by 10.0 before display. In {0,1} the 1 is a minimum
                        // field width, not a decimal count, so 1234 shows as "123.4mA".
                        dataText = string.Format("{0,1}mA", msg.GetWord(0)/10.0);
                        break;
                    }
                case eCommBrakeCmd.CBC_SaveImax:
                    {
                        // The save and erase style replies share one rule: a first word of zero
                        // means success, and any other value is shown as an error code.
                        dataText = string.Format("Saving {0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_I_ist_Korr:
                    {
                        // The reply is offset by 1000, so 1000 shows "0%", 1050 shows "50%" and
                        // 950 shows "-50%".
                        dataText = string.Format("{0}%", msg.GetWord(0) - 1000);
                        break;
                    }
                case eCommBrakeCmd.CBC_GetI_ist_Korr:
                    {
                        dataText = string.Format("{0}%", msg.GetWord(0) - 1000);
                        break;
                    }
                case eCommBrakeCmd.CBC_SaveI_ist_KOR:
                    {
                        dataText = string.Format("SaveI_ist_KOR: {0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_SerialNumber:
                    {
                        // One value is shown twice, as eight hex digits and in decimal, e.g. 255
                        // gives "No=000000FF Dez=255".
                        dataText = string.Format("No={0:X8} Dez={0}", msg.GetLong(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_SaveSerialNumber:
                    {
                        dataText = string.Format("Saving {0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_Kalibrationstabelle_RW:
                    {
                        dataText = string.Format("{0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_StartApp:
                    {
                        // A two-byte reply means the application is already running. Longer
                        // replies compare the two words: if they match the app is starting, and if
                        // not both are shown as four hex digits.
                        if (msg.dataLength == 2)
                            dataText = "App is running";
                        else if (msg.GetWord(0) == msg.GetWord(2))
                            dataText = "App starting";
                        else
                            dataText = string.Format("App-CRC Error {0:X4} {1:X4}",
                                msg.GetWord(0), msg.GetWord(2));
                        break;
                    }
                case eCommBrakeCmd.CBC_SetBrakePwr: // SetBrakePWR
                    {
                        dataText = string.Format("P-Soll {0}W", msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_Reset:
                    {
                        dataText = string.Format("Reset:");
                        break;
                    }
                case eCommBrakeCmd.CBC_EraseBlock:
                    {
                        dataText = string.Format("Erasing: {0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
                case eCommBrakeCmd.CBC_WriteDataBlock:
                    {
                        dataText = string.Format("Writing: {0}", msg.GetWord(0) == 0 ? "OK" : "Errorcode " + msg.GetWord(0));
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds one text line per set flag plus one line for the mode field, joined with
        /// newlines. Bits 0, 1, 8, 9, 11, 12 and 13 are flags, and bits 2 to 4 hold the mode; all
        /// other bits are ignored. Example: 0x0105 sets bit 0, has mode (0x105 &gt;&gt; 2) &amp; 7
        /// = 1 and sets bit 8, so it gives the lower-limit line, "b2-4: Current fix" and the P24V
        /// short-circuit line.
        /// </summary>
        private static string CBStatusToText(int status)
        {
            string tmpStatusText = "";
            if ((status & 0x01) > 0)
                tmpStatusText += "b0: Lower Limit - increase RPM\n";
            if ((status & 0x02) > 0)
                tmpStatusText += "b1: Upper Limit - decrease RPM\n";
            // The shift and mask give a value from 0 to 7. Only 0, 1 and 2 have names; the others
            // are reported as an illegal mode with their number.
            switch ((status >> 2) & 0x07)
            {
                case 0: tmpStatusText += "b2-4: Power fix\n"; break;
                case 1: tmpStatusText += "b2-4: Current fix\n"; break;
                case 2: tmpStatusText += "b2-4: PWM-DA fix\n"; break;
                default: tmpStatusText += string.Format("b2-4: Illegal Mode {0}\n", (status >> 2) & 0x07); break;
            }

            if ((status & 0x0100) > 0)
                tmpStatusText += "b8: Err Short circuit P24V\n";
            if ((status & 0x0200) > 0)
                tmpStatusText += "b9: Err Short circuit Spule\n";
            if ((status & 0x0800) > 0)
                tmpStatusText += "b11: Err Current too long high\n";
            if ((status & 0x1000) > 0)
                tmpStatusText += "b12: Err Current too long low\n";
            if ((status & 0x2000) > 0)
                tmpStatusText += "b13: Err calibration corrupt\n";

            // Removes the trailing newline so callers can append the text directly.
            if (tmpStatusText != "")
                tmpStatusText = tmpStatusText.Substring(0, tmpStatusText.Length - 1);
            return tmpStatusText;
        }

        /// <summary>
        /// Logs outgoing messages only when auto-poll is off or auto-send logging is checked.
        /// During a flash update it also needs update logging to be checked. Raw view writes the
        /// raw bytes line before the decoded one.
        /// </summary>
        void host_OnSend(CommBrakeMsg msg)
        {
            if (this.cbxAutoPoll.Checked == false || logAutoSendToolStripMenuItem.Checked)
            {
                if (host.flashUpdate.isRunning == false || logUpdateToolStripMenuItem.Checked)
                {
                    if (rawViewToolStripMenuItem.Checked)
                        OutText(Color.DarkBlue, "raw: " + msg.RawMsgString());
                    OutText(Color.Blue, "SND: " + msg.ToString());
                }
            }
        }

        void host_OnError(string errorMsg)
        {
            OutText(Color.Red, errorMsg);
        }

        void host_OnFinish(ePacketError packetError)
        {
            // The packet error value is written through the enum's ToString.
            OutText(Color.Green, string.Format("Finish {0}", packetError));
        }

        delegate void OutTextDelegate(RichTextBox rtb, Color col, string text, bool timestamp);
        /// <summary>
        /// Appends one colored line to a RichTextBox and can be called from any thread. Off the UI
        /// thread it calls itself again through Invoke, which waits until the UI thread has run it.
        /// Every exception is caught and dropped, so logging never throws back into the caller.
        /// </summary>
        public void OutText(RichTextBox rtb, Color col, string text, bool timestamp)
        {
            try
            {
                if (rtb.InvokeRequired)
                {
                    object[] args = { rtb, col, text, timestamp };
                    rtb.Invoke(new OutTextDelegate(OutText), args);
                }
                else
                {
                    text += "\n";
                    if (timestamp)
                        text = DateTime.Now.ToString("HH:mm:ss.fff    ") + text;
                    rtb.SelectionColor = col;
                    // Setting SelectedText inserts the line at the current selection in
                    // SelectionColor. Selecting the end afterwards makes the next call append
                    // there, and ScrollToCaret keeps the newest line in view.
                    rtb.SelectedText = text;
                    rtb.Select(rtb.Text.Length, 0);
                    rtb.ScrollToCaret();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Short form: writes to the main log with a timestamp.
        /// </summary>
        void OutText(Color color, string errorMsg)
        {
            OutText(rtbLog, color, errorMsg, true);
        }
        /// <summary>
        /// Short form: writes a black line with a timestamp to the main log.
        /// </summary>
        void OutText(string text)
        {
            OutText(rtbLog, Color.Black, text, true);
        }

        /// <summary>
        /// Fills the port drop-down with the system's serial port names, sorted. It is rebuilt when
        /// the count differs from the list, or when the only port is not in it. updatePorts stays
        /// true during the rebuild so cbxComPort_SelectedIndexChanged ignores the changes caused by
        /// Clear and AddRange. The previous selection is restored if it is still present.
        /// </summary>
        private void UpdatePortList()
        {
            bool update = false;
            List<string> akPorts = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            akPorts.Sort();
            // tmp_count keeps the real number of ports, taken before the placeholder entry is
            // added.
            int tmp_count = akPorts.Count;
            if (akPorts.Count == 0)
                akPorts.Add("<NO COM-PORT>"); //Just to be sure we have an interesting status display
            // Example: the list shows COM1 and now only COM3 exists. The counts are equal, but
            // COM3 is missing, so the list is rebuilt.
            if (akPorts.Count == 1 && this.toolStripCoxUart.Items.Contains(akPorts[0]) == false)
                update = true;
            else
                if (this.toolStripCoxUart.Items.Count != tmp_count)
                update = true;

            updatePorts = true;
            if (update == true)
            {
                string selText = "";
                if (this.toolStripCoxUart.Items.Count > 0)
                    selText = this.toolStripCoxUart.Text;
                this.toolStripCoxUart.Items.Clear();
                this.toolStripCoxUart.Items.AddRange(akPorts.ToArray());
                if (this.toolStripCoxUart.Items.Contains(selText))
                    this.toolStripCoxUart.Text = selText;
            }
            updatePorts = false;
        }

        /// <summary>
        /// Opens the selected port only if its name starts with "COM", ignoring case, so the
        /// placeholder entry is refused. Counters and the acknowledgement wait are reset before
        /// opening. If InitPort throws, the steps after it are skipped, so the title, current port
        /// and saved registry value keep the old port, and the error is logged in red.
        /// </summary>
        private void cbxComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores changes raised while UpdatePortList rebuilds the list.
            if (updatePorts)
                return;

            string selectedComPort = this.toolStripCoxUart.Text;
            try
            {
                if (selectedComPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                {
                    RXCounter = 0;
                    waitForAck = false;
                    tsslRXCounter.BackColor = Color.Yellow;
                    host.InitPort(selectedComPort);
                    currentPortname = selectedComPort;
                    UpdateTitle();
                    OutText(this.rtbLog, Color.Green, string.Format("Open {0}", selectedComPort), false);
                    cSimpleRegistry.WriteValue(RegPath, "ComPort", selectedComPort);
                }
                else
                    OutText(this.rtbLog, Color.Green, string.Format("Open not possible for {0}", selectedComPort), false);
            }
            catch (Exception exc)
            {
                OutText(this.rtbLog, Color.Red, string.Format("{0} {1}", selectedComPort, exc.Message), false);
            }
        }

        void UpdateTitle()
        {
            // The title joins caption, port name and rower file name with spaces; empty parts
            // leave extra spaces.
            this.Text = string.Format("{0} {1} {2}", captionText, currentPortname, currentRowerFilename);
        }

        private void btnDevToMCT_Click(object sender, EventArgs e)
        {
        }

        private void coxGenericPacket_Enter(object sender, EventArgs e)
        {
            // Enter in this group clicks the send button.
            this.AcceptButton = this.btnSend;
        }

        private void coxReceive_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = this.btnDevToMCT;
        }

        /// <summary>
        /// Parses "cmd data" text. Anything after the first ';' or '#' is dropped as a comment,
        /// tabs are removed and the rest is trimmed. The first token, up to a comma or space, is
        /// the command in hex, and the rest goes to the CommBrakeMsg constructor as data text.
        /// Example: "1A 00 05 ; note" gives command 0x1A and data "00 05". A command that fails to
        /// parse becomes 0, because TryParse sets cmd to zero and its result is not checked.
        /// </summary>
        CommBrakeMsg BuildMsgFromString(string simpleMsg)
        {
            string[] tmp = simpleMsg.Split(";#".ToCharArray(), 2);
            simpleMsg = tmp[0].Replace("\t", "").Trim();

            tmp = simpleMsg.Split(", ".ToCharArray(), 2);
            if (tmp.Length < 1)
            {
                OutText(rtbLog, Color.Red, "wrong Msg-Format", true);
                return null;
            }
            string dataString = "";
            if (tmp.Length > 1)
                dataString = tmp[1];

            byte cmd;
            Byte.TryParse(tmp[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out cmd);
            return new CommBrakeMsg(cmd, dataString);
        }

        /// <summary>
        /// After one send, auto-poll is switched on if Shift was held at the last key event in the
        /// message box, and switched off otherwise.
        /// </summary>
        private void btnSendMessage_Click(object sender, EventArgs e)
        {
            SendCommBrakeMessage();
            this.cbxAutoPoll.Checked = ShiftPressed;
        }

        /// <summary>
        /// Sends the command typed in coxBarcode. The wait state and timeoutCounter are set only
        /// when no wait is running, so repeated auto-poll sends don't reset the count that
        /// timer1_Tick uses to turn the indicator red.
        /// </summary>
        private void SendCommBrakeMessage()
        {
            string simpleMsg = this.coxBarcode.Text;
            CommBrakeMsg msg = BuildMsgFromString(simpleMsg);
            if (msg != null)
            {
                if (waitForAck == false)
                {
                    waitForAck = true;
                    timeoutCounter = 0;
                }
                msg.Send();
            }
        }

        /// <summary>
        /// Passes the parsed message to protocollReceiver.LoopSend instead of sending it through
        /// msg.Send.
        /// </summary>
        private void btnRecv_Click(object sender, EventArgs e)
        {
            string simpleMsg = this.cbxRecv.Text;
            CommBrakeMsg msg = BuildMsgFromString(simpleMsg);
            if (msg != null)
                CommBrakeProtocol.protocollReceiver.LoopSend(msg);
        }

        /// <summary>
        /// On each tick, a requested port close runs first, then the acknowledgement timeout,
        /// auto-poll, ASCII auto-send and the service step. Several of these can send in the same
        /// tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (doClosePort == true)
            {
                doClosePort = false;
                string selectedComPort = this.toolStripCoxUart.Text;
                OutText(this.rtbLog, Color.Green, string.Format("Close {0}", selectedComPort), false);
                host.ClosePort();
            }
            if (waitForAck)
            {
                timeoutCounter++;
                // While waiting, the indicator turns red on the third tick, when the counter first
                // goes above 2.
                if (timeoutCounter > 2)
                    tsslRXCounter.BackColor = Color.Red;
            }
            if (cbxAutoPoll.Checked)
                SendCommBrakeMessage();

            if (cboxAutoSendAscii.Checked)
                SendAsciiMsg();

            if (tabPageService.Visible)
                GetNextServiceValue();
        }

        /// <summary>
        /// Sends the next request of a fixed service sequence on each call, chosen by serviceIdx.
        /// It records the reply command it expects in serviceExpectedResponse and sets waitForAck.
        /// Indexes past 7 set serviceIdx to 100 and send nothing.
        /// </summary>
        private void GetNextServiceValue()
        {
            // Once servicePacketCount is above 100, no more requests go out. The count also rises
            // on calls that send nothing.
            if (servicePacketCount > 100)
                return;

            servicePacketCount++;
            CommBrakeMsg msg = null;
            // CBC_SetBrakePwr serves as a "not set" mark: a step that names no reply expects one
            // with the same command as its request.
            serviceExpectedResponse = eCommBrakeCmd.CBC_SetBrakePwr;

            switch (serviceIdx)
            {
                case 0:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeEnable);
                    break;
                case 1:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetVersions);
                    serviceExpectedResponse = eCommBrakeCmd.CBC_Versions;
                    serviceTimeoutAt = DateTime.Now;
                    break;
                case 2:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_StartApp);
                    // Step 3 is held back until three seconds after StartApp was sent.
                    serviceTimeoutAt = DateTime.Now.AddSeconds(3);
                    break;
                case 3:
                    // Before that time passes, msg stays null, so the call sends nothing but still
                    // counts toward the 100 limit.
                    if (DateTime.Now > serviceTimeoutAt)
                    {
                        msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetSerialNumber);
                        serviceExpectedResponse = eCommBrakeCmd.CBC_SerialNumber;
                    }
                    break;
                case 4:
                    // The two data bytes pick the info block; the reply is decoded by the
                    // CBC_RespInfoValues branch of MessageToString.
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetInfoValues, "00 01");
                    serviceExpectedResponse = eCommBrakeCmd.CBC_RespInfoValues;
                    break;
                case 5:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetInfoValues, "00 02");
                    serviceExpectedResponse = eCommBrakeCmd.CBC_RespInfoValues;
                    break;
                case 6:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetImax);
                    serviceExpectedResponse = eCommBrakeCmd.CBC_Imax;
                    break;
                case 7:
                    msg = new CommBrakeMsg(eCommBrakeCmd.CBC_GetI_ist_Korr);
                    serviceExpectedResponse = eCommBrakeCmd.CBC_I_ist_Korr;
                    break;
                default:
                    serviceIdx = 100; //Stop requesting
                    break;
            }
            if (serviceExpectedResponse == eCommBrakeCmd.CBC_SetBrakePwr && msg != null)
                serviceExpectedResponse = msg.cmd;
            if (msg != null)
            {
                waitForAck = true;
                msg.Send();
            }
        }

        private void btnSendAsciiText_Click(object sender, EventArgs e)
        {
            SendAsciiMsg();
        }

        /// <summary>
        /// Sends coxAsciiText as an ASCII message, with a newline and then a carriage return added,
        /// in that order.
        /// </summary>
        private void SendAsciiMsg()
        {
            string asciiMsg = this.coxAsciiText.Text;
            string[] tmp = asciiMsg.Split(";#".ToCharArray(), 2);
            // Tabs become spaces here, unlike BuildMsgFromString, which removes them. Comments
            // after ';' or '#' are dropped.
            asciiMsg = tmp[0].Replace("\t", " ").Trim();
            asciiMsg += "\n\r";

            CommBrakeMsg msg = new CommBrakeMsg();
            msg.SetAsciiMsg(asciiMsg);
            msg.Send();
        }

        private void coxAsciiText_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = this.btnSendAsciiText;
        }

        private void coxBarcode_TextChanged(object sender, EventArgs e)
        {
            // Editing the message stops auto-poll, so the timer does not resend the text while it
            // is being changed.
            SetAutoPoll(false);
        }

        /// <summary>
        /// Keeps the checkbox, the message box colour and the Start/Stop text in step. Checked is
        /// set only when it differs, and cbxAutoPoll_CheckedChanged calls back here with the
        /// current value, where the values then match, so the calls stop after one round.
        /// </summary>
        private void SetAutoPoll(bool autoPoll)
        {
            if (cbxAutoPoll.Checked != autoPoll)
                cbxAutoPoll.Checked = autoPoll;
            this.coxBarcode.BackColor = autoPoll ? System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InactiveCaption) : System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);
            if (cbxAutoPoll.Checked)
                btnRuderstatusStart.Text = "Stop";
            else
                btnRuderstatusStart.Text = "Start";

        }

        private void cbxAutoPoll_CheckedChanged(object sender, EventArgs e)
        {
            SetAutoPoll(cbxAutoPoll.Checked);
        }

        private void btnBrowseUpdateFile_Click(object sender, EventArgs e)
        {
            this.openFileDialogFlashBrakeCtrl.FileName = cobUpdateBremsFile.Text;
            DialogResult result = this.openFileDialogFlashBrakeCtrl.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.cobUpdateBremsFile.Text = this.openFileDialogFlashBrakeCtrl.FileName;
            }

        }

        private void coxBarcode_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // ShiftPressed records whether Shift was down at the last key event in the message
            // box; btnSendMessage_Click reads it.
            ShiftPressed = e.Shift;
        }

        private void coxBarcode_KeyUp(object sender, KeyEventArgs e)
        {
            ShiftPressed = e.Shift;
        }

        /// <summary>
        /// Data loaded into cryptedCalibrationData is written first; if there is none, the text box
        /// lines are parsed instead. An empty result does nothing. ReloadCalibrationFile clears
        /// cryptedCalibrationData on every load, so after a plain-text file the text box is used.
        /// The progress bar maximum is the value StartFlashCalibration returns.
        /// </summary>
        private void btnWriteCalibration_Click(object sender, EventArgs e)
        {
            ByteList bytes = new ByteList();
            if (cryptedCalibrationData.Count > 0)
                bytes.AddRange(cryptedCalibrationData);
            else
                bytes = host.calibration.TextToCalibrationData(this.rtbCalibration.Lines);
            if (bytes.Count > 0)
            {
                toolStripProgressBar1.Value = 0;
                flashStartTime = DateTime.Now;
                toolStripProgressBar1.Maximum = host.calibration.StartFlashCalibration(bytes);
                this.lbFlashUpdateStatus.Text = "OK";
                this.tsslLastRecv.Text = "OK";
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            btnWriteCalibration_Click(null, null);
        }

        /// <summary>
        /// Adds the file to the recent list and loads it as an S19 file. On success it reopens the
        /// selected port and starts the update; on failure it shows hexLoader.lastError.
        /// RestoreSettings runs before the overrides, so the packet delay changes only when expert
        /// settings are checked, and otherwise the restored value is kept.
        /// </summary>
        private void btnStartUpdate_Click(object sender, EventArgs e)
        {
            string filename = this.cobUpdateBremsFile.Text;
            mruUpdateBremsFile.Update(filename, cobUpdateBremsFile);
            flashStartTime = DateTime.Now;
            string tmp = string.Format("FlashUpdate with file '{0}' started", filename);
            OutText(tmp);
            this.lbFlashUpdateStatus.Text = tmp;
            HexLoader hexLoader = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
            if (hexLoader.Load(filename))
            {
                tmp = "Reconnect to " + this.toolStripCoxUart.Text;
                OutText(tmp);
                this.lbFlashUpdateStatus.Text = tmp;

                host.InitPort(this.toolStripCoxUart.Text);
                toolStripProgressBar1.Value = 0;
                toolStripProgressBar1.Maximum = 6 * 1024;

                host.flashUpdate.RestoreSettings();
                // The numeric value is halved, so 64 gives 32 words per packet.
                host.flashUpdate.WORDS_PER_PACKET = (int)this.nudFlashPacketSize.Value / 2;
                if (this.expertSettingsToolStripMenuItem.Checked)
                    host.flashUpdate.PacketDelay = (int)this.nudFlashPacketDelay.Value;

                host.flashUpdate.StartFlashUpdateBremsCtrl(hexLoader);
            }
            else
            {
                tmp = "File import error: " + hexLoader.lastError;
                OutText(tmp);
                this.lbFlashUpdateStatus.Text = tmp;
            }
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            btnStartUpdate_Click(null, null);
        }

        private void logUpdateToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            logWhileUpdate = logUpdateToolStripMenuItem.Checked;
        }

        private void expertSettingsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            grbFlashExpertSettings.Visible = expertSettingsToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Shared by two browse buttons. The main button's filter lists three extensions and the
        /// service button's lists two. A confirmed file updates both file boxes and the recent
        /// list, where "&lt;default&gt;" is kept as an entry. "&lt;default&gt;" itself is never
        /// passed to the dialog as a file name.
        /// </summary>
        private void btnBrowseCalibrationfile_Click(object sender, EventArgs e)
        {
            if (sender == btnBrowseCalibrationfile)
                openFileDialogCalibration.Filter = "Elnerio Calibration File|*.kcr;*.kc0;*.ktc";
            else
                openFileDialogCalibration.Filter = "Elnerio Calibration File|*.kcr;*.kc0";
            if (coxCalibrationFilename.Text != "<default>")
                openFileDialogCalibration.FileName = coxCalibrationFilename.Text;
            DialogResult result = this.openFileDialogCalibration.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (sender == btnServiceBrowseCalib)
                {
                    // The filter only limits what the dialog lists, and a typed name can still
                    // have another extension. So the service button checks again and drops any
                    // other choice.
                    string ext = System.IO.Path.GetExtension(openFileDialogCalibration.FileName).ToLower();
                    if (ext != ".kcr" && ext != ".kc0")
                        return;
                }

                string filename = openFileDialogCalibration.FileName;
                this.coxCalibrationFilename.Text = filename;
                this.coxServiceCalibrationFile.Text = filename;
                mruCalibrationFile.Update(filename, coxCalibrationFilename, "<default>");
            }
        }

        private void coxCalibrationFilename_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Works for any ComboBox sender and reloads the calibration from the chosen entry's
            // text.
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                string filename = cb.Text;
                ReloadCalibrationFile(filename);
            }
        }

        /// <summary>
        /// Turns bytes into ASCII text and cuts at the first zero byte, e.g. {0x41, 0x42, 0x00,
        /// 0x43} gives "AB". ASCIIEncoding turns bytes above 0x7F into '?'.
        /// </summary>
        private static string ByteListToString(IEnumerable<byte> bytes)
        {
            ASCIIEncoding asci = new ASCIIEncoding();
            ByteList mylist = new ByteList();
            mylist.AddRange(bytes);
            int pos = mylist.FindIndex(x => x == 0x00);
            if (pos >= 0)
                mylist.RemoveRange(pos, mylist.Count - pos); //remove all after the first 0x00
            return asci.GetString(mylist.ToArray());
        }

        /// <summary>
        /// Clears the earlier state first: cryptedCalibrationData, the text and editing.
        /// "&lt;default&gt;" restores the built-in text and clears calibCurrentFilename. Other
        /// names choose a loader by extension, ignoring case. calibCurrentFilename is set before
        /// loading, so it keeps the name even if loading throws. Any exception leaves the box
        /// read-only and showing the message.
        /// </summary>
        private void ReloadCalibrationFile(string filename)
        {
            try
            {
                cryptedCalibrationData.Clear();
                this.rtbCalibration.ReadOnly = true;
                this.rtbCalibration.Text = "";
                if (filename == "<default>")
                {
                    rtbCalibration.Text = rtbCalibration_DefaultText;
                    calibCurrentFilename = "";
                }
                else
                {
                    calibCurrentFilename = filename;
                    // The extension match ignores case, as the browse dialog does.
                    string ext = Path.GetExtension(filename).ToLower();
                    if (ext == ".kcr")
                        LoadFile_kcr(filename);
                    else if (ext == ".kc0")
                        LoadFile_kc0(filename);
                    else
                    {
                        // Only plain-text files become editable. This text is what
                        // btnWriteCalibration_Click parses when no encrypted data was loaded.
                        this.rtbCalibration.ReadOnly = false;
                        using (StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read)))
                        {
                            rtbCalibration.Text = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.rtbCalibration.ReadOnly = true;
                rtbCalibration.Text = e.Message;
            }
        }
    }
}
