/*
 * Checks how command-line options shape the window: the tabs shown, size and position, locked file
 * names, port closing, the options menu, and recent files kept in the registry. It also checks the
 * exit code for bad options in a separate process, and how a stored activation key is handled at
 * the next start. Each test starts Form1 through App.Start and closes it in a finally block,
 * because registry values written here are read again by later starts.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevelopTest;
using Xunit;

namespace Tests
{
    /// <summary>Start options and activation.</summary>
    public class StartTests
    {
        [Fact]
        public void OptionsChooseTabsPlaceWindowAndLockFiles()
        {
            // -show repeats to add tab groups, debug and burnbremse together giving the four pages
            // checked below; -location accepts hex, so 0x1E is 30.
            Form1 form = App.Start("-show", "debug", "-show", "burnbremse", "-size", "700", "500", "-location", "0x1E", "40",
                "-filebremse", "brake.sc", "-filecalibration", "table.txt", "-autocloseport");
            try
            {
                var pages = App.Get<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Name);
                Assert.Equal(new[] { "tabPageCommunication", "tabPageUpdate", "tabPageRudern", "tabPageRegelung" }, pages);
                Assert.Equal(new Size(700, 500), form.Size);
                Assert.Equal(new Point(30, 40), form.Location);
                var brakeFile = App.Get<ComboBox>(form, "cobUpdateBremsFile");
                // A file named on the command line locks its box.
                Assert.False(brakeFile.Enabled);
                Assert.Equal("brake.sc", brakeFile.Text);
                Assert.False(App.Get<ComboBox>(form, "coxCalibrationFilename").Enabled);
                Assert.True(App.Get<ToolStripMenuItem>(form, "closePortAfterBurnToolStripMenuItem").Checked);
                // The options menu stays hidden without -show options.
                Assert.False(App.Get<ToolStripMenuItem>(form, "optionsToolStripMenuItem").Visible);
            }
            finally
            {
                App.Close(form);
            }
        }

        [Fact]
        public void OptionsMenuAndRecentFilesKeptInRegistry()
        {
            // A unique path that does not exist, so the update fails to import, yet the name is
            // still kept.
            string file = "/tmp/recent-" + Guid.NewGuid().ToString("N") + ".sc";
            Form1 form = App.Start("-show", "options", "-show", "burnbremse");
            try
            {
                Assert.True(App.Get<ToolStripMenuItem>(form, "optionsToolStripMenuItem").Visible);
                var expert = App.Get<ToolStripMenuItem>(form, "expertSettingsToolStripMenuItem");
                expert.PerformClick();
                Assert.True(expert.Checked);
                Assert.True(App.Get<GroupBox>(form, "grbFlashExpertSettings").Visible);
                App.Get<ComboBox>(form, "cobUpdateBremsFile").Text = file;
                App.Get<Button>(form, "btnStartUpdate").PerformClick();
                Assert.StartsWith("File import error: ", App.Get<Label>(form, "lbFlashUpdateStatus").Text);
            }
            finally
            {
                App.Close(form);
            }
            // Started again without options: the file comes back first in the recent list from the
            // registry, and the options menu is hidden again, so -show options does not carry
            // over.
            form = App.Start("-show", "burnbremse");
            try
            {
                Assert.Equal(file, App.Get<ComboBox>(form, "cobUpdateBremsFile").Items[0]);
                Assert.False(App.Get<ToolStripMenuItem>(form, "optionsToolStripMenuItem").Visible);
            }
            finally
            {
                App.Close(form);
            }
        }

        [Theory]
        [InlineData("-com")]
        [InlineData("-size 10 ten")]
        public void MissingOrWrongNumberEndsWithExitCode4(string options)
        {
            // Runs the program in its own process with mono so its exit code and error stream can
            // be read; the test's own directory holds DevelopTest.exe.
            var start = new ProcessStartInfo("mono", "DevelopTest.exe " + options)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                // The process must end within 30 s.
                Assert.True(process.WaitForExit(30000));
                // 4 both when -com has no number and when -size has a word where a number belongs.
                Assert.Equal(4, process.ExitCode);
                // Mono may first print its own X locale warning on the same stream
                Assert.Contains(error.Split('\n'), line => line.StartsWith("ERROR: at option"));
            }
        }

        [Fact]
        public void ActivationStoresKeysButOnlyAValidKeyEnablesMore()
        {
            Form1 form = App.Start("-show", "calibration");
            try
            {
                // F6 opens the activation form.
                App.Call(form, "toolStripCoxUart_KeyDown", null, new KeyEventArgs(Keys.F6));
                FormActivation activation = Application.OpenForms.OfType<FormActivation>().Single();
                Assert.Equal(Form1.GetSerialKey(), App.Get<TextBox>(activation, "txtSerialKey").Text);
                App.Get<TextBox>(activation, "txtActivationKey").Text = "0000007F0123456789ABCDEF";
                App.Get<TextBox>(activation, "txtSecretKey").Text = "1:2:3:4";
                App.Get<Button>(activation, "btnSave").PerformClick();
                string stored;
                // Save has written the activation key to the registry under Form1.RegPath.
                cSimpleRegistry.TryRead(Form1.RegPath, "ActivationKey", out stored, "");
                Assert.Equal("0000007F0123456789ABCDEF", stored);
            }
            finally
            {
                App.Close(form);
            }

            // At the next start the key does not pass its check: nothing more is shown, no secret functions.
            form = App.Start("-show", "calibration");
            try
            {
                Assert.Equal("tabPageCalibration", App.Get<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Single().Name);
                Assert.False(App.Get<bool>(form, "secretEnabled"));
                Assert.False(App.Get<Button>(form, "btnSavedCrypted").Visible);
            }
            finally
            {
                // The stored key is set to "0" so that later starts do not read the key written
                // here.
                cSimpleRegistry.WriteValue(Form1.RegPath, "ActivationKey", "0");
                App.Close(form);
            }
        }
    }
}
