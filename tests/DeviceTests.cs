using System;
using System.Linq;
using System.Windows.Forms;
using CommBrake;
using DevelopTest;
using Xunit;

namespace Tests
{
    /// <summary>Port, debug messages and service through the window, against the stand-in device.</summary>
    public class DeviceTests
    {
        [Fact]
        public void PortOpensFromOptionIsSavedAndCloses()
        {
            App.WithDevice(new[] { "-show", "debug" }, (form, device) =>
            {
                Assert.Contains("Open COM" + device.Com, App.Log(form));
                Assert.True(CommBrakeMsg.serialPort.IsOpen);
                string saved;
                cSimpleRegistry.TryRead(Form1.RegPath, "ComPort", out saved, "");
                Assert.Equal("COM" + device.Com, saved);
                App.Get<Button>(form, "btnClosePort").PerformClick();
                Assert.False(CommBrakeMsg.serialPort.IsOpen);
                // After the button closes the port, InitPort can reopen it and reports "OK";
                // disposing the host must then leave it closed again.
                Assert.Equal("OK", Form1.host.InitPort("COM" + device.Com));
                Form1.host.Dispose();
                Assert.False(CommBrakeMsg.serialPort.IsOpen);
            });
        }

        [Fact]
        public void DebugMessagesTextCommandsAndLoopback()
        {
            App.WithDevice(new[] { "-show", "debug" }, (form, device) =>
            {
                // Description and raw view make each message appear as raw, SND and RCV lines in
                // the log, which the asserts after the reply rely on.
                App.Get<ToolStripMenuItem>(form, "logDescriptionToolStripMenuItem").Checked = true;
                App.Get<ToolStripMenuItem>(form, "rawViewToolStripMenuItem").Checked = true;
                App.Get<ComboBox>(form, "coxBarcode").Text = "08 ; GetVersions";
                App.Get<Button>(form, "btnSend").PerformClick();
                Assert.True(App.Pump(() => App.Log(form).Contains("Versions BOOT_SVN_REV=3400 HW_Plat=2 HW_Rev=1 App_Rev=4711 Src=App")), App.Log(form));
                Assert.Contains("raw: <STX> ", App.Log(form));
                Assert.Contains("SND: <STX> ", App.Log(form));
                Assert.Contains("RCV: <STX> ", App.Log(form));

                // "receive" loops a typed message through the receiver
                App.Get<ComboBox>(form, "cbxRecv").Text = "39 12 34 56 78 ; SerialNumber";
                App.Get<Button>(form, "btnRecv").PerformClick();
                // 0x12345678 is 305419896 in decimal, so the log shows the number both as its hex
                // digits and as its decimal value.
                Assert.Contains("SerialNumber No=12345678 Dez=305419896", App.Log(form));

                // auto-poll repeats the message without logging it
                var counter = form.Controls.OfType<StatusStrip>().Single().Items["tsslRXCounter"];
                App.Get<CheckBox>(form, "cbxAutoPoll").Checked = true;
                // The counter text carries a three-character prefix before the number; the wait
                // needs at least three further receipts to show that polling repeats.
                int before = int.Parse(counter.Text.Substring(3));
                Assert.True(App.Pump(() => int.Parse(counter.Text.Substring(3)) >= before + 3));
                // with auto-send logging the polled replies are logged
                App.Get<ToolStripMenuItem>(form, "logAutoSendToolStripMenuItem").Checked = true;
                int logged = App.Log(form).Length;
                // Only the log written after this point is searched, so an earlier CBC_Versions
                // line cannot satisfy the wait.
                Assert.True(App.Pump(() => App.Log(form).Substring(logged).Contains("CBC_Versions")));
                App.Get<CheckBox>(form, "cbxAutoPoll").Checked = false;

                // text commands and the display controls go out as text lines
                App.Get<ComboBox>(form, "coxAsciiText").Text = "SI4720 ; BL-Mode";
                App.Get<Button>(form, "btnSendAsciiText").PerformClick();
                App.Get<Button>(form, "btnScreendump").PerformClick();
                App.Get<NumericUpDown>(form, "nudRPM").Value = 50;
                App.Get<NumericUpDown>(form, "nudPulse").Value = 7;
                App.Get<NumericUpDown>(form, "nudAddTime").Value = 30;
                App.Get<Button>(form, "btnAddTime").PerformClick();
                // Each text line is expected echoed back after "RCV: OK", the display values with
                // their numbers appended.
                foreach (string line in new[] { "SI4720", "SI4733", "SI4604 50", "SI4605 7", "SI4606 30" })
                    Assert.True(App.Pump(() => App.Log(form).Contains("RCV: OK " + line)), line + "\n" + App.Log(form));
                // Setting the RPM up-down also moves the RPM scroll bar to the same value.
                Assert.Equal(50, App.Get<HScrollBar>(form, "hscrollRPM").Value);
                // auto-send repeats the text line
                App.Get<CheckBox>(form, "cboxAutoSendAscii").Checked = true;
                logged = App.Log(form).Length;
                // Splitting on the echo gives more than three pieces only when it appeared at
                // least three times in the new log.
                Assert.True(App.Pump(() => App.Log(form).Substring(logged).Split(new[] { "RCV: OK SI4720" }, StringSplitOptions.None).Length > 3));
                App.Get<CheckBox>(form, "cboxAutoSendAscii").Checked = false;
            });
        }

