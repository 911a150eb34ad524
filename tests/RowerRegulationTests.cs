/*
 * Drives the main window against a simulated device through App.WithDevice. On the rower tab,
 * strokes are recorded into DataSetStroke and feed the grid, the graph, the filter box and XML
 * files. On the regulation tab, a PID loop's output goes out as a power command. Controls are
 * reached by name through App.Get and private handlers through App.Call, while App.Pump runs the
 * message loop until a condition holds or time runs out. A third test checks the PID arithmetic
 * directly and the power limits through the form.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevelopCommBrake;
using DevelopTest;
using Xunit;

namespace Tests
{
    /// <summary>The rower and the temperature regulation through the window, against the stand-in.</summary>
    public class RowerRegulationTests
    {
        /// <summary>
        /// The graph's mouse handlers are protected, so they are called through App.Call, always
        /// with the left button at y 5.
        /// </summary>
        static void Mouse(RuderGraph graph, string method, int x)
        {
            App.Call(graph, method, new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
        }

        [Fact]
        public void RowerStrokesBecomeRowsGraphFilterAndXml()
        {
            App.WithDevice(new[] { "-show", "debug" }, (form, device) =>
            {
                App.Get<TabControl>(form, "tabControl").SelectedTab = App.Get<TabPage>(form, "tabPageRudern");
                var strokes = App.Get<DataSetStroke>(form, "dataSetStroke1");
                var start = App.Get<Button>(form, "btnRuderstatusStart");
                // Set before Start so the start command carries level 7, seen as the 07 in the
                // barcode box.
                App.Get<NumericUpDown>(form, "nudRuderBrakelevel").Value = 7;
                start.PerformClick();
                Assert.Equal("Stop", start.Text);
                Assert.Equal("05  00 07  00 00", App.Get<ComboBox>(form, "coxBarcode").Text);
                // Waits up to 20 s for three rows; on timeout the window's log becomes the
                // message.
                Assert.True(App.Pump(() => strokes.tStroke.Count >= 3, 20000), App.Log(form));
                start.PerformClick();
                Assert.Equal("Start", start.Text);
                var rows = strokes.tStroke.AsEnumerable().Cast<DataSetStroke.tStrokeRow>().ToList();
                // Stopping appends a closing row with strokeNumber -1.
                Assert.Equal(-1, rows.Last().strokeNumber);
                // a whole stroke: its sample 32, the shape, with the PWM and RPM samples of graph choice 3
                DataSetStroke.tStrokeRow row = rows[1];
                // Kept for the check at the end, where strokes recorded later must have the same
                // count.
                int strokePulses = row.pulseCount;
                Assert.Equal(157, row.PAvg);
                Assert.Equal(7, row.BrakeLevel);
                Assert.StartsWith("32, 4124, 8210, 180, 4134, 8195, 104", row.pulseText);

                // selecting rows shows them in the graph, dragging a range shows its figures
                var grid = App.Get<DataGridView>(form, "dgvRower");
                grid.CurrentCell = grid.Rows[1].Cells[0];
                // Making row 1 current and selecting row 2 puts both strokes into the graph.
                grid.Rows[2].Selected = true;
                var graph = App.Get<RuderGraph>(form, "ruderGraph1");
                Assert.Equal(42, graph.StrokeList.values.Count);
                Assert.Equal(40, graph.PWMList.Count());
                Mouse(graph, "OnMouseDown", 0);
                // Dragging from the left edge to the middle shows the figures of that range in the
                // status strip.
                Mouse(graph, "OnMouseUp", graph.Width / 2);
                var status = form.Controls.OfType<StatusStrip>().Single().Items["tsslLastRecv"];
                Assert.StartsWith("enc=", status.Text);
                Assert.Contains(" pwm=", status.Text);
                Mouse(graph, "OnMouseDown", 10);
                // A zero-width drag clears the selection.
                Mouse(graph, "OnMouseUp", 10);
                Assert.Equal("No selection", status.Text);

                // a filter expression selects rows, a wrong one shows its error
                var filter = App.Get<TextBox>(form, "tBoxRowerSelect");
                filter.Text = "strokeNumber = 1";
                // A filter that parses reports OK and leaves the grid with the one matching row.
                Assert.Equal("OK", App.Get<TextBox>(form, "txtStrokeValues").Text);
                Assert.Single(grid.Rows.Cast<DataGridViewRow>());
                // The expression lacks its value, so the box shows an error instead of OK.
                filter.Text = "strokeNumber = ";
                Assert.NotEqual("OK", App.Get<TextBox>(form, "txtStrokeValues").Text);
                filter.Text = "";

                // saved strokes load back
                string file = Path.GetTempFileName();
                strokes.WriteXml(file);
                int count = strokes.tStroke.Count;
                // Clear empties the data set, so the count after loading can only come from the
                // file; the window title then names the file.
                strokes.Clear();
                App.Call(form, "LoadRowerXML", file);
                Assert.Equal(count, strokes.tStroke.Count);
                Assert.Contains(Path.GetFileName(file), form.Text);
                File.Delete(file);

                // 'S' in the brake level box adds a simulated stroke
                App.Call(form, "nudRuderBrakelevel_KeyPress", null, new KeyPressEventArgs('S'));
                Assert.Equal(count + 1, strokes.tStroke.Count);

                // a setup change goes out again
                App.Get<CheckBox>(form, "cbxRowerFreewheel").Checked = true;
                Assert.True(App.Pump(() => App.Log(form).Contains(" 19 08 80 03 00 00 00 00 00 00 ")), App.Log(form));

                // recording while the filter hides every row: Stop works and each stroke keeps its own samples
                filter.Text = "PAvg = 999";
                start.PerformClick();
                Assert.True(App.Pump(() => strokes.tStroke.Count >= 4, 20000), App.Log(form));
                start.PerformClick();
                Assert.Equal("Start", start.Text);
                filter.Text = "";
                var hidden = strokes.tStroke.AsEnumerable().Cast<DataSetStroke.tStrokeRow>().ToList();
                // The first and last rows are left out; each row between them must have the pulse
                // count of the whole stroke checked earlier.
                Assert.All(hidden.Skip(1).Take(hidden.Count - 2), r => Assert.Equal(strokePulses, r.pulseCount));
            });
        }

        [Fact]
        public void RegulationAlternatesAuxAndPowerFromThePid()
        {
            App.WithDevice(new[] { "-show", "debug" }, (form, device) =>
            {
                App.Get<TabControl>(form, "tabControl").SelectedTab = App.Get<TabPage>(form, "tabPageRegelung");
                // Regulation is enabled before Start.
                App.Get<CheckBox>(form, "checkBox_regulationEnabled").Checked = true;
                App.Get<Button>(form, "btn_regulationStart").PerformClick();
                var aux = App.Get<Label>(form, "label_regulation_AuxValues");
                var ergo = App.Get<Label>(form, "label_regulation_ErgoStatus");
                var power = App.Get<NumericUpDown>(form, "nud_regulationPower");
                // 25 degrees against the set value 40: the PID asks for power, which the next SetBrakePwr carries
                Assert.True(App.Pump(() => ergo.Text.StartsWith("P-Ist ") && !ergo.Text.StartsWith("P-Ist 0W"), 10000), App.Log(form));
                Assert.StartsWith("Dreh=60 Direction=0 Temp=", aux.Text);
                // The PID output is kept between 1 and 600.
                Assert.InRange(power.Value, 1m, 600m);
                // The power goes out as two bytes, high then low, after 00 02: 300 would give " 00
                // 02 01 2C ".
                string setPower = string.Format(" 00 02 {0:X2} {1:X2} ", (int)power.Value >> 8, (int)power.Value & 0xff);
                Assert.True(App.Pump(() => App.Log(form).Contains(setPower)), setPower + App.Log(form));
                Assert.Contains("CBC_GetAuxValues", App.Log(form));

                App.Get<Button>(form, "btn_regulationStop").PerformClick();
                int sent = App.Log(form).Length;
                // After Stop, 1.5 s of pumping must leave the log as long as before, so neither
                // polling nor power commands go on.
                App.Pump(() => false, 1500);
                Assert.Equal(sent, App.Log(form).Length);
            });
        }

        [Fact]
        public void PidChoosesGainsBySetpointKeepsIntegralAndPowerStaysInLimits()
        {
            var pid = new PID();
            // The low set is used while the measured value is below the setpoint, the high set at
            // or above it. 35 against 40 gives error 5: P is 2*5 = 10, the integral sums to 5, 15
            // in all; the next call sums to 10, giving 20.
            pid.Config_Low(2, 1, 0);
            pid.Config_High(10, 0, 0);
            Assert.Equal(2 * 5 + 5, pid.Calculate(35, 40));
            Assert.Equal(2 * 5 + 10, pid.Calculate(35, 40));
            // at the setpoint the high set is used, the integral stays
            Assert.Equal(10, pid.Calculate(40, 40));
            // Error -5 with the high set: P is 10*-5 = -50, plus the kept integral 10 gives -40.
            Assert.Equal(-50 + 10, pid.Calculate(45, 40));
            pid.Reset();
            // Reset clears the integral, leaving only -50.
            Assert.Equal(-50, pid.Calculate(45, 40));
            // the D part follows the change of the error
            pid.Config_High(0, 0, 3);
            // With only D set to 3, the error is still -5 as in the last call, so the change is 0
            // and so is the output.
            Assert.Equal(0, pid.Calculate(45, 40));
            // The error goes from -5 to -10, a change of -5, times 3 gives -15.
            Assert.Equal(-15, pid.Calculate(50, 40));

            Form1 form = App.Start("-show", "debug");
            try
            {
                App.Get<CheckBox>(form, "checkBox_regulationEnabled").Checked = true;
                App.Call(form, "btn_regulationStart_Click", null, EventArgs.Empty);
                var power = App.Get<NumericUpDown>(form, "nud_regulationPower");
                // A very low argument drives the power to its upper limit of 600, a very high one
                // down to 0.
                App.Call(form, "regulationCalc", -1000.0);
                Assert.Equal(600m, power.Value);
                App.Call(form, "regulationCalc", 1000.0);
                Assert.Equal(0m, power.Value);
                App.Call(form, "btn_regulationStop_Click", null, EventArgs.Empty);
            }
            finally
            {
                App.Close(form);
            }
        }
    }
}
