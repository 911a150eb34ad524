using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommBrake;
using DevelopTest;
using Xunit;

namespace Tests
{
    /// <summary>Flashing the brake controller and the display, writing calibrations.</summary>
    public class FlashTests
    {
        /// <summary>An S19 brake update as the tool reads it: words from 0x600, word 0x1FEA as given.</summary>
        static string BrakeFile(ushort bootWord, out ushort[] flash)
        {
            // 0x2000 words start erased as 0xFFFF; words 0x600 to 0x6FF get addr*7 cut to 16 bits,
            // e.g. 0x600 gives 0x2A00, and the same values go to both the file and the expected
            // image.
            flash = Enumerable.Repeat((ushort)0xFFFF, 0x2000).ToArray();
            var file = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
            for (int addr = 0x600; addr < 0x700; addr++)
                file.SetRam(addr, flash[addr] = (ushort)(addr * 7));
            // 0xFFFF leaves word 0x1FEA unwritten, so it stays erased in the file and matches the
            // image; other boot words go only into the file.
            if (bootWord != 0xFFFF)
                file.SetRam(0x1FEA, bootWord);
            string name = Path.GetTempFileName();
            Assert.True(file.SaveToFile(name, new List<byte>()));
            return name;
        }

        /// <summary>The StartApp reply of a stand-in that holds this image: its CRC twice.</summary>
        static string StartAppReply(byte[] image)
        {
            ushort crc = CRC16.calc_crc16(0, image);
            return string.Format(" F3 04 {0:X2} {1:X2} {0:X2} {1:X2} ", crc >> 8, crc & 0xff);
        }

        [Fact]
        public void BrakeControllerFlashesS19AndRefusesWrongFiles()
        {
            App.WithDevice(new[] { "-show", "burnbremse" }, (form, device) =>
            {
                CommBrakeMsg startApp = null;
                Form1.host.OnReceive += m => { if (m.cmd == eCommBrakeCmd.CBC_StartApp) startApp = m; };
                var status = App.Get<Label>(form, "lbFlashUpdateStatus");
                ushort[] flash;
                App.Get<ComboBox>(form, "cobUpdateBremsFile").Text = BrakeFile(0xFFFF, out flash);
                App.Get<Button>(form, "btnStartUpdate").PerformClick();
                Assert.True(App.Pump(() => status.Text == "Application started", 90000), status.Text);
                Assert.Contains("Flash finished", App.Log(form));
                // the stand-in answers StartApp with the CRC of what it holds
                byte[] image = flash.SelectMany(w => new[] { (byte)w, (byte)(w >> 8) }).ToArray();
                Assert.Contains(StartAppReply(image), startApp.ToString());

                App.Get<ComboBox>(form, "cobUpdateBremsFile").Text = BrakeFile(1234, out flash);
                App.Get<Button>(form, "btnStartUpdate").PerformClick();
                Assert.True(App.Pump(() => status.Text == "Invalid file, expected a *.SC file"), status.Text);

                App.Get<ComboBox>(form, "cobUpdateBremsFile").Text = BrakeFile(3102, out flash);
                App.Get<Button>(form, "btnStartUpdate").PerformClick();
                Assert.True(App.Pump(() => status.Text == "Wrong update file(Boot r3102 for BremsCtrl-Boot r3400"), status.Text);
            });
        }

