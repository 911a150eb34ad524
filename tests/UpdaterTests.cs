/*
 * Builds a second DevelopTest from a temporary copy of its sources, with a hex image added under
 * Resources. It loads the resulting executable and runs its Main on an STA thread of its own
 * against a Device. It then checks that the window comes up as the updater with only the update
 * tab, and that it flashes the bundled image. The form lives on that thread, so every read of a
 * control goes through Invoke.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>A build with a bundled display image starts as the "Plattform2011 Updater".</summary>
    public class UpdaterTests
    {
        /// <summary>
        /// Copies recursively, leaving out bin and obj so the copy builds from scratch; File.Copy
        /// throws on an existing file, which the fresh GUID folder avoids.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from).Where(d => !new[] { "bin", "obj" }.Contains(Path.GetFileName(d))))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>
        /// Runs read on the form's thread and returns its result; Invoke waits until it has run.
        /// </summary>
        static object OnUiThread(Form form, Func<object> read)
        {
            return form.Invoke(read);
        }

        [Fact]
        public void UpdaterBuildFlashesItsBundledImage()
        {
            string copy = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            // The sources lie in a src folder beside the folder of Device.Stubs.
            Copy(Path.Combine(Path.GetDirectoryName(Device.Stubs), "src"), Path.Combine(copy, "src"));
            string project = Path.Combine(copy, "src", "DevelopTest");
            Directory.CreateDirectory(Path.Combine(project, "Resources"));
            // The file name of the image is what the display file box shows below.
            File.WriteAllLines(Path.Combine(project, "Resources", "Plattform2011Test.hex"), new[] { ":020000040000FA", ":048000000102030472", ":00000001FF" });
            using (Process build = Process.Start(new ProcessStartInfo("dotnet", "build -nologo -v q DevelopTest.csproj") { WorkingDirectory = project, UseShellExecute = false }))
            {
                build.WaitForExit();
                Assert.Equal(0, build.ExitCode);
            }
            Assembly updater = Assembly.LoadFile(Path.Combine(project, "bin", "Debug", "net48", "DevelopTest.exe"));
            // NotSame shows the loaded executable is a separate assembly from the one the tests
            // reference.
            Assert.NotSame(typeof(DevelopTest.Form1).Assembly, updater);

            using (var device = new Device())
            {
                // Main is static and non-public, so it is found by reflection and given the
                // device's port number.
                MethodInfo main = updater.GetType("DevelopTest.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                var program = new Thread(() => main.Invoke(null, new object[] { new[] { "-com", device.Com.ToString(), "-show", "debug" } }));
                // Windows Forms windows need an STA thread.
                program.SetApartmentState(ApartmentState.STA);
                program.Start();
                Form form = null;
                // Waits until a form from the loaded assembly is open.
                Assert.True(App.Pump(() => (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Assembly == updater)) != null));
                try
                {
                    Func<string, Control> control = name => (Control)OnUiThread(form, () => App.Get<Control>(form, name));
                    Func<Control, string> text = c => (string)OnUiThread(form, () => c.Text);

                    Assert.StartsWith("Plattform2011 Updater", text(form));
                    var pages = (TabControl)control("tabControl");
                    // once the window has loaded, only the update tab is left
                    Assert.True(App.Pump(() => (string)OnUiThread(form, () => string.Join(",", pages.TabPages.Cast<TabPage>().Select(p => p.Name))) == "tabPageUpdate"));
                    var file = control("cobUpdateDisplayFile");
                    Assert.Equal("Plattform2011Test", text(file));
                    // The file box is locked and the brake panel hidden.
                    Assert.False((bool)OnUiThread(form, () => file.Enabled || control("panelUpdateBremse").Visible));

                    OnUiThread(form, () => App.Call(form, "btnUpdateDisplay_Click", control("btnUpdateDisplay"), EventArgs.Empty));
                    var status = control("lbFlashUpdateStatus");
                    var log = control("rtbLog");
                    // Up to 120 s: flashing is done once the status reads "Application started"
                    // and the log shows the port closed.
                    Assert.True(App.Pump(() => text(status) == "Application started" && text(log).Contains("Close COM" + device.Com), 120000), text(log));
                    Assert.False(CommBrake.CommBrakeMsg.serialPort.IsOpen);
                }
                finally
                {
                    // Closing the form ends Main, so the thread can be joined within 10 s.
                    OnUiThread(form, () => { form.Close(); return null; });
                    Assert.True(program.Join(10000));
                }
            }
            // Reached only when every assert passed, so a failure leaves the copy in place.
            Directory.Delete(copy, true);
        }
    }
}
