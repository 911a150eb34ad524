using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevelopCommBrake
{
    /// <summary>
    /// Draws a stroke route (the samples of one or more strokes) and lets the user select a range
    /// of it with the mouse.
    /// </summary>
    public class RuderGraph : Control
    {
        /// <summary>
        /// Samples whose bits 12..15 hold this prefix belong to the PWM trace.
        /// </summary>
        const int PWM_PREFIX = 0x1000;

        /// <summary>
        /// One graph per prefix; the plain samples (prefix 0) come first.
        /// </summary>
        List<Graph> graphList = new List<Graph>();
        List<MarkEntry> markList = new List<MarkEntry>();
        GraphRange selection = new GraphRange();
        bool selecting = false;

        public event EventHandler<EventArgsSelected> SelectedValueChanged;

        public RuderGraph()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            SetStrokeRoute(new List<int>());
        }

        /// <summary>
        /// The stroke samples (without prefix and without the end markers).
        /// </summary>
        public Graph StrokeList
        {
            get { return graphList[0]; }
        }

        public IEnumerable<int> PWMList
        {
            get { return GetGraph(PWM_PREFIX).values; }
        }

        Graph GetGraph(int prefix)
        {
            Graph graph = graphList.Find(g => g.prefix == prefix);
            if (graph == null)
            {
                Color color = prefix == 0 ? Color.Blue : prefix == PWM_PREFIX ? Color.Red : Color.Green;
                graph = new Graph(prefix, 0, 100, prefix == 0, new List<Pen> { new Pen(color) });
                graphList.Add(graph);
            }
            return graph;
        }

        /// <summary>
        /// Takes the route as the rower view builds it: 32 starts a stroke, its samples follow and
        /// 0x10000 plus the stroke number ends it. Samples with a prefix in bits 12..15 go to the
        /// trace of that prefix.
        /// </summary>
        public void SetStrokeRoute(List<int> route)
        {
            graphList.Clear();
            markList.Clear();
            GetGraph(0);
            GetGraph(PWM_PREFIX);
            foreach (int value in route)
            {
                if (value >= (int)RuderMarker.STROKE_NUMBER)
                    markList.Add(new MarkEntry(RuderMarker.STROKE_END, StrokeList.values.Count));
                else if (value >= 0 && (value & 0xF000) != 0)
                    GetGraph(value & 0xF000).values.Add(value & 0x0FFF);
                else
                    StrokeList.values.Add(value);
            }
            foreach (Graph graph in graphList)
                graph.updateCurrentY();
            selection = new GraphRange();
            Invalidate();
        }

        int IndexAt(int x)
        {
            int count = StrokeList.values.Count;
            if (count == 0 || Width <= 0)
                return 0;
            return Math.Max(0, Math.Min(count - 1, x * count / Width));
        }

        int XOf(int index)
        {
            int count = Math.Max(1, StrokeList.values.Count);
            return index * Width / count;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            selecting = true;
            selection.start = selection.end = IndexAt(e.X);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!selecting)
                return;
            selection.end = IndexAt(e.X);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!selecting)
                return;
            selecting = false;
            selection.end = IndexAt(e.X);
            EventArgsSelected args;
            if (selection.start == selection.end)
            {
                // a click without dragging clears the selection
                selection = new GraphRange();
                args = new EventArgsSelected(-1, 0);
            }
            else
            {
                GraphRange range = new GraphRange(selection);
                args = new EventArgsSelected(range.start, range.end - range.start + 1);
            }
            Invalidate();
            if (SelectedValueChanged != null)
                SelectedValueChanged(this, args);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int height = Math.Max(1, Height - 1);
            if (selection.start != -1)
            {
                GraphRange range = new GraphRange(selection);
                g.FillRectangle(Brushes.LightYellow, XOf(range.start), 0, Math.Max(1, XOf(range.end + 1) - XOf(range.start)), Height);
            }
            foreach (MarkEntry mark in markList)
                g.DrawLine(Pens.Gray, XOf(mark.timePos), 0, XOf(mark.timePos), Height);
            foreach (Graph graph in graphList)
            {
                if (graph.values.Count < 2)
                    continue;
                int span = Math.Max(1, graph.maxY - graph.minY);
                Point[] points = graph.values.Select((v, i) => new Point(XOf(i), height - (v - graph.minY) * height / span)).ToArray();
                g.DrawLines(graph.penList[0], points);
                if (graph.showAxis)
                    g.DrawString(graph.maxY.ToString(), Font, Brushes.Black, 0, 0);
            }
        }
    }
}
