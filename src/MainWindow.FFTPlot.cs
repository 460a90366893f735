/*
 * Adds the FFT chart's mouse handling and the form's other small event handlers to the main
 * window. On mouse move, the handler finds the data point of the fourth series under or just below
 * the cursor, shows its frequency and value in a tooltip, and keeps one red-circle marker on the
 * last hovered point through the shared prevPoint field. Other handlers redraw the FFT when its
 * window or mask changes, react when the serial port closes, and show the peak checkbox only on
 * tab index 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace MagnetometerViewer
{
    public partial class MainWindow : Form
    {

        private void MyFFTPlot_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePoint = e.Location;
            // Skips repeated events at the same pixel so the tooltip isn't torn down and rebuilt
            // without movement.
            if (prevPosition.HasValue && mousePoint == prevPosition.Value)
                return;

            tooltip.RemoveAll();
            prevPosition = mousePoint;
            var results = MyFFTPlot.HitTest(mousePoint.X, mousePoint.Y, false, ChartElementType.DataPoint);
            // Probes downward from the cursor, one pixel at a time for 0 to 9 pixels, and stops at
            // the first probe that hits a series, so a point just below the pointer still counts.
            for (int i = 0; i < 10; i++)
            {
                results = MyFFTPlot.HitTest(mousePoint.X, mousePoint.Y + i, false, ChartElementType.DataPoint);
                if (results[0].Series != null) break;
            }
            foreach (var result in results)
            {
                if (result.ChartElementType == ChartElementType.DataPoint && result.Series == MyFFTPlot.Series[3])
                {
                    DataPoint prop = result.Object as DataPoint;
                    if (prop != null)
                    {
                        int f_multiplier = 1;
                        if (MMdata.samples[PlottedSample].BAND == BAND_MF)
                            f_multiplier = 10;
                        if (MMdata.samples[PlottedSample].BAND == BAND_HF)
                            f_multiplier = 100;
                        // The stored XValue is in Hz while the axis is scaled by the band; in the
                        // 10x band, a point at 5000 Hz sits at axis value 500.
                        double pointXPixel = result.ChartArea.AxisX.ValueToPixelPosition(prop.XValue / f_multiplier);
                        double pointYPixel = result.ChartArea.AxisY.ValueToPixelPosition(prop.YValues[0]);
                        // Pixel Y grows downward, so this accepts a cursor within 3 pixels to
                        // either side horizontally, and from 9 pixels above the point to 1 pixel
                        // below it.
                        if (Math.Abs(mousePoint.X - pointXPixel) < 4 &&
                            mousePoint.Y - pointYPixel < 2 && mousePoint.Y - pointYPixel > -10)
                        {
                            tooltip.Show("f = " + prop.XValue + " Hz\nB = " + prop.YValues[0].ToString("F4") + " " + Masks.getUnit(MaskSelector.Text), MyFFTPlot, mousePoint.X + 10, mousePoint.Y - 15); //Show tooltip
                        }
                        // Only one point is highlighted at a time; the previous marker is cleared
                        // before the new one is drawn.
                        if (prevPoint != prop)
                        {
                            if (prevPoint != null)
                                prevPoint.MarkerStyle = MarkerStyle.None;
                            prop.MarkerStyle = MarkerStyle.Circle;
                            prop.MarkerSize = 8;
                            prop.MarkerColor = Color.Red;
                        }
                        prevPoint = prop;
                    }
                }
            }
        }

        private void COM_monitor_timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the connect handler runs once, not on every later
            // tick.
            if (!_serialPort.IsOpen && ExpomConnected == 1)
            {
                COM_monitor_timer.Stop();
                CONNECTbutton_Click(sender, e);
            }
        }

        private void FFTWindowSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedFFTWindow = FFTWindowSelector.SelectedIndex;

            // Redrawing needs an existing series and at least one measurement; otherwise only the
            // choice is stored.
            if ((MyFFTPlot.Series.Count >= 1) && (MMdata.NofMeasurements >= 1))
                updatePlotFFT();
        }

        private void MaskSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((MyFFTPlot.Series.Count >= 1) && (MMdata.NofMeasurements >= 1))
                updatePlotFFT();
        }

        private void MaskSelector_MouseHover(object sender, EventArgs e)
        {
            tooltip2.Show("for further infos about masks\nplease have a look at application notes", MaskSelector);
        }

        private void TimeFrequencyTab_SelectedIndexChanged(object sender, EventArgs e) // tab page handling
        {
            if (TimeFrequencyTab.SelectedIndex == 1) {
                checkBoxPeak.Visible = true;
                checkBoxPeak.Enabled = true;
            }
            else {
                checkBoxPeak.Visible = false;
                checkBoxPeak.Enabled = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal, not on finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