        [Fact]
        public void ServiceReadsValuesTestsAndSavesImaxAndSerial()
        {
            App.WithDevice(new[] { "-show", "service" }, (form, device) =>
            {
                var elnerioName = App.Get<TextBox>(form, "txtServiceElnerioName");
                var imax = App.Get<NumericUpDown>(form, "nudServiceIMax");
                var serial = App.Get<TextBox>(form, "txtServiceSerialNumberHex");
                Assert.True(App.Pump(() => elnerioName.Text == "Stand-in device" && imax.Value == 240m), App.Log(form));
                Assert.Equal("3400", App.Get<TextBox>(form, "txtServiceBootRevision").Text);
                Assert.Equal("4711", App.Get<TextBox>(form, "txtServiceAppRevision").Text);
                Assert.Equal("Stand-in", App.Get<TextBox>(form, "txtServiceCalibrationName").Text);
                Assert.Equal("FFFFFFFF", serial.Text);
                Assert.True(serial.Enabled);
                Assert.True(App.Pump(() => App.Log(form).Contains(" 35 02 03 E8 ")), App.Log(form));

                imax.Value = 250m;
                var save = App.Get<Button>(form, "btnServiceSaveIMax");
                // Saving Imax stays disabled until the value has been tested once.
                Assert.False(save.Enabled);
                App.Get<Button>(form, "btnServiceTestImax").PerformClick();
                Assert.True(save.Enabled);
                save.PerformClick();
                // the refresh after saving reads the saved value (2500) back
                Assert.True(App.Pump(() => App.Log(form).Contains("CBC_SaveImax") &&
                    App.Log(form).Substring(App.Log(form).LastIndexOf("CBC_SaveImax")).Contains("31 02 09 C4")), App.Log(form));
                // The value read back, 0x09C4, shows in the box as 250 again, one tenth of the
                // word.
                Assert.Equal(250m, imax.Value);

                // once the page is entered, moves between its controls read nothing again: a typed Imax stays and Test sends it
                Assert.True(App.Pump(() => App.Log(form).Substring(App.Log(form).LastIndexOf("CBC_SaveImax")).Contains(" 35 02 03 E8 ")), App.Log(form));
                int logged = App.Log(form).Length;
                imax.Focus();
                imax.Value = 123.4m;
                var test = App.Get<Button>(form, "btnServiceTestImax");
                test.Focus();
                // Pumping a full second with a condition that never holds lets the focus changes,
                // and any reads they would start, run before Test is clicked.
                App.Pump(() => false, 1000);
                test.PerformClick();
                // 123.4 goes out as 0x04D2 = 1234, the same tenfold scale.
                Assert.True(App.Pump(() => App.Log(form).Substring(logged).Contains(" 30 06 04 D2 ")), App.Log(form).Substring(logged));
                Assert.DoesNotContain("CBC_TransparentModeEnable", App.Log(form).Substring(logged));

                serial.Text = "12345678";
                App.Get<Button>(form, "btnServiceSaveSerial").PerformClick();
                // After a serial number is saved, the box keeps it and is disabled.
                Assert.True(App.Pump(() => serial.Text == "12345678" && !serial.Enabled), App.Log(form));

                // the calibration chosen for the service tab ("<default>" here) is written from there
                App.Get<Button>(form, "btnServiceWriteCalibration").PerformClick();
                var result = App.Get<Label>(form, "lblServiceCalibResult");
                // The wait allows 20 s for the write; afterwards the device name read back changes
                // to the default one.
                Assert.True(App.Pump(() => result.Text == "Calibration ready" && elnerioName.Text == "Default device", 20000), result.Text);
            });
        }
    }
}
