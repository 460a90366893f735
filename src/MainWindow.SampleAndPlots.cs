/*
 * Acquires one magnetometer sample over the serial port and parses the binary reply into a
 * measurementSample. It stores the sample in MMdata and redraws the charts, then adds band-power
 * points to the timeline chart and an exposure-index point. update_FFTandTimePlots is the shared
 * redraw path: it loads the record at PlottedSample into MS, calibrates it and calls
 * PlotTimeDomain, PlotFFT and PlotIMU, each of which builds its chart series before filling them.
 * The form-wide MS, selectedBand and the sampling flag are shared by these methods. The fill
 * methods leave their charts untouched while TLProgress is not -1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;
using MathNet.Numerics.IntegralTransforms;
using System.Threading;



namespace MagnetometerViewer
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        private void SampleButton_Click(object sender, EventArgs e)
        {
            // While ExpomDownloading is 1, a sample request is refused with a message and nothing
            // is sent to the device.
            if (ExpomDownloading == 1)
            {
                MessageBox.Show("ExpoM-ELF is busy. Please wait for data download to finish.");
                return;
            }
            // The button stays disabled during the acquisition; each later return path, and the
            // normal end, enables it again.
            SampleButt.Enabled = false;

            // A click that arrives while a previous acquisition is still marked as running only
            // beeps.
            if (sampling)
            {
                System.Media.SystemSounds.Beep.Play();
                SampleButt.Enabled = true;
                return;
            }

            // If the port is closed, the connect handler is tried once; the second check gives up
            // quietly if the port is still not open.
            if (!_serialPort.IsOpen)
            {
                SampleButt.Enabled = true;
                CONNECTbutton_Click(sender, e);
            }
            if (!_serialPort.IsOpen)
            {
                SampleButt.Enabled = true;
                return;
            }


            // sampling is set only after the port is known to be open, and it is cleared on the
            // timeout path and at the end.
            sampling = true;

            getSelectedBand();

            // The frame geometry is fixed: 4096 samples per field axis at 2 bytes each, and 2048
            // bytes per gyro axis.
            int samples = 4096;
            int IMUaxisBytes = 2048;
            int bytesPerSample = 2;
            // Reply frame: 2 bytes per sample for each of X, Y, Z field waveforms, then 3 gyro
            // blocks of 2048 bytes, then a 32-byte header region; 3*2*4096 + 3*2048 + 32 = 30752
            // bytes.
            int RxBufSize = 3 * bytesPerSample * samples + 3 * IMUaxisBytes + 28+4;
            
            short temperature = 0;


            // Stale bytes are dropped first, so that the byte count polled below belongs only to
            // this reply.
            _serialPort.DiscardInBuffer();  // clear receive buffer
            putSerialByte('t'); // request for sample 
            Thread.Sleep(5);    // delay a little bit
            

            // After 't' and a 5 ms pause, one digit selects the band: '1' LF, '2' MF, '3' HF, '0'
            // Hall; any other selectedBand value is sent as '1'.
            switch (selectedBand)
            {
                case BAND_LF:
                    putSerialByte('1');
                    break;
                case BAND_MF:
                    putSerialByte('2');
                    break;
                case BAND_HF:
                    putSerialByte('3');
                    break;
                case BAND_HALL:
                    putSerialByte('0');
                    break;
                default:
                    putSerialByte('1');
                    break;
            }


            

            
            sampleStatusLabel.Text = "Acquisition...";
            // The frame is waited for at most the port's read timeout; without it, nothing is
            // added and the button is free again.
            DateTime deadline = DateTime.Now.AddMilliseconds(_serialPort.ReadTimeout);
            // The loop polls BytesToRead on the calling thread without sleeping until the whole
            // frame is there, and only then reads it in one call.
            while (_serialPort.BytesToRead < RxBufSize)
            {
                if (DateTime.Now > deadline)
                {
                    sampleStatusLabel.Text = "No answer from ExpoM-ELF.";
                    SampleButt.Enabled = true;
                    sampling = false;
                    return;
                }
            }
            
            // RawBuf must hold at least RxBufSize (30752) bytes for this Read call.
            _serialPort.Read(RawBuf, 0, RxBufSize);

            MS = new measurementSample(samples);
            
            MS.TriggerSource = MM_Load_Save_File.TRIGGER_SOURCE_PCUTILITY;

            sampleStatusLabel.Text = "Processing...";
            
            
            
            

            // extract sequence number, timestamp
            MS.sequenceNumber = 65536 * RawBuf[8+0] + 256 * RawBuf[8+1] + RawBuf[8+2];
            // Header fields start at byte 8: bytes 8-10 are a big-endian sequence number (0x01
            // 0x02 0x03 gives 65536+512+3 = 66051), and bytes 11-16 are years since 2000, month,
            // day, hour, minute and second; an out-of-range byte such as month 0 makes the
            // DateTime constructor throw.
            MS.dateTime = new DateTime(2000 + RawBuf[8+3],
                RawBuf[8+4], RawBuf[8+5], RawBuf[8+6], RawBuf[8+7], RawBuf[8+8]);

            // Shifting byte 17 into the high half of a short and back with an arithmetic shift
            // reads it as a signed 8-bit value: 0xFE becomes 0xFE00 = -512, and -512 >> 8 = -2.
            temperature = (short)(RawBuf[8+9] << 8);
            MS.temperature = Convert.ToDouble(temperature >> 8);
            
            // Byte 18 is stored as the state of charge, and bytes 19-20 form a big-endian battery
            // voltage: 0x0E 0x10 gives 3584 + 16 = 3600.
            MS.Bat_SOC = RawBuf[8+10];
            MS.Bat_mV = 256 * RawBuf[8+11];
            MS.Bat_mV += RawBuf[8+12];
            MS.BAND = selectedBand;
            // extract 3-axis data
            int i = 0;
            // Field data begins at byte 28, after the header region.
            int rxIdx = 28;
            int j = 0;
            int k = 0;
            int kz = 0;


            for (i = 0; i < samples; i++)
            {
                j = 2 * i + rxIdx;
                // The field axes lie in three consecutive blocks of bytesPerSample*samples = 8192
                // bytes each, so Y starts 8192 bytes after X and Z 8192 bytes after Y.
                k = j + bytesPerSample * samples;
                kz = k + bytesPerSample * samples;

                // Each value is big-endian, and the cast to short makes it signed, so 0xFF 0xFE
                // gives -2.
                MS.RawDataX[i] = (short)((RawBuf[j] << 8) | (RawBuf[j + 1]));
                MS.RawDataY[i] = (short)((RawBuf[k] << 8) | (RawBuf[k + 1]));
                MS.RawDataZ[i] = (short)((RawBuf[kz] << 8) | ((RawBuf[kz + 1])));

                
            }
            // This skips the three field blocks (3*4096*2 = 24576 bytes), so gyro X starts at byte
            // 24604 and the last gyro Z byte is 30747, inside the 30752-byte frame.
            rxIdx += 3 * samples * 2;
            
            // Each gyro axis holds 1024 samples, i.e. 2048 bytes, which is why the Y and Z blocks
            // lie IMUaxisBytes apart.
            int IMUsamplesByAxis = 1024;
            int m = 0;
            // The gyro values are also big-endian signed 16-bit numbers.
            for (i = 0; i < IMUsamplesByAxis; i++)
            {
                m = 2 * i + rxIdx;
                MS.IMUdataX[i] = (short)((RawBuf[m] << 8) | (RawBuf[m + 1]));
                MS.IMUdataY[i] = (short)((RawBuf[m + IMUaxisBytes] << 8) | (RawBuf[m + IMUaxisBytes + 1]));
                MS.IMUdataZ[i] = (short)((RawBuf[m + 2 * IMUaxisBytes] << 8) | (RawBuf[m + 2 * IMUaxisBytes + 1]));
            }
            


            // Add new sample
            MMdata.addSample(MS);


            // The new record is the last one in MMdata, so it becomes the displayed sample;
            // update_FFTandTimePlots reloads MS from that slot and calibrates it before the
            // timeline values below are computed from it.
            PlottedSample = MMdata.NofMeasurements - 1;

            update_FFTandTimePlots();

            // The scroll bar maximum is raised to the new count only after drawing.
            MyScrollBar.Maximum = MMdata.NofMeasurements;
            scrollInfo.Text = (PlottedSample + 1).ToString() + "/" + MMdata.NofMeasurements.ToString();

            sampleStatusLabel.Text = "Done.";

            updateDevInfo();

            // Settings are reloaded from file for every sample. The timeline has one series per
            // configured frequency range plus one final series, so a different range count forces
            // setupTimeline.
            appSettings.init_fromFile("LOCAL");
            int Nfrequencies = appSettings.NofFreqs;

            if (Nfrequencies != (TimeLinePlot.Series.Count - 1))
            {
                MessageBox.Show("The timeline settings have changed, the plot must be reset");
                setupTimeline();
            }

            double[] frlo = new double[Nfrequencies];
            double[] frhi = new double[Nfrequencies];
            for (i = 0; i < Nfrequencies; i++)
            {
                frlo[i] = appSettings.FrequenciesLow[i];
                frhi[i] = appSettings.FrequenciesHi[i];
            }


            // Each frequency range gets a point at the sample's timestamp; ranges outside the
            // sample's band get a point flagged empty, which leaves a gap in that line.
            for (i = 0; i < (TimeLinePlot.Series.Count- 1); i++)
            {
                bool add;
                // The band is matched by the range's upper edge: Hall and LF take edges up to 1000
                // Hz, MF above 1000 up to 10000, and HF above 10000 up to 100000. For example, a
                // 50-60 Hz range is filled only for Hall or LF samples.
                if (((MS.BAND == BAND_HALL) && ((frhi[i] <= 1000))) ||
                    ((MS.BAND == BAND_LF) && ((frhi[i] <= 1000))) ||
                    ((MS.BAND == BAND_MF) && ((frhi[i] > 1000) && (frhi[i] <= 10000))) ||
                    ((MS.BAND == BAND_HF) && ((frhi[i] > 10000)) && (frhi[i] <= 100000)))
                {
                    add = true;
                }
                else
                {
                    add = false;
                }

                // Bin width grows with the band: 1 Hz per bin by default, 10 Hz for MF and 100 Hz
                // for HF, so a range of 2000-3000 Hz maps to bins 200-300 in MF.
                int downsamplingRate = 1;
                if (MS.BAND == BAND_MF)
                {
                    downsamplingRate = 10;
                }
                if (MS.BAND == BAND_HF)
                {
                    downsamplingRate = 100;
                }

                if (add)
                {
                    // Both edges are rounded to the nearest bin and both are included, so
                    // 2000-3000 Hz in MF gives bins 200 to 300 and NofBins = 101.
                    int iBinStart = Convert.ToInt32(Math.Round(frlo[i] / downsamplingRate));
                    int iBinEnd = Convert.ToInt32(Math.Round(frhi[i] / downsamplingRate));
                    int NofBins = iBinEnd - iBinStart + 1;
                    double totalPower = 0;
                    // When CheckSkipIntegration returns false, the value is the square root of the
                    // summed squared bin totals divided by the window correction; otherwise one
                    // centre bin is used.
                    if (!CheckSkipIntegration(NofBins, selectedFFTWindow, iBinStart))
                    {
                        // The correction is 3.771 for FlatTop, 2.005 for BlackmanHarris and 1 for
                        // every other window.
                        double Correction = 1;
                        switch (selectedFFTWindow)
                        {
                            case FFTWindow.FlatTop:
                                Correction = 3.771;
                                break;
                            case FFTWindow.BlackmanHarris:
                                Correction = 2.005;
                                break;
                        }

                        for (int ifr = iBinStart; ifr <= iBinEnd; ifr++)
                        {
                            // Bin 0 is overwritten with the DC components. For windowed spectra
                            // they are multiplied by sqrt(Correction), so after the division below
                            // the DC term contributes its plain square: DC²·C / C = DC².
                            if (ifr == 0)
                            {
                                MS.FFTdataX[ifr] = MS.DCcomponentX;
                                MS.FFTdataY[ifr] = MS.DCcomponentY;
                                MS.FFTdataZ[ifr] = MS.DCcomponentZ;
                                if (selectedFFTWindow != FFTWindow.Rectangular)
                                {
                                    MS.FFTdataX[ifr] = MS.FFTdataX[ifr] * Math.Sqrt(Correction);
                                    MS.FFTdataY[ifr] = MS.FFTdataY[ifr] * Math.Sqrt(Correction);
                                    MS.FFTdataZ[ifr] = MS.FFTdataZ[ifr] * Math.Sqrt(Correction);
                                }
                            }
                            totalPower += Math.Pow(MS.getFFTtotal(ifr, true), 2);
                        }
                        // Example: with a rectangular window and two bins whose totals are 3 and
                        // 4, the value is sqrt(9+16) = 5.
                        totalPower = Math.Sqrt(totalPower / Correction);
                        // Logarithmic mode plots 20·log10 of the amplitude, so 5 becomes about
                        // 13.98.
                        if (MMdata.TL_ScaleOrMask == "Logarithmic")
                        {
                            TimeLinePlot.Series[i].Points.AddXY(MS.dateTime, 20 * Math.Log10(totalPower));
                        }
                        else
                        {
                            TimeLinePlot.Series[i].Points.AddXY(MS.dateTime, totalPower);
                        }
                    }
                    else
                    {
                        // Integer division picks the lower middle bin: bins 200 to 301 give 250.
                        int centreBin = (iBinStart + iBinEnd) / 2;

                        if (centreBin == 0)
                        {
                            MS.FFTdataX[centreBin] = MS.DCcomponentX;
                            MS.FFTdataY[centreBin] = MS.DCcomponentY;
                            MS.FFTdataZ[centreBin] = MS.DCcomponentZ;
                        }
                        // In logarithmic mode the centre bin is read with getFFTtotal(..., false)
                        // and plotted as returned, whereas the integrated path applies 20·log10
                        // itself.
                        if (MMdata.TL_ScaleOrMask == "Logarithmic")
                        {
                            TimeLinePlot.Series[i].Points.AddXY(MS.dateTime, MS.getFFTtotal(centreBin, false));
                        }
                        else
                        {
                            TimeLinePlot.Series[i].Points.AddXY(MS.dateTime, MS.getFFTtotal(centreBin, true));
                        }
                    }
                }
                else
                {
                    // A zero point is added and then flagged IsEmpty, so the series gets an entry
                    // at this time without drawing a value.
                    TimeLinePlot.Series[i].Points.AddXY(MS.dateTime, 0);
                    int NofPoints = TimeLinePlot.Series[i].Points.Count;
                    TimeLinePlot.Series[i].Points[NofPoints - 1].IsEmpty = true;
                }
            }
            //add to exposure index plot
            int tl = TimeLinePlot.Series.Count - 1;
            TimeLinePlot.Series[tl].Points.AddXY(MS.dateTime, 0);
            int NofPoints1 = TimeLinePlot.Series[tl].Points.Count;
            TimeLinePlot.Series[tl].Points[NofPoints1 - 1].IsEmpty = true;

            // A selector text other than Linear or Logarithmic is taken as a mask name:
            // Masks.masking is applied with the current window text, and the exposure index is
            // plotted.
            if ((MaskSelector.Text != "Linear" && MaskSelector.Text != "Logarithmic"))
            {

                Masks.masking(MS, MaskSelector.Text, FFTWindowSelector.Text);
                ExposureIndexPlot.Series[0].Points.AddXY(MS.dateTime, MS.getExposureIndex());

                string title = ExposureIndexPlot.ChartAreas[0].AxisY.Title;
                // The axis title records the first mask used; once a point from a different mask
                // is added, it reads "Mixed [%]" from then on.
                if (title == "")
                {
                    ExposureIndexPlot.ChartAreas[0].AxisY.Title = MaskSelector.Text + " [%]";
                }
                else
                {
                    if (title != (MaskSelector.Text + " [%]"))
                    {
                        ExposureIndexPlot.ChartAreas[0].AxisY.Title = "Mixed [%]";
                    }
                }
            }
            else
            {
                // With a scale selected, the timeline's stored TL_ScaleOrMask is used as the mask
                // instead; if that is also a scale, -1 is plotted, which lies below the axis
                // minimum of 0 set next.
                if (MMdata.TL_ScaleOrMask != "Linear" && MMdata.TL_ScaleOrMask != "Logarithmic")
                {
                    Masks.masking(MS, MMdata.TL_ScaleOrMask, FFTWindowSelector.Text);
                    ExposureIndexPlot.Series[0].Points.AddXY(MS.dateTime, MS.getExposureIndex());
                }
                else
                {
                    ExposureIndexPlot.Series[0].Points.AddXY(MS.dateTime, -1);
                }
            }
            ExposureIndexPlot.ChartAreas[0].AxisY.Minimum = 0;
            // setActiveFFTto_Unscaled comes last, after every timeline and mask value has been
            // taken from the record.
            MS.setActiveFFTto_Unscaled();
            SampleButt.Enabled = true;
            sampling = false;
        }

        

        private void update_FFTandTimePlots()
        {
            // MS is reloaded from MMdata at PlottedSample, and every plot method called below
            // reads MS.
            MS = MMdata.samples[PlottedSample];

            // The chart cursors sit at PlottedSample + 1, a 1-based position that matches the
            // "n/N" text.
            TimeLinePlot.ChartAreas[0].CursorX.SetCursorPosition(PlottedSample + 1);
            ExposureIndexPlot.ChartAreas[0].CursorX.SetCursorPosition(PlottedSample + 1);


            // Calibration runs before plotting, because the time-domain plot reads the
            // ActiveCalibratedData arrays.
            DeviceCalData.calibrate(MS);

            PlotTimeDomain();
            PlotFFT();
            PlotIMU();

            
            MyFFTPlot.ChartAreas[0].AxisY.LabelStyle.Format = "0.####";
            DateTimeLabel.Text = MS.dateTime.ToString("yyyy-MM-dd  HH:mm:ss") + "\nSequence No: " + MS.sequenceNumber.ToString();

            scrollInfo.Text = (PlottedSample + 1).ToString() + "/" + MMdata.NofMeasurements.ToString();
            // Value is assigned only when PlottedSample does not exceed Maximum, since a larger
            // Value makes the scroll bar throw.
            if (PlottedSample <= MyScrollBar.Maximum)
            {
                MyScrollBar.Value = PlottedSample;
            }
        }

        private void PlotIMU()
        {
            
            // When this block runs, it rebuilds the three gyro series; they are filled only for LF
            // samples, and for other bands the chart and the movement-index label are hidden.
            if (MyTimeDomainPlot.Series.Count != 3)
            {
                //init IMU Plot

                IMUPlot.Series.Clear();
                IMUPlot.Enabled = true;
                int numberOfSeries = 3;
                List<string> seriesName = new List<string>() { "X Gyro", "Y Gyro", "Z Gyro" };

                Series[] chartSeries = new Series[numberOfSeries];
                Color[] theColor = { Color.Red, Color.Green, Color.Blue, Color.Black };

                for (int i = 0; i < numberOfSeries; i++)
                {
                    chartSeries[i] = new Series()
                    {
                        Name = "Series " + i.ToString(),
                        Color = theColor[i],
                        IsVisibleInLegend = true,
                        LegendText = seriesName[i],
                        IsXValueIndexed = true,
                        ChartType = SeriesChartType.FastLine
                    };
                    IMUPlot.Series.Add(chartSeries[i]);

                }
                
                if (MS.BAND == BAND_LF)
                {
                    // updatePlotIMU runs before the label is written, because it computes the
                    // movement index if the record has none yet.
                    updatePlotIMU();
                    IMUPlot.Visible = true;
                    MovementIndexLabel.Visible = true;
                    // write movement index value
                    if (MS.IMU_MovementIndex == 0)
                    {
                        // A movement index of exactly 0 is shown as not available.
                        MovementIndexLabel.Text = "Movement Index: n.a."; 
                    }
                    else
                    {
                        MovementIndexLabel.Text = "Movement Index: " + MS.IMU_MovementIndex.ToString("F2");
                    }
                    IMUPlot.Focus();

                    IMUPlot.ChartAreas[0].AxisY.LabelStyle.Format = "F1";
                    IMUPlot.ChartAreas[0].AxisX.LabelStyle.Format = "F0";
                    IMUPlot.ChartAreas[0].AxisX.Title = "Time [ms]";
                    IMUPlot.ChartAreas[0].AxisX.TitleFont = new Font("Arial", 12);
                    IMUPlot.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 10);
                }
                else
                {
                    IMUPlot.Visible = false;
                    MovementIndexLabel.Visible = false;
                }
            }
            
        }

        


        private void updatePlotIMU()
        {
            // One count is 1000/32768 ≈ 0.0305 deg/s, so full scale (32767) reads about 1000
            // deg/s.
            double conversionFactorGyro = 1000.0 / 32768; // deg/s

            // While TLProgress holds any value but -1, the chart is left as it is and the movement
            // index is not computed either.
            if (TLProgress != -1)    return;

            IMUPlot.Series[0].Points.Clear();
            IMUPlot.Series[1].Points.Clear();
            IMUPlot.Series[2].Points.Clear();

            // This overwrites the form-wide selectedBand with the displayed record's band.
            selectedBand = MS.BAND;

            double msPerSample = 0;
            // In Hall and LF, 1024 gyro samples span 1000 ms; MF divides the step by 10 and HF by
            // 75. Any other band leaves the step at 0, which stacks every point at x = 0.
            if (selectedBand == BAND_HALL || selectedBand == BAND_LF)
            {
                msPerSample = 1000.0 / 1024;
            }
            if (selectedBand == BAND_MF)
            {
                msPerSample = 1000.0 / 1024 / 10;

            }
            if (selectedBand == BAND_HF)
            {
                msPerSample = 1000.0 / 1024 / 75;
            }

            //plot IMU data in time domain
            for (int i = 1; i < MS.IMUdataX.Length; i++)
            {
                // Index 0 is not plotted; index i is drawn at i·msPerSample, e.g. 512 gives 500 ms
                // in LF.
                IMUPlot.Series[0].Points.AddXY(i * msPerSample, MS.IMUdataX[i] * conversionFactorGyro);
                IMUPlot.Series[1].Points.AddXY(i * msPerSample, MS.IMUdataY[i] * conversionFactorGyro);
                IMUPlot.Series[2].Points.AddXY(i * msPerSample, MS.IMUdataZ[i] * conversionFactorGyro);
            }

            
            IMUPlot.ChartAreas[0].AxisY.ScaleView.ZoomReset();
            IMUPlot.ChartAreas[0].AxisX.Interval = 128;

            //if not computed, then compute
            if (!MS.IMU_MovementIndexComputed)
            {
                // compute_IMUindex is skipped once IMU_MovementIndexComputed is set.
                compute_IMUindex(MS, conversionFactorGyro);
            }

            // Series visibility follows the X, Y and Z check boxes, which the field chart uses as
            // well.
            IMUPlot.Series[0].Enabled = checkBoxX.Checked; 
            IMUPlot.Series[1].Enabled = checkBoxY.Checked;
            IMUPlot.Series[2].Enabled = checkBoxZ.Checked;

        }


        private void PlotTimeDomain()
        {
            
            // All four series are cleared and recreated on every call, and updatePlotTimeDomain
            // fills them by index 0-3.
            MyTimeDomainPlot.Series.Clear();
            MyTimeDomainPlot.Enabled = true;

            int numberOfSeries = 4;
            List<string> seriesName = new List<string>() { "X-Axis", "Y-Axis", "Z-Axis", "Absolute" };

            Series[] chartSeries = new Series[numberOfSeries];
            Color[] theColor = { Color.Red, Color.Green, Color.Blue, Color.Black };

            for (int i = 0; i < numberOfSeries; i++)
            {
                chartSeries[i] = new Series()
                {
                    Name = "Series " + i.ToString(),
                    Color = theColor[i],
                    IsVisibleInLegend = true,
                    LegendText = seriesName[i],
                    IsXValueIndexed = true,
                    ChartType = SeriesChartType.FastLine
                };
                MyTimeDomainPlot.Series.Add(chartSeries[i]);

            }
            
            updatePlotTimeDomain(MS);

            
            MyTimeDomainPlot.Focus();

            MyTimeDomainPlot.ChartAreas[0].AxisY.LabelStyle.Format = "F1";
            MyTimeDomainPlot.ChartAreas[0].AxisX.LabelStyle.Format = "F0";
            MyTimeDomainPlot.ChartAreas[0].AxisX.Title = "Time [ms]";
            MyTimeDomainPlot.ChartAreas[0].AxisX.TitleFont = new Font("Arial", 12);
            MyTimeDomainPlot.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 10); 
            
        }


        private void updatePlotTimeDomain(measurementSample MSlocal)
        {
            
            // This is the same TLProgress guard as in updatePlotIMU.
            if (TLProgress != -1)    return;

            MyTimeDomainPlot.Series[0].Points.Clear();
            MyTimeDomainPlot.Series[1].Points.Clear();
            MyTimeDomainPlot.Series[2].Points.Clear();
            MyTimeDomainPlot.Series[3].Points.Clear();

            selectedBand = MSlocal.BAND;

            double msPerSample = 0;
            // In Hall and LF, 4096 field samples span 1000 ms, about 0.244 ms apart; MF and HF
            // divide the step by 10 and 75.
            if (selectedBand == BAND_HALL || selectedBand == BAND_LF)
            {
                msPerSample = 1000.0 / 4096;
            }
            if (selectedBand == BAND_MF)
            {
                msPerSample = 1000.0 / 4096 / 10;
            }
            if (selectedBand == BAND_HF)
            {
                msPerSample = 1000.0 / 4096 / 75;
            }


            double DCcomponentX = 0;
            double DCcomponentY = 0;
            double DCcomponentZ = 0;
            // With DCoffsBox checked, each axis is shifted by its DC component before it is
            // plotted and before the magnitude is formed.
            if (DCoffsBox.Checked)
            {
                DCcomponentX = MSlocal.DCcomponentX;
                DCcomponentY = MSlocal.DCcomponentY;
                DCcomponentZ = MSlocal.DCcomponentZ;
            }
            // The loop length comes from RawDataX but the values from the ActiveCalibratedData
            // arrays, so those arrays must be at least as long.
            for (int i = 0; i < MSlocal.RawDataX.Length; i++)
            {
                MyTimeDomainPlot.Series[0].Points.AddXY(i * msPerSample, MSlocal.ActiveCalibratedDataX[i] - DCcomponentX);
                MyTimeDomainPlot.Series[1].Points.AddXY(i * msPerSample, MSlocal.ActiveCalibratedDataY[i] - DCcomponentY);
                MyTimeDomainPlot.Series[2].Points.AddXY(i * msPerSample, MSlocal.ActiveCalibratedDataZ[i] - DCcomponentZ);
                // The fourth series is the Euclidean magnitude of the three shifted values; for
                // example, 3, 4 and 0 give 5.
                MyTimeDomainPlot.Series[3].Points.AddXY(i * msPerSample, Math.Sqrt((MSlocal.ActiveCalibratedDataX[i] - DCcomponentX) * (MSlocal.ActiveCalibratedDataX[i] - DCcomponentX) +
                                                                                                  (MSlocal.ActiveCalibratedDataY[i] - DCcomponentY) * (MSlocal.ActiveCalibratedDataY[i] - DCcomponentY) +
                                                                                                  (MSlocal.ActiveCalibratedDataZ[i] - DCcomponentZ) * (MSlocal.ActiveCalibratedDataZ[i] - DCcomponentZ)));
            }
            
            MyTimeDomainPlot.ChartAreas[0].AxisY.ScaleView.ZoomReset();
            MyTimeDomainPlot.ChartAreas[0].AxisX.Interval = 512;

            // The Absolute series has its own check box, checkBoxTot.
            MyTimeDomainPlot.Series[0].Enabled = checkBoxX.Checked; 
            MyTimeDomainPlot.Series[1].Enabled = checkBoxY.Checked; 
            MyTimeDomainPlot.Series[2].Enabled = checkBoxZ.Checked; 
            MyTimeDomainPlot.Series[3].Enabled = checkBoxTot.Checked;
        }

        private void PlotFFT()
        {
            // Five series are rebuilt: X, Y and Z as FastLine, Absolute as a plain Line, and at
            // index 4 a point series with orange crosses labelled Peaks.
            MyFFTPlot.Series.Clear();

            int numberOfSeries = 4;
            Series[] chartSeries = new Series[numberOfSeries];
            List<string> seriesName = new List<string>() { "X-Axis", "Y-Axis", "Z-Axis", "Absolute" };
            Color[] theColor = { Color.Red, Color.Green, Color.Blue, Color.Black };
            for (int i = 0; i < numberOfSeries; i++)
            {
                SeriesChartType type;
                if (i == 3)
                {
                    type = SeriesChartType.Line;
                }
                else
                {
                    type = SeriesChartType.FastLine;
                }
                chartSeries[i] = new Series()
                {
                    Name = "Series " + i.ToString(),
                    Color = theColor[i],
                    IsVisibleInLegend = true,
                    LegendText = seriesName[i],
                    IsXValueIndexed = true,
                    BorderWidth = 2,
                    ChartType = type
                };
                MyFFTPlot.Series.Add(chartSeries[i]);
            }

            Series peaks = new Series()
            {
                Name = "Series peak",
                Color = Color.Orange,
                IsVisibleInLegend = true,
                LegendText = "Peaks",
                IsXValueIndexed = true,
                ChartType = SeriesChartType.Point,
                MarkerSize = 9,
                MarkerStyle = MarkerStyle.Cross
            };
            MyFFTPlot.Series.Add(peaks);


            // updatePlotFFT is called only after all five series exist.
            updatePlotFFT();


            MyFFTPlot.ChartAreas[0].AxisX.TitleFont = new Font("Arial", 12);
            MyFFTPlot.ChartAreas[0].AxisX.Title = "Frequency [Hz]";
            MyFFTPlot.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 10);
            
        }

        
    }
}
