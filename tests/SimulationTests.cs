/*
 * Opens the window with the calibration tab and shows the power simulation with F5.
 * PowerCalculator turns power and RPM into PWM, and PWM and RPM back into power. This is checked
 * first with no table, then with the table from a selected file, then with the table text edited
 * in the window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CommBrake;
using DevelopTest;
using Xunit;

namespace Tests
{
    /// <summary>The power simulation (F5) through PowerCalculator after a table was parsed.</summary>
    public class SimulationTests
    {
        [Fact]
        public void SimulationBoxesGiveEachOthersValuesFromTheParsedTable()
        {
            // The flag is static and is set before the window starts, so nothing left from an
            // earlier test counts as a parsed table.
            PowerCalculator.available = false;
            Form1 form = App.Start("-show", "calibration");
            try
            {
                App.Call(form, "toolStripCoxUart_KeyDown", null, new KeyEventArgs(Keys.F5));
                Assert.True(App.Get<GroupBox>(form, "grbSimulation").Visible);
                var power1 = App.Get<TextBox>(form, "txtCalc1Power");
                var rpm1 = App.Get<TextBox>(form, "txtCalc1RPM");
                var pwm1 = App.Get<TextBox>(form, "txtCalc1PWM");
                power1.Text = "300";
                rpm1.Text = "60";
                // no table parsed yet
                Assert.Equal("-1", pwm1.Text);

                string file = Path.GetTempFileName();
                File.WriteAllLines(file, App.Table(5));
                var box = App.Get<ComboBox>(form, "coxCalibrationFilename");
                box.Items.Add(file);
                box.SelectedItem = file;
                rpm1.Text = "";
                // Setting Text to the value it already has raises no change, so the box is cleared
                // first to make it compute again.
                rpm1.Text = "60";
                Assert.Equal("853", pwm1.Text);
                App.Get<TextBox>(form, "txtCalc2RPM").Text = "60";
                App.Get<TextBox>(form, "txtCalc2PWM").Text = pwm1.Text;
                // The reverse direction: PWM 853 at 60 RPM gives back 300.
                Assert.Equal("300", App.Get<TextBox>(form, "txtCalc2Power").Text);

                // another table, other results
                var text = App.Get<RichTextBox>(form, "rtbCalibration");
                // The table is changed in the text box only; the file keeps what was written.
                text.Text = text.Text.Replace("100 600 1000", "100 300 1000");
                rpm1.Text = "";
                rpm1.Text = "60";
                Assert.Equal("1705", pwm1.Text);
                File.Delete(file);
            }
            finally
            {
                App.Close(form);
            }
        }
    }
}
