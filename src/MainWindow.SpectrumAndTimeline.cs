/*
 * Turns calibrated three-axis magnetometer samples into spectra and a timeline for the main
 * window. compute_FFT fills a sample's per-axis FFT arrays. updatePlotFFT draws those arrays for
 * the selected sample, and ComputeTimeLine reduces them on a background task to one value per
 * configured frequency band for every stored sample. CalcButton_Click builds the timeline series
 * with setupTimeline, then starts ComputeTimeLine and showProgressWindow as tasks; the shared
 * TLProgress counter carries progress, and -1 marks idle or done. Because the worker reassigns the
 * shared MS field, updatePlotFFT does nothing while TLProgress is not -1, and PlottimeLine points
 * MS back at the plotted sample.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Media;

namespace MagnetometerViewer
{
	public partial class MainWindow : Form
	{

        private void updatePlotFFT()
        {
            // Start values that any real magnitude replaces; only maxDatapoint is later used,
            // after the rounding below.
            double maxDatapoint = -100000;
            double minDatapoint = 100000;
            double magnitude= 100000;            
            int i;
            int BinStep=1;

            // While a timeline computation runs, the worker keeps reassigning MS, so no spectrum
            // is drawn until TLProgress returns to -1.
            if (TLProgress != -1)
                return;

            selectedBand = MS.BAND;

            // HF samples are transformed with 3072 points; every other band uses 4096, and
            // compute_FFT picks the matching window and FFT routine from this length.
            if(selectedBand ==BAND_HF)
            { compute_FFT(MS, 3072); }
            else
            { compute_FFT(MS, 4096); }

            // All five series are rebuilt from scratch, so each point's index equals its bin
            // index; the peak loop below relies on that.
            MyFFTPlot.Series[0].Points.Clear();
            MyFFTPlot.Series[1].Points.Clear();
            MyFFTPlot.Series[2].Points.Clear();
            MyFFTPlot.Series[3].Points.Clear();
            MyFFTPlot.Series[4].Points.Clear();

            // BinStep scales bin indices to the x axis: 1 for LF and Hall, 10 for MF, 100 for HF.
            // This is the same factor ComputeTimeLine divides band edges by, so for MF, bin 5 is
            // drawn at x = 50.
            if (selectedBand == BAND_MF) { BinStep = 10; }
            if (selectedBand == BAND_HF) { BinStep = 100; }

            // Masking is applied after compute_FFT, and the Active* arrays and getFFTtotal read
            // below hold its result for the chosen mask and window.
            Masks.masking(MS, MaskSelector.Text, FFTWindowSelector.Text);

            double A;
            for (int bin = 0; bin < (MS.ActiveFFTdataX.Length); bin++)
            {
                i = BinStep * bin;
                MyFFTPlot.Series[0].Points.AddXY(i, MS.ActiveFFTdataX[bin]);
                MyFFTPlot.Series[1].Points.AddXY(i, MS.ActiveFFTdataY[bin]);
                MyFFTPlot.Series[2].Points.AddXY(i, MS.ActiveFFTdataZ[bin]);
                magnitude = MS.getFFTtotal(bin,false);
                MyFFTPlot.Series[3].Points.AddXY(i, magnitude);
                // Bin 0 is left out of the maximum, so the DC bin cannot set the y-axis range.
                if ((magnitude > maxDatapoint)&& (bin > 0)) maxDatapoint = magnitude;
                // Every bin gets a transparent zero point in the peak series, which keeps
                // Points[bin] addressable for any bin listed in FFTpeakBins.
                MyFFTPlot.Series[4].Points.AddXY(i, 0);
                MyFFTPlot.Series[4].Points[bin].Color = Color.Transparent;
            }

            // Only the bins in FFTpeakBins become visible: each is raised to the total magnitude
            // and given the series colour.
            foreach (int bin in MS.FFTpeakBins)
            {
                MyFFTPlot.Series[4].Points[bin].SetValueY(MS.getFFTtotal(bin,false));
                MyFFTPlot.Series[4].Points[bin].Color = MyFFTPlot.Series[4].Color;                
            }
            
            // Rounds the maximum up to a multiple of 5 times a power of ten. For example, 37.2
            // gives A = 1 and mantissa 3.72, which becomes 5 and then 50; 0.0123 becomes 0.05.
            A = Math.Floor(Math.Log10(maxDatapoint));
            maxDatapoint = maxDatapoint * Math.Pow(10, -A);
            maxDatapoint = 5 * Math.Ceiling(maxDatapoint / 5);
            maxDatapoint = maxDatapoint * Math.Pow(10, A);
            MyFFTPlot.ChartAreas[0].AxisY.Title = "Field Strength [" + Masks.getUnit(MaskSelector.Text) + "]";
            // The logarithmic mask gets a fixed floor of -70 on the y axis; every other mask
            // starts at 0.
            if (MaskSelector.Text == "Logarithmic")
            {
                minDatapoint = -70;
            }
            else
            {
                minDatapoint = 0;
            }

            MyFFTPlot.ChartAreas[0].AxisX.Interval = 100;
            MyFFTPlot.ChartAreas[0].AxisY.ScrollBar.Enabled = false;
            MyFFTPlot.ChartAreas[0].AxisY.Minimum = minDatapoint;
            MyFFTPlot.ChartAreas[0].AxisY.Maximum = maxDatapoint;
            MyFFTPlot.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

            // Each series is shown or hidden by its checkbox, so its points exist even while
            // hidden.
            MyFFTPlot.Series[0].Enabled = checkBoxX.Checked;
            MyFFTPlot.Series[1].Enabled = checkBoxY.Checked;
            MyFFTPlot.Series[2].Enabled = checkBoxZ.Checked;
            MyFFTPlot.Series[3].Enabled = checkBoxTot.Checked;
            MyFFTPlot.Series[4].Enabled = checkBoxPeak.Checked;

            DCcomponentsLabel.Text = MS.DCcomponentABS.ToString("F1") + " uT   (X: " + MS.DCcomponentX.ToString("F1") + " uT   Y: " + MS.DCcomponentY.ToString("F1") + " uT    Z: " + MS.DCcomponentZ.ToString("F1") + " uT)";
            if (MS.BAND == BAND_HALL)
                BANDLabel.Text = "High B-Field (DC - 1kHz)";
            else if (MS.BAND == BAND_LF)
                BANDLabel.Text = "LF (DC - 1 kHz)";
            else if (MS.BAND == BAND_MF)
                BANDLabel.Text = "MF (DC - 10 kHz)";
            else if (MS.BAND == BAND_HF)
                BANDLabel.Text = "HF (DC - 100 kHz)";

            // Only fix types '1' and '2' count as a fix; any other character shows the no-fix
            // text.
            if((MS.GPS_Fixtype=='1')|| (MS.GPS_Fixtype == '2'))
            {
                GPSlabel.Text = "Available";
                GPSlabel.ForeColor = System.Drawing.Color.DarkGreen;
            } else
            {
                GPSlabel.Text = "No Fix / GPS disabled";
                GPSlabel.ForeColor = System.Drawing.Color.DarkGray;
            }

            // A NaN exposure index shows as "n.a.". Values under 0.1 show as "<0.1%", and others
            // get one decimal, so 12.345 becomes "12.3%".
            double EI = MS.getExposureIndex();
            if(double.IsNaN(EI))
            {
                exposureIndexLabel.Text = "n.a.";
            } else
            {
                exposureIndexLabel.Text = (EI < 0.1 ? "<0.1" : EI.ToString("F1")) + "%";
            }                

        }// end of UpdatePlot
        
        /// <summary>
        /// Subtracts each axis's DC component, applies the selected window and takes the forward
        /// FFT. Each kept bin is then scaled to magnitude / FFTLength * sqrt(2), so with the
        /// rectangular window a sine of amplitude a, whose bin magnitude is a*N/2, ends up as
        /// a/sqrt(2), its RMS value. Only the first FFTdataX.Length bins are written, and
        /// DeviceCalData.correct_FFT then adjusts them in place.
        /// </summary>
        private void compute_FFT(measurementSample MMFFT,int FFTLength)
        {
            System.Numerics.Complex[] x;
            System.Numerics.Complex[] y;
            System.Numerics.Complex[] z;
            int i;
            x = new Complex[FFTLength];
            y = new Complex[FFTLength];
            z = new Complex[FFTLength];
            double[] W;

            // FlatTop and Blackman-Harris have separate tables for the 4096 and 3072 lengths.
            // Rectangular and any unknown window use BoxcarWin for both lengths.
            switch (selectedFFTWindow)
                {
                    case FFTWindow.Rectangular:
                    W = BoxcarWin;
                    break;
                    case FFTWindow.FlatTop:    
                    if (FFTLength == 4096) { W = FlattopWin; }
                    else { W = FlattopWin3072; }        
                    break; 
                    case FFTWindow.BlackmanHarris:    
                    if (FFTLength == 4096) { W = BlackmanHarrisWin; }
                    else { W = BlackmanHarrisWin3072; }        
                    break; 
                    default:
                    W = BoxcarWin;
                    break; 
                }

            for(i=0;i<FFTLength;i++)
            {
                    // The DC component is removed before windowing, so the spectrum describes only
                    // the varying part; ComputeTimeLine writes DC back into bin 0 where a band
                    // needs it.
                    x[i] = W[i] *(MMFFT.ActiveCalibratedDataX[i]-MMFFT.DCcomponentX);
                    y[i] = W[i] * (MMFFT.ActiveCalibratedDataY[i] - MMFFT.DCcomponentY);
                    z[i] = W[i] * (MMFFT.ActiveCalibratedDataZ[i] - MMFFT.DCcomponentZ);
            }

            // 4096 is a power of two, so the radix-2 routine is used; 3072 is not and needs the
            // general Fourier.Forward. The Matlab option leaves the forward transform unscaled,
            // which the division by FFTLength below relies on.
            if (FFTLength == 4096)
            {
                Fourier.Radix2Forward(x, FourierOptions.Matlab);
                Fourier.Radix2Forward(y, FourierOptions.Matlab);
                Fourier.Radix2Forward(z, FourierOptions.Matlab);
            }
            else
            {
                Fourier.Forward(x, FourierOptions.Matlab);
                Fourier.Forward(y, FourierOptions.Matlab);
                Fourier.Forward(z, FourierOptions.Matlab);
            }
            for (i = 0; i < MMFFT.FFTdataX.Length; i++)
            {                
                MMFFT.FFTdataX[i] = x[i].Magnitude/(FFTLength)*Math.Sqrt(2);
                MMFFT.FFTdataY[i] = y[i].Magnitude / (FFTLength) * Math.Sqrt(2);
                MMFFT.FFTdataZ[i] = z[i].Magnitude / (FFTLength) * Math.Sqrt(2);                
            }
            DeviceCalData.correct_FFT(MMFFT);
        }

        /// <summary>
        /// Sets IMU_MovementIndex to -1 for every band but LF. For LF it computes the mean absolute
        /// deviation of each IMU axis from its own mean, averages the three axes and multiplies by
        /// scaling. The first IMU sample (index 0) is left out of both passes; with 5 samples per
        /// axis, for example, both divisors are 4 and 3 * 4 = 12.
        /// </summary>
        private void compute_IMUindex(measurementSample MSIMU, double scaling)
        {
            int start_index = 1;
            if(MSIMU.BAND != BAND_LF)
            {
                MSIMU.IMU_MovementIndex = -1;
                return;
            }

            MSIMU.IMU_MovementIndex = 0;            

            double meanX = 0, meanY = 0, meanZ = 0;

            for (int i = start_index; i < MSIMU.IMUdataX.Length; i++)
            {
                meanX += MSIMU.IMUdataX[i];
                meanY += MSIMU.IMUdataY[i];
                meanZ += MSIMU.IMUdataZ[i];                
            }
            meanX /= MSIMU.IMUdataX.Length - start_index;
            meanY /= MSIMU.IMUdataY.Length - start_index;
            meanZ /= MSIMU.IMUdataZ.Length - start_index;

            for (int i = start_index; i < MSIMU.IMUdataX.Length; i++)
            {                
                MSIMU.IMU_MovementIndex += Math.Abs(MSIMU.IMUdataX[i] - meanX);
                MSIMU.IMU_MovementIndex += Math.Abs(MSIMU.IMUdataY[i] - meanY);
                MSIMU.IMU_MovementIndex += Math.Abs(MSIMU.IMUdataZ[i] - meanZ);
            }
            MSIMU.IMU_MovementIndex /= 3 * (MSIMU.IMUdataX.Length - start_index);
            MSIMU.IMU_MovementIndex *= scaling;
            // The flag lets ComputeTimeLine skip samples whose index is already computed.
            MSIMU.IMU_MovementIndexComputed = true;
        }

        /// <summary>
        /// Reads device info over the serial port and returns it in every case, but updates the
        /// stored-sample label and battery display only when errorCode is 0.
        /// </summary>
        DeviceInfo updateDevInfo()
        {
            DeviceInfo emDevInfo = devcom.getDeviceInfo(_serialPort);
            if(emDevInfo.errorCode !=0)
            {
                return emDevInfo;
            }
            DownloadInfoLabel.Text = (emDevInfo.SD_Block_Address / 61).ToString("D0") + " samples stored on ExpoM-ELF";
            displayBatteryCharge(emDevInfo.BatteryLevel, emDevInfo.BatteryVoltage);
            return emDevInfo;            
        }
        
        /// <summary>
        /// Selects the battery icon by charge: 80 and above full, 50 to 79 three quarters, 25 to 49
        /// half, and anything lower, negatives included, the low icon. The voltage arrives in
        /// thousandths of a volt, so 3712 shows as "3.71V"; the voltage label stays hidden until
        /// the hover handler swaps it in.
        /// </summary>
        private void displayBatteryCharge(int charge, int voltage)
        {
            if (charge >= 80 )
            {
                BatteryPictureBox.BackgroundImage = ExpoM_ELF_Utility.Properties.Resources.bat_100;
            }
            else if(charge < 80 && charge >= 50)
            {
                BatteryPictureBox.BackgroundImage = ExpoM_ELF_Utility.Properties.Resources.bat_75;
            }
            else if (charge < 50 && charge >= 25)
            {
                BatteryPictureBox.BackgroundImage = ExpoM_ELF_Utility.Properties.Resources.bat_50;
            }
            else
            {
                BatteryPictureBox.BackgroundImage = ExpoM_ELF_Utility.Properties.Resources.bat_low;
            }
            BatPercentLabel.Text = charge.ToString() + "%";
            BatVoltageLabel.Text = (voltage / 1000.0).ToString("F2") + "V"; 
            BatteryPictureBox.Visible = true;
            BatPercentLabel.Visible = true;
        }
        
        /// <summary>
        /// While hovering over the icon, the voltage label replaces the percent label; nothing
        /// changes when no device is connected.
        /// </summary>
        private void BatteryPictureBox_hover(object sender, EventArgs e)
        {
            if (ExpomConnected == 0)
                return;
            BatPercentLabel.Visible = false;
            BatVoltageLabel.Visible = true;
        }

        private void BatteryPictureBox_unhover(object sender, EventArgs e)
        {
            if (ExpomConnected == 0)
                return;
            BatPercentLabel.Visible = true;
            BatVoltageLabel.Visible = false;
        }

        /// <summary>
        /// Callable from any thread: off the UI thread it re-invokes itself synchronously on the UI
        /// thread with the same arguments. The scroll bar maximum is set to DLsamples, which bounds
        /// the sample positions MyScrollBar_Scroll can select.
        /// </summary>
        private void UpdateDownloadInfoLabel(String DLtext, int DLsamples, bool updateplot)
        {
            if (this.InvokeRequired)
            {
                ObjectDelegate d = new ObjectDelegate(UpdateDownloadInfoLabel);
                this.Invoke(d, new object[] { DLtext, DLsamples, updateplot });
            }
            else
            {
                DownloadInfoLabel.Text = DLtext;
                MyScrollBar.Maximum = DLsamples;
                if (updateplot)
                    update_FFTandTimePlots();
	    }
        }

        /// <summary>
        /// Zooms the spectrum's y axis to the range of the total calibrated signal, skipping 10
        /// samples at each end of the array.
        /// </summary>
        private void ZoomTot_button_Click(object sender, EventArgs e)
        {
            double maxTimeLinePlot = -100000;
            double minTimeLinePlot = 100000;

            for (int i = 10; i < (MS.CalibratedDataTotal.Length - 10); i++)
            {
                if (MS.CalibratedDataTotal[i] > maxTimeLinePlot) maxTimeLinePlot = MS.CalibratedDataTotal[i];
                if (MS.CalibratedDataTotal[i] < minTimeLinePlot) minTimeLinePlot = MS.CalibratedDataTotal[i];                
            }

            MyFFTPlot.ChartAreas[0].AxisY.ScaleView.Zoom(minTimeLinePlot, maxTimeLinePlot);
            MyFFTPlot.ChartAreas[0].AxisY.ScrollBar.Enabled = false;
            MyFFTPlot.ChartAreas[0].AxisX.Interval = 200;
        }

        private void BandSelector_SelectedIndexChanged(object sender, EventArgs e)
        {            
            getSelectedBand();
        }

        /// <summary>
        /// Maps the selector position to a band constant: 0 LF, 1 MF, 2 HF, 3 Hall. Any other
        /// index, including -1 for no selection, falls back to LF.
        /// </summary>
        void getSelectedBand()
        {
            switch (BandSelector.SelectedIndex)
            {                
                
                case 0:
                    selectedBand = BAND_LF;
                    break;
                case 1:
                    selectedBand = BAND_MF;
                    break;
                case 2:
                    selectedBand = BAND_HF;
                    break;
                case 3:
                    selectedBand = BAND_HALL;
                    break;
                default:
                    selectedBand = BAND_LF;
                    break;
            }
        }

        /// <summary>
        /// Refused while a download runs or the port is closed. After the user confirms, 'f' and
        /// then 'y' are sent with short pauses. Any reply bytes are discarded before the device
        /// info is read again, so the stored-sample count is refreshed.
        /// </summary>
        private void FormatButton_Click(object sender, EventArgs e)
        {
            if(ExpomDownloading == 1)
            {
                MessageBox.Show("ExpoM-ELF is busy. Please wait for data download to finish.");
                return;
            }
            if (!_serialPort.IsOpen)
                return;            
            if (MessageBox.Show("Delete data on the connected ExpoM-ELF device?", "Warning", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                putSerialByte('f');
                Thread.Sleep(10);
                putSerialByte('y');
                Thread.Sleep(100);
                _serialPort.DiscardInBuffer();
                updateDevInfo();
            }
        }

        private void MyScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Redraws only when the scroll position actually changed.
            if (PlottedSample != MyScrollBar.Value)
            {
                // A position beyond the loaded samples is not taken into PlottedSample, and
                // nothing is redrawn.
                if (MyScrollBar.Value >= MMdata.NofMeasurements)
                    return;
                PlottedSample = MyScrollBar.Value;
                update_FFTandTimePlots();
            }
        }

        /// <summary>
        /// Beeps and does nothing when no measurements are loaded. Otherwise it copies the current
        /// mask and window text into MMdata, so the worker reads those values rather than the live
        /// controls. It then disables the controls that could change them; PlottimeLine enables
        /// them again.
        /// </summary>
        private void CalcButton_Click(object sender, EventArgs e)
        {
            if (MMdata.NofMeasurements == 0)
            {
                SystemSounds.Beep.Play();
                return;
            }
            CalcButton.Enabled = false;
            MMdata.TL_ScaleOrMask = MaskSelector.Text;
            MMdata.FFTwindow = FFTWindowSelector.Text;
            setupTimeline();
            setupExposurePlot();
            TLProgressText.Text = "Updating Timeline...";
            TLProgressNumbers.Text = "0/" + MMdata.NofMeasurements.ToString();
            TLProgressText.Visible = true;
            TLProgressNumbers.Visible = true;
            TLProgressBar.Visible = true;
            TimeLineTab.SelectedIndex = 0;
            TimeLineTab.Enabled = false;
            MaskSelector.Enabled = false;
            FFTWindowSelector.Enabled = false;
            Task TLComputethread = new Task(ComputeTimeLine);
            Task ShowProgressThread = new Task(showProgressWindow);
            // TLProgress is set to 0 before either task starts, and only the compute task sets it
            // back to -1 when it is done, so neither the progress loop, which runs while
            // TLProgress is not -1, nor the plot timer sees the computation as finished early.
            TLProgress = 0;
            // The progress task is started 100 ms after the compute task.
            TLComputethread.Start();
            Thread.Sleep(100);
            ShowProgressThread.Start();
            PlotWaitTimer.Start();
        }

        /// <summary>
        /// Polls TLProgress every 200 ms until it becomes -1. Label and progress bar updates are
        /// posted to the UI thread with BeginInvoke. The percent uses integer division, e.g. 37 of
        /// 120 samples gives 30, and it is written only while it lies within the bar's range.
        /// </summary>
        private void showProgressWindow()
        {            
            while (TLProgress != -1)
            {
                TLProgressNumbers.BeginInvoke((Action)delegate()
                {
                    TLProgressNumbers.Text = TLProgress.ToString() + "/" + MMdata.NofMeasurements.ToString();
                    TLProgressNumbers.Update();
                });

                TLProgressBar.BeginInvoke((Action)delegate()
                {
                    int currentProgress = 100 * TLProgress / MMdata.NofMeasurements;
                    if (currentProgress >= TLProgressBar.Minimum && currentProgress <= TLProgressBar.Maximum)
                    {
                        TLProgressBar.Value = 100 * TLProgress / MMdata.NofMeasurements;
                    }
                });

                Thread.Sleep(200);
            }

        }

        /// <summary>
        /// Fills one TLdata row per measurement. Each row holds NofFreqs band values, then the
        /// exposure index (-1 when NaN), battery state of charge and temperature. TLdate and
        /// MarkerData hold the sample's time and marker flag. TLProgress carries the index of the
        /// last finished sample and is set to -1 at the end.
        /// </summary>
        private void ComputeTimeLine()
        {
            int factor = 1;
            int N = MMdata.NofMeasurements;
            appSettings.init_fromFile("LOCAL");

            int NofFreqs = appSettings.NofFreqs;
            double[] startfreqs = new double[NofFreqs];
            double[] endfreqs = new double[NofFreqs];
            TLdata = new double[N][];
            TLdate = new DateTime[N];
            MarkerData = new int[N];

            for (int i = 0; i < NofFreqs; i++)
            {
                startfreqs[i] = appSettings.FrequenciesLow[i];
                endfreqs[i] = appSettings.FrequenciesHi[i];
            }

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            
            for (int i = 0; i < MMdata.NofMeasurements; i++)
            { 
                TLdata[i] = new double[NofFreqs + 4];

                // The shared MS field is reassigned here on the worker thread, which is why
                // updatePlotFFT stays idle while TLProgress is not -1.
                MS = MMdata.samples[i];
                DeviceCalData.calibrate(MS);
                // The FFT length follows the same rule as in updatePlotFFT: 3072 points for HF and
                // 4096 for every other band.
                if (MS.BAND != BAND_HF)
                {
                    compute_FFT(MS, 4096);
                }
                if (MS.BAND == BAND_HF)
                {
                    compute_FFT(MS, 3072);
                }

                if (MS.BAND == BAND_LF && !MS.IMU_MovementIndexComputed) // compute the motion index for this measurement
                {                    
                    double scalingFactor = 1000.0 / 32768.0; // this is to convert this index in the same units as the other EMF: Bands
                    compute_IMUindex(MS,scalingFactor);
                }
                
                Masks.masking(MS, MMdata.TL_ScaleOrMask, MMdata.FFTwindow);

               
                MS.exportExposureIndex = MS.getExposureIndex();
                
                int dataIndex;
                for (dataIndex = 0; dataIndex < NofFreqs; dataIndex++)
                {
                    int lowerEdge;
                    int upperEdge;
                    double WintotalRMS = 0;

                    // A band gets a value only from a measurement whose range covers its upper
                    // edge: up to 1000 for Hall and LF, above 1000 up to 10000 for MF, above 10000
                    // up to 100000 for HF. add_LFband_to_MFmeas moves the bands up to 1000 from LF
                    // and Hall to MF, and add_MFband_to_HFmeas moves the 1000 to 10000 bands from
                    // MF to HF. Bands not covered get 0, which PlottimeLine shows as an empty
                    // point.
                    if (((MS.BAND == BAND_HALL) && ((endfreqs[dataIndex] <= 1000) && (!appSettings.add_LFband_to_MFmeas ))) ||
                        ((MS.BAND == BAND_LF) && ((endfreqs[dataIndex] <= 1000) && (!appSettings.add_LFband_to_MFmeas))) ||
                        ((MS.BAND == BAND_MF) && ((endfreqs[dataIndex] > 1000) && (endfreqs[dataIndex] <= 10000) && (!appSettings.add_MFband_to_HFmeas))) ||
                        ((MS.BAND == BAND_HF) && ((endfreqs[dataIndex] > 10000) && (endfreqs[dataIndex] <= 100000)))||
                        ((MS.BAND == BAND_MF) && ((endfreqs[dataIndex] <= 1000) && (appSettings.add_LFband_to_MFmeas))) ||
                        ((MS.BAND == BAND_HF) && ((endfreqs[dataIndex] > 1000) && (endfreqs[dataIndex] <= 10000) && (appSettings.add_MFband_to_HFmeas))))
                    {
                        if (MS.BAND == BAND_HALL)
                        { factor = 1; }
                        if (MS.BAND == BAND_LF)
                        { factor = 1; }
                        if (MS.BAND == BAND_MF)
                        { factor = 10; }
                        if (MS.BAND == BAND_HF)
                        { factor = 100; }

                        // Band edges are converted to bin indices by dividing by the band's bin
                        // spacing and rounding. For example, an MF band of 45 to 55 gives bins 5
                        // (4.5 rounded to even) to 6 (5.5 rounded to even), a range of 2.
                        lowerEdge = Convert.ToInt32(Math.Round(startfreqs[dataIndex] / factor));
                        upperEdge = Convert.ToInt32(Math.Round(endfreqs[dataIndex] / factor));
                        int Intrange = upperEdge - lowerEdge + 1;
                        // When CheckSkipIntegration returns true, the single middle bin is read
                        // instead of a sum; for bin 0 the removed DC component is written back
                        // first.
                        if (CheckSkipIntegration(Intrange, selectedFFTWindow, lowerEdge)) // compute peak
                        {
                            int bin = (lowerEdge + upperEdge) / 2;
                            if (bin == 0)
                            {
                                //set DC to mean
                                MS.FFTdataX[bin] = MS.DCcomponentX;
                                MS.FFTdataY[bin] = MS.DCcomponentY;
                                MS.FFTdataZ[bin] = MS.DCcomponentZ;
                            }
                            // For the logarithmic scale the unflagged getFFTtotal is used, while
                            // the linear scale passes true.
                            if (MMdata.TL_ScaleOrMask == "Logarithmic")
                                TLdata[i][dataIndex] = MS.getFFTtotal(bin, false);
                            else
                                TLdata[i][dataIndex] = (MS.getFFTtotal(bin, true));
                        }
                        else // compute integral
                        {
                            double correction_factor = 1;
                            switch (selectedFFTWindow)
                            {
                                case FFTWindow.FlatTop:
                                    correction_factor = 3.771;
                                    break;
                                case FFTWindow.BlackmanHarris:
                                    correction_factor = 2.005;
                                    break; 
                                default:
                                    correction_factor = 1;
                                    break; 
                            }
                            // Sums squared bin totals across the band and divides by the window's
                            // correction factor before taking the root. For bin 0 the DC value is
                            // first multiplied by sqrt(correction_factor), so after the division
                            // its square contributes exactly DC squared: (sqrt(c)*dc)^2 / c =
                            // dc^2.
                            for (int indT = lowerEdge; indT <= upperEdge; indT++)
                            {
                                if (indT == 0)
                                {
                                    //set DC to mean
                                    MS.FFTdataX[indT] = MS.DCcomponentX;
                                    MS.FFTdataY[indT] = MS.DCcomponentY;
                                    MS.FFTdataZ[indT] = MS.DCcomponentZ; 
                                    if (selectedFFTWindow != FFTWindow.Rectangular)
                                    {
                                        MS.FFTdataX[indT] = MS.FFTdataX[indT] * Math.Sqrt(correction_factor);
                                        MS.FFTdataY[indT] = MS.FFTdataY[indT] * Math.Sqrt(correction_factor);
                                        MS.FFTdataZ[indT] = MS.FFTdataZ[indT] * Math.Sqrt(correction_factor);
                                    }                               
                                }
                                WintotalRMS += Math.Pow(MS.getFFTtotal(indT, true), 2);
                            }
                            WintotalRMS = Math.Sqrt(WintotalRMS / correction_factor);
                            if (MMdata.TL_ScaleOrMask == "Logarithmic")
                                TLdata[i][dataIndex] = 20*Math.Log10(WintotalRMS);
                            else
                                TLdata[i][dataIndex] = WintotalRMS;
                        }

                    }
                    else
                    {
                        TLdata[i][dataIndex] = 0;
                    }
                    TLdate[i] = MS.dateTime;
                }
                MarkerData[i] = MS.MarkerFlag;
                // After the band loop dataIndex equals NofFreqs, so the three extra values land at
                // NofFreqs, NofFreqs+1 and NofFreqs+2, where PlottimeLine reads the exposure
                // index.
                TLdata[i][dataIndex++] = double.IsNaN(MS.exportExposureIndex) ? -1 : MS.exportExposureIndex;   // exposure index
                TLdata[i][dataIndex++] = MS.Bat_SOC;   // battery SOC
                TLdata[i][dataIndex++] = MS.temperature;   // temperature
                TLProgress = i;                
            }                    
            TLProgress = -1;
        }

        /// <summary>
        /// Draws the TLdata rows into TimeLinePlot and the exposure index into ExposureIndexPlot,
        /// then scales both y axes. The charts use indexed x values, so every series gets a point
        /// per sample, with zeros marked empty, keeping Points[i] tied to sample i. Errors inside
        /// are reported in a message box, and the controls are re-enabled either way.
        /// </summary>
        private void PlottimeLine()
        {
            TLProgressBar.Visible = false;
            TLProgressText.Visible = false;
            TLProgressNumbers.Visible = false;
            double maxDatapoint = 0;
            double minDatapoint = 1000;
            double timelineMaxY1 = 1;
            try {
                int N = TLdata.Length;
                appSettings.init_fromFile("LOCAL");
                int NofFreqs = appSettings.NofFreqs;
                double[] startfreqs = new double[NofFreqs];

                for (int i = 0; i < NofFreqs; i++)
                {
                    startfreqs[i] = appSettings.FrequenciesLow[i];
                }

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                for (int i = 0; i < N; i++)
                {
                    DateTime d = TLdate[i];
                    int j = 0;
                    for (j = 0; j < NofFreqs; j++)
                    {
                        if (TLdata[i][j] != 0)
                        {
                            double dVal = TLdata[i][j];
                            TimeLinePlot.Series[j].Points.AddXY(d, dVal);

                            if (dVal > maxDatapoint)
                                maxDatapoint = dVal;
                            if (dVal < minDatapoint)
                                minDatapoint = dVal;
                        }
                        else
                        {
                            TimeLinePlot.Series[j].Points.AddXY(d, 0);
                            TimeLinePlot.Series[j].Points[i].IsEmpty = true;
                        }
                    }
                    // After the band loop j equals NofFreqs, which is the marker series index
                    // setupTimeline uses, so the marker point for a sample without a marker is
                    // hidden.
                    TimeLinePlot.Series["TimeLineSeries_MARKER"].Points.AddXY(d, 0);
                    if (MarkerData[i] == 0)
                        TimeLinePlot.Series[j].Points[i].IsEmpty = true;

                    //update exposure index plot
                    if (TLdata[i][j] > timelineMaxY1)
                        timelineMaxY1 = TLdata[i][j];
                    ExposureIndexPlot.Series[0].Points.AddXY(d, TLdata[i][j]);
                }
                ExposureIndexPlot.ChartAreas[0].AxisY.Minimum = 0d;
                // Rounds the maximum up to a multiple of 2.5 times its power of ten. For example,
                // 37 gives base 10 * 2.5 = 25, and ceil(37 / 25) * 25 = 50.
                double roundBase = Math.Pow(10, Math.Floor(Math.Log10(timelineMaxY1)));
                roundBase *= 2.5;
                timelineMaxY1 = (Math.Ceiling(timelineMaxY1 / roundBase)) * roundBase;
                ExposureIndexPlot.ChartAreas[0].AxisY.Maximum = timelineMaxY1;

                // Uses the same round-up to a multiple of 5 times a power of ten as updatePlotFFT.
                double A = Math.Floor(Math.Log10(maxDatapoint));
                maxDatapoint = maxDatapoint * Math.Pow(10, -A);
                maxDatapoint = 5 * Math.Ceiling(maxDatapoint / 5);
                maxDatapoint = maxDatapoint * Math.Pow(10, A);

                // The logarithmic minimum rounds down to a multiple of 5, e.g. -37.2 becomes -40;
                // the linear scale starts at 0.
                if (MMdata.TL_ScaleOrMask == "Logarithmic")
                    TimeLinePlot.ChartAreas[0].AxisY.Minimum = 5 * Math.Floor(minDatapoint / 5);
                else
                    TimeLinePlot.ChartAreas[0].AxisY.Minimum = 0;

                TimeLinePlot.ChartAreas[0].AxisY.Maximum = maxDatapoint;
            }
            catch(Exception)
            {
                MessageBox.Show("Unexpected error while updating timeline\nPlease try again.");
            }

            // MS was left pointing at the last sample the worker processed; this restores the
            // sample selected by the scroll bar.
            MS = MMdata.samples[PlottedSample];
            label3.Text = "Sample Number:";
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            CalcButton.Enabled = true;
            FFTWindowSelector.Enabled = true;
            MaskSelector.Enabled = true;
            TimeLineTab.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the timeline series from the settings file: one point series per configured
        /// frequency band, at indices 0 to NofFreqs-1, followed by the marker series at index
        /// NofFreqs. PlottimeLine depends on that order.
        /// </summary>
        private void setupTimeline()
        {
            TimeLinePlot.Series.Clear();
            
            // If reading the settings file fails, a default file is written and read again, so the
            // frequency lists below are filled.
            if (appSettings.init_fromFile("LOCAL") != 0)
            {
                appSettings.SaveDefaultFile();
                appSettings.init_fromFile("LOCAL");
            }
            
            int NofFreqs = appSettings.NofFreqs;
            Color[] FreqColors = new Color[NofFreqs];
            for (int i = 0; i < NofFreqs; i++)                           
            {
                FreqColors[i] = appSettings.getColor(i);
            }

            Series[] MySeries = new Series[NofFreqs + 1];
            for (int i = 0; i < NofFreqs; i++)
            {
                double lowfreq = appSettings.FrequenciesLow[i];
                double highfreq = appSettings.FrequenciesHi[i];
                string freqinInt = "";
                // The legend shows one frequency when both edges match, e.g. " (50 Hz)", and a
                // range otherwise, e.g. " (40-60 Hz)".
                if (lowfreq == highfreq)
                    freqinInt = " (" + lowfreq.ToString() + " Hz)";
                else
                    freqinInt = " (" + lowfreq.ToString() + "-" + highfreq.ToString() + " Hz)";
                MySeries[i] = new Series
                {
                    Name = "TimeLineSeries_" + i.ToString(),
                    Color = FreqColors[i],
                    IsVisibleInLegend = true,
                    LegendText = appSettings.FreqNames[i] + freqinInt,
                    IsXValueIndexed = true,
                    ChartType = SeriesChartType.Point,
                    MarkerSize = 10
                };
                TimeLinePlot.Series.Add(MySeries[i]);
                TimeLinePlot.Series[i].XValueType = ChartValueType.DateTime;
            }

            Series Marker = new Series
            {
                Name = "TimeLineSeries_MARKER",
                Color = Color.Black,
                IsVisibleInLegend = true,
                LegendText = "Markers",
                IsXValueIndexed = true,
                ChartType = SeriesChartType.Point,
                MarkerSize = 15,
                MarkerStyle = MarkerStyle.Cross
            };
            TimeLinePlot.Series.Add(Marker);
            TimeLinePlot.Series[NofFreqs].XValueType = ChartValueType.DateTime;
            TimeLinePlot.Focus();
            TimeLinePlot.ChartAreas[0].AxisX.LabelStyle.Format = "dd/MM/yyyy HH:mm:ss";
            TimeLinePlot.ChartAreas[0].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            // Every scale other than "Logarithmic" takes the unit for "Linear".
            string scaling = Masks.getUnit(MMdata.TL_ScaleOrMask == "Logarithmic"? "Logarithmic" : "Linear");
            TimeLinePlot.ChartAreas[0].AxisY.Title = "Field Strength [" + scaling + "]";
        }

    }
}
