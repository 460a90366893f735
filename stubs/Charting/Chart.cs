// Stand-in for the .NET Framework's System.Windows.Forms.DataVisualization.Charting, whose Mono
// build is an empty shell (ChartAreas.Add and Series.Add throw NotImplementedException). It keeps
// the points exactly as the program adds them and draws each enabled series of its area as lines
// or markers, with the axis titles. Only the members the program and its designer call are here.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastLine, Line }
    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross }
    public enum ChartValueType { Auto, Double, DateTime }
    public enum IntervalAutoMode { FixedCount, VariableCount }
    public enum ChartElementType { Nothing, DataPoint }

    public class Chart : Control
    {
        public ChartAreaCollection ChartAreas { get; }
        public SeriesCollection Series { get; }
        public List<Legend> Legends { get; } = new List<Legend>();
        internal bool Dirty;
        /// <summary>
        /// Data and Enabled changes set Dirty and show within 150 ms, unlike the framework's chart,
        /// which invalidates at once. Changes to axes, colours or titles set no flag and show only
        /// at the next repaint.
        /// </summary>
        private readonly Timer repaintTimer = new Timer { Interval = 150 };

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Series = new SeriesCollection(this);
            DoubleBuffered = true;
            BackColor = Color.White;
            // Points arrive by the thousand; the chart is redrawn at most a few times a second.
            repaintTimer.Tick += (s, e) => { if (Dirty) { Dirty = false; Invalidate(); } };
            repaintTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) repaintTimer.Dispose();
            base.Dispose(disposing);
        }

        internal IEnumerable<Series> SeriesOf(ChartArea area)
        {
            foreach (Series s in Series)
                if (s.Enabled && (s.ChartArea == area.Name || (s.ChartArea == "" && ChartAreas.Count > 0 && ChartAreas[0] == area)))
                    yield return s;
        }

        internal Rectangle PlotRectangle()
        {
            // The plot area has fixed margins (70 pixels left, 200 right with a legend), unlike
            // the framework's, which sizes them from the labels and the legend.
            bool legend = Legends.Count > 0 && Legends[0].Enabled;
            return new Rectangle(70, 12, Math.Max(10, Width - 70 - (legend ? 200 : 15)), Math.Max(10, Height - 12 - 50));
        }

        /// <summary>Returns the data point drawn within 4 pixels of (x, y), if any.</summary>
        public HitTestResult[] HitTest(int x, int y, bool ignoreTransparent, params ChartElementType[] requestedElement)
        {
            // requestedElement is ignored and only data points are found, unlike the framework's
            // HitTest, which tests the element types it is asked for.
            foreach (ChartArea area in ChartAreas)
            {
                area.UpdateRanges();
                foreach (Series s in SeriesOf(area))
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        DataPoint p = s.Points[i];
                        if (p.IsEmpty || (ignoreTransparent && p.Color == Color.Transparent)) continue;
                        double px = area.AxisX.ValueToPixelPosition(area.XPosition(s, i));
                        double py = area.AxisY.ValueToPixelPosition(p.YValues[0]);
                        if (Math.Abs(px - x) <= 4 && Math.Abs(py - y) <= 4)
                            return new[] { new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = s, Object = p, ChartArea = area, PointIndex = i } };
                    }
            }
            return new[] { new HitTestResult() };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ChartAreas.Count == 0) return;
            Graphics g = e.Graphics;
            // Only the first chart area is drawn, where the framework's chart draws every area.
            ChartArea area = ChartAreas[0];
            area.UpdateRanges();
            Rectangle r = PlotRectangle();
            g.DrawRectangle(Pens.Gray, r);
            area.AxisY.DrawLabels(g, this, area, r, false);
            area.AxisX.DrawLabels(g, this, area, r, true);
            g.SetClip(r);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Series s in SeriesOf(area))
            {
                using (Pen pen = new Pen(s.Color, Math.Max(1, s.BorderWidth)))
                {
                    PointF? last = null;
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        DataPoint p = s.Points[i];
                        double yv = p.YValues[0];
                        if (p.IsEmpty || double.IsNaN(yv) || double.IsInfinity(yv)) { last = null; continue; }
                        PointF pt = new PointF((float)area.AxisX.ValueToPixelPosition(area.XPosition(s, i)),
                                               (float)Math.Max(-1e5, Math.Min(1e5, area.AxisY.ValueToPixelPosition(yv))));
                        if (s.ChartType != SeriesChartType.Point && last.HasValue)
                            g.DrawLine(pen, last.Value, pt);
                        last = pt;
                        MarkerStyle style = p.MarkerStyle != MarkerStyle.None ? p.MarkerStyle : (s.ChartType == SeriesChartType.Point ? (s.MarkerStyle == MarkerStyle.None ? MarkerStyle.Circle : s.MarkerStyle) : MarkerStyle.None);
                        Color col = p.MarkerColor != Color.Empty ? p.MarkerColor : (p.Color != Color.Empty ? p.Color : s.Color);
                        if (style != MarkerStyle.None && col != Color.Transparent)
                            DrawMarker(g, style, col, pt, p.MarkerStyle != MarkerStyle.None ? p.MarkerSize : s.MarkerSize);
                    }
                }
            }
            if (!double.IsNaN(area.CursorX.Position))
            {
                float cx = (float)area.AxisX.ValueToPixelPosition(area.CursorX.Position);
                g.DrawLine(Pens.Red, cx, r.Top, cx, r.Bottom);
            }
            g.ResetClip();
            if (Legends.Count > 0 && Legends[0].Enabled)
            {
                int ly = r.Top;
                foreach (Series s in SeriesOf(area))
                {
                    if (!s.IsVisibleInLegend) continue;
                    using (Brush b = new SolidBrush(s.Color)) g.FillRectangle(b, r.Right + 8, ly + 4, 12, 8);
                    // An empty LegendText draws no label here, while the framework's legend shows
                    // the series name.
                    g.DrawString(s.LegendText, Font, Brushes.Black, r.Right + 24, ly);
                    ly += 16;
                }
            }
        }

        private static void DrawMarker(Graphics g, MarkerStyle style, Color col, PointF pt, int size)
        {
            float h = Math.Max(2, size) / 2f;
            using (Pen pen = new Pen(col, 2))
            using (Brush b = new SolidBrush(col))
            {
                // Square, Diamond and Triangle markers are drawn as filled circles here, where the
                // framework draws each shape.
                if (style == MarkerStyle.Cross)
                {
                    g.DrawLine(pen, pt.X - h, pt.Y, pt.X + h, pt.Y);
                    g.DrawLine(pen, pt.X, pt.Y - h, pt.X, pt.Y + h);
                }
                else
                    g.FillEllipse(b, pt.X - h, pt.Y - h, 2 * h, 2 * h);
            }
        }
    }

    public class ChartAreaCollection : List<ChartArea>
    {
        private readonly Chart chart;
        internal ChartAreaCollection(Chart owner) { chart = owner; }
        public new void Add(ChartArea area) { area.Chart = chart; base.Add(area); }
    }

    public class SeriesCollection : List<Series>
    {
        private readonly Chart chart;
        internal SeriesCollection(Chart owner) { chart = owner; }
        public new void Add(Series s) { s.Chart = chart; base.Add(s); chart.Dirty = true; }
        public new void Clear() { base.Clear(); chart.Dirty = true; }
        public Series this[string name]
        {
            get
            {
                foreach (Series s in this) if (s.Name == name) return s;
                throw new ArgumentException("no series named " + name);
            }
        }
    }

    public class Legend
    {
        public string Name { get; set; } = "";
        public bool Enabled { get; set; } = true;
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public Series Series { get; set; }
        public object Object { get; set; }
        public ChartArea ChartArea { get; set; }
        public int PointIndex { get; set; }
    }

    public class ChartArea
    {
        public string Name { get; set; } = "";
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Cursor CursorX { get; }
        internal Chart Chart;

        public ChartArea()
        {
            AxisX = new Axis(this, true);
            AxisY = new Axis(this, false);
            CursorX = new Cursor(this);
        }

        /// <summary>X position of point i: its index from 1 in an indexed series, its X value otherwise.</summary>
        internal double XPosition(Series s, int i)
        {
            return s.IsXValueIndexed ? i + 1 : s.Points[i].XValue;
        }

        internal void UpdateRanges()
        {
            double xmin = double.MaxValue, xmax = double.MinValue, ymin = double.MaxValue, ymax = double.MinValue;
            if (Chart != null)
                foreach (Series s in Chart.SeriesOf(this))
                    for (int i = 0; i < s.Points.Count; i++)
                    {
                        DataPoint p = s.Points[i];
                        double x = XPosition(s, i), pad = s.IsXValueIndexed ? 0.5 : 0;
                        xmin = Math.Min(xmin, x - pad); xmax = Math.Max(xmax, x + pad);
                        if (p.IsEmpty || double.IsNaN(p.YValues[0]) || double.IsInfinity(p.YValues[0])) continue;
                        ymin = Math.Min(ymin, p.YValues[0]); ymax = Math.Max(ymax, p.YValues[0]);
                    }
            // The axes span exactly the data's extremes, with no rounding to whole intervals and
            // no margin, both of which the framework's automatic scaling adds.
            AxisX.SetRange(xmin, xmax);
            AxisY.SetRange(ymin, ymax);
        }
    }

    public class Cursor
    {
        private readonly ChartArea area;
        internal double Position = double.NaN;
        internal Cursor(ChartArea owner) { area = owner; }
        public void SetCursorPosition(double newPosition)
        {
            Position = newPosition;
            if (area.Chart != null) area.Chart.Dirty = true;
        }
    }

    public class LabelStyle
    {
        public string Format { get; set; } = "";
        public Font Font { get; set; }
    }

    public class AxisScaleView
    {
        internal double ZoomMin = double.NaN, ZoomMax = double.NaN;
        /// <summary>
        /// Zoom and ZoomReset set no Dirty flag, so the new view shows only at the next repaint,
        /// unlike the framework, which redraws on a zoom.
        /// </summary>
        public void Zoom(double viewStart, double viewEnd) { ZoomMin = viewStart; ZoomMax = viewEnd; }
        public void ZoomReset() { ZoomMin = ZoomMax = double.NaN; }
    }

    public class AxisScrollBar
    {
        /// <summary>
        /// No scroll bar is ever drawn; Enabled is only stored.
        /// </summary>
        public bool Enabled { get; set; } = true;
    }

    public class Axis
    {
        private readonly ChartArea area;
        private readonly bool horizontal;
        private double lo = 0, hi = 1;
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public double Interval { get; set; }
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();

        internal Axis(ChartArea owner, bool isX) { area = owner; horizontal = isX; }

        /// <summary>The shown range: the zoom where set, else Minimum/Maximum where set, else the data's.</summary>
        internal void SetRange(double dataMin, double dataMax)
        {
            if (dataMin > dataMax) { dataMin = 0; dataMax = 1; }
            lo = !double.IsNaN(ScaleView.ZoomMin) ? ScaleView.ZoomMin : !double.IsNaN(Minimum) ? Minimum : dataMin;
            hi = !double.IsNaN(ScaleView.ZoomMax) ? ScaleView.ZoomMax : !double.IsNaN(Maximum) ? Maximum : dataMax;
            if (hi <= lo) { hi = lo + 1; }
        }

        public double ValueToPixelPosition(double axisValue)
        {
            Rectangle r = area.Chart != null ? area.Chart.PlotRectangle() : new Rectangle(0, 0, 100, 100);
            double f = (axisValue - lo) / (hi - lo);
            return horizontal ? r.Left + f * r.Width : r.Bottom - f * r.Height;
        }

        internal void DrawLabels(Graphics g, Chart chart, ChartArea a, Rectangle r, bool isX)
        {
            Font font = LabelStyle.Font ?? chart.Font;
            // Interval and IntervalAutoMode are ignored: each axis always gets six evenly spaced
            // labels, unlike the framework, which places them by interval.
            int ticks = 5;
            for (int k = 0; k <= ticks; k++)
            {
                double v = lo + (hi - lo) * k / ticks;
                string text = isX ? XLabel(chart, a, v) : v.ToString(LabelStyle.Format == "" ? "G4" : LabelStyle.Format);
                float p = (float)ValueToPixelPosition(v);
                SizeF sz = g.MeasureString(text, font);
                if (isX) g.DrawString(text, font, Brushes.Black, p - sz.Width / 2, r.Bottom + 2);
                else g.DrawString(text, font, Brushes.Black, r.Left - sz.Width - 2, p - sz.Height / 2);
            }
            Font tf = TitleFont ?? chart.Font;
            if (isX)
            {
                SizeF sz = g.MeasureString(Title, tf);
                g.DrawString(Title, tf, Brushes.Black, r.Left + (r.Width - sz.Width) / 2, r.Bottom + 20);
            }
            else
            {
                var state = g.Save();
                g.TranslateTransform(2, r.Top + r.Height / 2f);
                g.RotateTransform(-90);
                SizeF sz = g.MeasureString(Title, tf);
                g.DrawString(Title, tf, Brushes.Black, -sz.Width / 2, 0);
                g.Restore(state);
            }
        }

        /// <summary>An X label names the point's own X value in an indexed series, and a date where the series holds dates.</summary>
        private string XLabel(Chart chart, ChartArea a, double v)
        {
            foreach (Series s in chart.SeriesOf(a))
            {
                double x = v;
                if (s.IsXValueIndexed)
                {
                    int i = (int)Math.Round(v) - 1;
                    if (i < 0 || i >= s.Points.Count) continue;
                    x = s.Points[i].XValue;
                }
                if (s.XValueType == ChartValueType.DateTime)
                    return DateTime.FromOADate(x).ToString(LabelStyle.Format == "" ? "g" : LabelStyle.Format);
                return x.ToString(LabelStyle.Format == "" ? "G4" : LabelStyle.Format);
            }
            return "";
        }
    }

    public class Series
    {
        private bool enabled = true;
        internal Chart Chart;
        public string Name { get; set; } = "";
        public string ChartArea { get; set; } = "";
        public Color Color { get; set; } = Color.Blue;
        public bool IsVisibleInLegend { get; set; } = true;
        public string LegendText { get; set; } = "";
        public bool IsXValueIndexed { get; set; }
        /// <summary>
        /// New series default to Line and Blue here, while the framework's default to Column with a
        /// palette colour.
        /// </summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public int BorderWidth { get; set; } = 1;
        public int MarkerSize { get; set; } = 5;
        public MarkerStyle MarkerStyle { get; set; }
        public ChartValueType XValueType { get; set; }
        public DataPointCollection Points { get; }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (Chart != null) Chart.Dirty = true; }
        }

        public Series() { Points = new DataPointCollection(this); }
    }

    public class DataPointCollection : List<DataPoint>
    {
        private readonly Series series;
        internal DataPointCollection(Series owner) { series = owner; }
        private void Changed() { if (series.Chart != null) series.Chart.Dirty = true; }

        /// <summary>Adds a point; a DateTime X is kept as its OLE Automation date, as the framework's chart does.</summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            double x = xValue is DateTime ? ((DateTime)xValue).ToOADate() : Convert.ToDouble(xValue);
            Add(new DataPoint(x, Convert.ToDouble(yValue[0])) { Series = series });
            Changed();
            return Count - 1;
        }

        public new void Clear() { base.Clear(); Changed(); }
    }

    public class DataPoint
    {
        internal Series Series;
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public bool IsEmpty { get; set; }
        public Color Color { get; set; } = Color.Empty;
        private MarkerStyle markerStyle;
        public int MarkerSize { get; set; } = 5;
        public Color MarkerColor { get; set; } = Color.Empty;

        public MarkerStyle MarkerStyle
        {
            get { return markerStyle; }
            set { markerStyle = value; if (Series != null && Series.Chart != null) Series.Chart.Dirty = true; }
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public void SetValueY(params object[] yValue)
        {
            YValues[0] = Convert.ToDouble(yValue[0]);
            if (Series != null && Series.Chart != null) Series.Chart.Dirty = true;
        }
    }
}
