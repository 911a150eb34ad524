/*
 * Checks the two parts the rower view is built on, without opening the window. The typed
 * DataSetStroke keeps its rows through an XML round trip, and a BindingSource filter picks rows
 * from it. RuderGraph splits a mixed sample list into stroke values and PWM values, and reports a
 * mouse-dragged range through SelectedValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevelopCommBrake;
using Xunit;

namespace Tests
{
    /// <summary>The parts the rower view rests on: the stroke table and the graph.</summary>
    public class RowerPartsTests
    {
        [Fact]
        public void StrokeRowsSurviveXmlAndFilterSelectsAmongThem()
        {
            // Three rows with PAvg 100, 200, 300 and strokeNumber 1 to 3, so the filter below
            // matches one row.
            var strokes = new DataSetStroke();
            for (int i = 1; i <= 3; i++)
            {
                DataSetStroke.tStrokeRow row = strokes.tStroke.NewtStrokeRow();
                row.strokeNumber = i; row.SPM = 20 + i; row.PAvg = 100 * i; row.PMax = 150 * i; row.Length_mm = 1200;
                row.RPMavg = 50; row.Distance = 10 * i; row.BrakeLevel = 3; row.pulseCount = 3; row.pulseText = "32, 114, " + i;
                strokes.tStroke.AddtStrokeRow(row);
            }
            string file = Path.GetTempFileName();
            strokes.WriteXml(file);

            var loaded = new DataSetStroke();
            loaded.ReadXml(file);
            File.Delete(file);
            Assert.Equal(3, loaded.tStroke.Count);
            var last = loaded.tStroke.AsEnumerable().Cast<DataSetStroke.tStrokeRow>().Last();
            Assert.Equal(new object[] { 3, 23, 300, 450, 1200, 50, 30, 3, 3, "32, 114, 3" },
                new object[] { last.strokeNumber, last.SPM, last.PAvg, last.PMax, last.Length_mm, last.RPMavg, last.Distance, last.BrakeLevel, last.pulseCount, last.pulseText });

            var binding = new BindingSource { DataSource = loaded, DataMember = "tStroke" };
            // PAvg >= 200 keeps rows 2 and 3, strokeNumber < 3 keeps rows 1 and 2, so only row 2
            // is left.
            binding.Filter = "PAvg >= 200 AND strokeNumber < 3";
            Assert.Equal(2, ((DataSetStroke.tStrokeRow)((DataRowView)Assert.Single(binding)).Row).strokeNumber);
        }

        /// <summary>
        /// A subclass reaches the protected mouse handlers; Drag presses at fromX, moves through
        /// the midpoint and releases at toX, all at y 5.
        /// </summary>
        class MouseGraph : RuderGraph
        {
            public void Drag(int fromX, int toX)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, fromX, 5, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, (fromX + toX) / 2, 5, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, 5, 0));
            }
        }

        [Fact]
        public void GraphSplitsTracesAndReportsDraggedRange()
        {
            var graph = new MouseGraph { Size = new System.Drawing.Size(120, 50) };
            // Entries from 0x1000 up to below 0x10000 carry a PWM value in their low bits, so
            // 0x1000 + 5 gives 5 in PWMList; 0x10001 and 0x10002 show up in neither list.
            graph.SetStrokeRoute(new List<int> { 32, 10, 0x1000 + 5, 20, 0x1000 + 6, 30, 0x10001, 32, 40, 0x1000 + 7, 50, 0x10002 });
            Assert.Equal(new[] { 32, 10, 20, 30, 32, 40, 50 }, graph.StrokeList.values);
            Assert.Equal(new[] { 5, 6, 7 }, graph.PWMList);

            var events = new List<EventArgsSelected>();
            graph.SelectedValueChanged += (s, e) => events.Add(e);
            // 7 samples over 120 pixels: x 90 is sample 5, x 20 is sample 1; the ends are ordered.
            graph.Drag(90, 20);
            Assert.Equal(1, events[0].SelectedOffset);
            Assert.Equal(5, events[0].SelectedCount);
            // Press and release at the same x select nothing, which is reported as offset -1.
            graph.Drag(40, 40);
            Assert.Equal(-1, events[1].SelectedOffset);
        }
    }
}