        [Fact]
        public void DisplayFlashesIntelHexImage()
        {
            App.WithDevice(new[] { "-show", "burndisplay" }, (form, device) =>
            {
                string file = Path.GetTempFileName();
                File.WriteAllLines(file, new[] { ":020000040000FA", ":048000000102030472", ":020000040007F3", ":02FFFE00AA5502", ":00000001FF" });
                CommBrakeMsg startApp = null;
                Form1.host.OnReceive += m => { if (m.cmd == eCommBrakeCmd.CBC_StartApp) startApp = m; };
                // the update does not see the first reset's reply
                bool lost = false;
                // Throwing from the handler on the first Reset only makes the update miss that
                // reply; later resets pass, and the flash must still finish.
                Form1.host.OnReceive += m => { if (m.cmd == eCommBrakeCmd.CBC_Reset && !lost) { lost = true; throw new TimeoutException(); } };
                App.Get<ComboBox>(form, "cobUpdateDisplayFile").Text = file;
                App.Get<Button>(form, "btnUpdateDisplay").PerformClick();
                var status = App.Get<Label>(form, "lbFlashUpdateStatus");
                Assert.True(App.Pump(() => status.Text == "Application started", 120000), status.Text);
                // The expected image covers 0x78000 bytes from address 0x8000, all 0xFF except 01
                // 02 03 04 at the start and AA 55 at 0x7FFFE, offset 0x7FFFE - 0x8000 in the
                // array.
                byte[] image = Enumerable.Repeat((byte)0xFF, 0x78000).ToArray();
                new byte[] { 1, 2, 3, 4 }.CopyTo(image, 0);
                new byte[] { 0xAA, 0x55 }.CopyTo(image, 0x7FFFE - 0x8000);
                Assert.Contains(StartAppReply(image), startApp.ToString());
            });
        }

        static void Select(Form1 form, string calibration)
        {
            var box = App.Get<ComboBox>(form, "coxCalibrationFilename");
            // Adding an unknown file name first lets any path be chosen; setting SelectedItem then
            // loads it into the calibration text box.
            if (!box.Items.Contains(calibration))
                box.Items.Add(calibration);
            box.SelectedItem = calibration;
        }

        static string WriteCalibration(Form1 form)
        {
            var result = App.Get<Label>(form, "lblServiceCalibResult");
            // Clearing the label first means a non-empty text can only come from this write.
            result.Text = "";
            App.Get<TabControl>(form, "tabControl").SelectedTab = App.Get<TabPage>(form, "tabPageCalibration");
            App.Get<Button>(form, "btnWriteCalibration").PerformClick();
            // Waits up to 60 s for a result and for both calibration and flash work to stop; the
            // label is returned even if the wait timed out.
            App.Pump(() => result.Text != "" && !Form1.host.calibration.isRunning && !Form1.host.flashUpdate.isRunning, 60000);
            return result.Text;
        }

        [Fact]
        public void CalibrationTablesGoOutPlainBelow3425AndWrongVersionIsReported()
        {
            App.WithDevice(new[] { "-show", "calibration", "-show", "debug" }, (form, device) =>
            {
                Select(form, "<default>");
                Assert.Equal("Calibration ready", WriteCalibration(form));
                // A finished write leaves the progress bar at 105.
                Assert.Equal(105, App.Get<ToolStripProgressBar>(form, "toolStripProgressBar1").Value);

                // a text table from a file, edited in the window
                string file = Path.GetTempFileName();
                File.WriteAllLines(file, App.Table(5));
                Select(form, file);
                var text = App.Get<RichTextBox>(form, "rtbCalibration");
                // A table read from a text file is editable, and editing it keeps the status at
                // OK.
                Assert.False(text.ReadOnly);
                text.Text = text.Text.Replace("Calib-Name", "Edited");
                Assert.Equal("OK", App.Get<Label>(form, "lbFlashUpdateStatus").Text);
                Assert.Equal("Calibration ready", WriteCalibration(form));
                // the stand-in now names itself from the table it holds
                App.Get<TabControl>(form, "tabControl").SelectedTab = App.Get<TabPage>(form, "tabPageCommunication");
                App.Get<ComboBox>(form, "coxBarcode").Text = "16 00 01";
                App.Get<Button>(form, "btnSend").PerformClick();
                // The expected reply bytes differ from the check after the kc0 write because the
                // edited name replaced Calib-Name.
                Assert.True(App.Pump(() => App.Log(form).Contains(" 17 08 00 01 45 64 69 74 65 64 ")), App.Log(form));

                // a *.kc0 file as the tool saves one (table crypted with the tool's kc0 key) goes out decrypted
                ByteList table = Form1.host.calibration.TextToCalibrationData(App.Table(5));
                var kc0 = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
                kc0.memory.endianType = eEndian.Little;
                kc0.memory.AddRange(0x1E00, Form1.host.calibration.CryptCalibData(table, new uint[4], eEndian.Big));
                // The first 0x24 bytes of the plain table are saved as the file header, and the
                // crypted table is placed from 0x1E00 in little-endian words.
                Assert.True(kc0.SaveToFile(file + ".kc0", table.GetRange(0, 0x24)));
                Select(form, file + ".kc0");
                Assert.StartsWith("Calibration loaded", App.Get<RichTextBox>(form, "rtbCalibration").Text);
                Assert.Equal("Calibration ready", WriteCalibration(form));
                App.Get<TabControl>(form, "tabControl").SelectedTab = App.Get<TabPage>(form, "tabPageCommunication");
                App.Get<Button>(form, "btnSend").PerformClick();
                // Here the reply carries the unedited name, so the kc0 table arrived decrypted.
                Assert.True(App.Pump(() => App.Log(form).Contains(" 17 0C 00 01 43 61 6C 69 62 2D 4E 61 6D 65 ")), App.Log(form));
                File.Delete(file + ".kc0");

                File.WriteAllLines(file, App.Table(6));
                // Selecting <default> in between makes the same file path a new selection, so the
                // rewritten version-6 table is loaded.
                Select(form, "<default>");
                Select(form, file);
                Assert.Equal("Wrong table version, device=5, file=6", WriteCalibration(form));
                File.Delete(file);
            }, 3400, 5);
        }

