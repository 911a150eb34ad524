using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevelopTest;

namespace Tests
{
    /// <summary>Starts Form1 the way Program.Main does and reaches its controls and handlers.</summary>
    static class App
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(name, Any).Invoke(target is Type ? null : target, args);
        }

        /// <summary>Parses the options as Program.Main does, then creates and shows the window.</summary>
        public static Form1 Start(params string[] args)
        {
            Program.comPort = -1;
            Program.hideAll = Program.showDebug = Program.showOptions = Program.showBurn = false;
            Program.showBurnDisplay = Program.showBurnBremse = Program.showCalibration = Program.showService = false;
            Program.location = new Point(-1, -1);
            Program.size = new Size(-1, -1);
            Program.AutoClosePort = false;
            Program.updateFileDisplay = Program.updateFileBremse = Program.updateFileCalibration = "";
            Program.resourceFile = null;
            Call(typeof(Program), "ParseArgs", new object[] { args });
            // as at a program start: no frame left over from an earlier test
            CommBrake.CommBrakeProtocol.protocollReceiver = new CommBrake.CommBrakeProtocollReceiver();
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs the window's message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int milliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Starts the stand-in device and the window on its port, runs the test, closes both.</summary>
        public static void WithDevice(string[] options, Action<Form1, Device> test, int bootRevision = 3400, int tableVersion = 5)
        {
            using (var device = new Device(bootRevision, tableVersion))
            {
                var args = new List<string> { "-com", device.Com.ToString() };
                args.AddRange(options);
                Form1 form = Start(args.ToArray());
                try
                {
                    test(form, device);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        public static void Close(Form1 form)
        {
            // a flash left running by a failed test must not resend into the next one
            Form1.host.flashUpdate.isRunning = Form1.host.calibration.isRunning = false;
            typeof(CommBrake.FlashUpdate).GetField("isTimeoutActive", Any).SetValue(Form1.host.flashUpdate, false);
            Form1.host.ClosePort();
            form.Close();
            form.Dispose();
        }

        /// <summary>A full text calibration table (format 1, the given table version), as a user types it.</summary>
        public static string[] Table(int version, string name = "\"Calib-Name\"", int lastValue = 1000)
        {
            var lines = new List<string> { "1, " + version + ", " + name + ", \"Device Name\" ; names",
                "100 600 1000 2000 1 2 50", "1 1 1 1 1 1 1 1 1 1 1 1 1 1 1 1" };
            for (int i = 0; i < 149; i++)
                lines.Add((10 * i).ToString());
            lines.Add(lastValue.ToString());
            return lines.ToArray();
        }

        public static string Log(Form1 form)
        {
            return Get<RichTextBox>(form, "rtbLog").Text;
        }
    }
}