        [Fact]
        public void EncryptedCalibrationGoesThroughFlashFrom3425()
        {
            // a *.kcr file as the tool saves one: header with version, type and names, the table from 0x1E00
            var header = new List<byte> { 5, 0 };
            // The header is 2 bytes of version 5, 14 bytes of calibration name and 20 of device
            // name, 36 bytes in all, padded with zero bytes.
            header.AddRange(CommBrakeMsg.StringToByteArray("Crypted".PadRight(14, '\0')));
            header.AddRange(CommBrakeMsg.StringToByteArray("Device".PadRight(20, '\0')));
            var kcr = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
            for (int i = 0; i < 0x100; i++)
                kcr.SetRam(0x1E00 + i, (ushort)(i * 3));
            string file = Path.GetTempFileName() + ".kcr";
            Assert.True(kcr.SaveToFile(file, header));
            string shortFile = Path.GetTempFileName() + ".kcr";
            // Cutting the header to 34 bytes leaves the device name two bytes short, which the
            // load reports as an invalid format.
            Assert.True(kcr.SaveToFile(shortFile, header.GetRange(0, 34)));

            App.WithDevice(new[] { "-show", "calibration" }, (form, device) =>
            {
                // a comment block too short for the device name
                Select(form, shortFile);
                Assert.Equal("Calibration loaded\nInvalid file format", App.Get<RichTextBox>(form, "rtbCalibration").Text);
                var writes = new List<string>();
                Form1.host.OnSend += m => writes.Add(m.ToString());
                Select(form, file);
                Assert.Contains("Calib        : 'Crypted'", App.Get<RichTextBox>(form, "rtbCalibration").Text);
                App.Get<Button>(form, "btnWriteCalibration").PerformClick();
                var status = App.Get<Label>(form, "lbFlashUpdateStatus");
                // From boot revision 3425 the write goes through the flash update, so the status
                // ends as "Application started" rather than a calibration result.
                Assert.True(App.Pump(() => status.Text == "Application started", 30000), App.Log(form));
                // The flash writes must include address 0x1E00 followed by the first table words 0
                // and 3, i*3 for i = 0 and 1.
                Assert.Contains(writes, w => w.Contains(" F2 32 1E 00 00 00 00 03 "));
            }, 3425, 5);
            File.Delete(file);
            File.Delete(shortFile);
        }
    }
}
