using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace MagnetometerViewer
{
    public partial class MainWindow : Form
    {
        private void setupExposurePlot()
        {
            ExposureIndexPlot.Series.Clear();
            Series exposure = new Series
            {
                Name = "ExposureIndexSeries",
                Color = Color.DarkRed,
                IsVisibleInLegend = true,
                LegendText = "Exposure Index",
                IsXValueIndexed = true,
                ChartType = SeriesChartType.Point,
                MarkerSize = 8,
                XValueType = ChartValueType.DateTime
            };
            ExposureIndexPlot.Series.Add(exposure);
            ExposureIndexPlot.ChartAreas[0].AxisX.LabelStyle.Format = "dd/MM/yyyy HH:mm:ss";
            ExposureIndexPlot.ChartAreas[0].AxisY.Maximum = double.NaN;
            // An empty title lets the next sample name the mask it was computed with.
            if (MMdata.TL_ScaleOrMask == "Linear" || MMdata.TL_ScaleOrMask == "Logarithmic")
                ExposureIndexPlot.ChartAreas[0].AxisY.Title = "";
            else
                ExposureIndexPlot.ChartAreas[0].AxisY.Title = MMdata.TL_ScaleOrMask + " [%]";
        }

        /// <summary>
        /// True when a band of NofBins bins is narrower than the main lobe of the selected window
        /// (3 bins rectangular, 11 flat-top, 9 Blackman-Harris): a tone in it spreads beyond the
        /// band, so summing its bins would not give the tone's level and the centre bin is used.
        /// </summary>
        private bool CheckSkipIntegration(int NofBins, int window, int firstBin)
        {
            int halfLobe = 1;
            if (window == FFTWindow.FlatTop)
                halfLobe = 5;
            else if (window == FFTWindow.BlackmanHarris)
                halfLobe = 4;
            return NofBins < 2 * halfLobe + 1;
        }

        /// <summary>
        /// Reads the settings file again and shows its display options on the controls.
        /// </summary>
        public void ApplyMainWinSettings()
        {
            appSettings.init_fromFile("LOCAL");
            checkBoxMarker.Checked = appSettings.showMarkers;
            checkBoxLegend.Checked = appSettings.showLegend;
            checkBoxX.Checked = appSettings.ShowXaxis;
            checkBoxY.Checked = appSettings.ShowYaxis;
            checkBoxZ.Checked = appSettings.ShowZaxis;
            checkBoxTot.Checked = appSettings.ShowTotal;
            DCoffsBox.Checked = appSettings.RemoveDCoffset;
            FFTWindowSelector.SelectedIndex = Math.Max(0, FFTWindowSelector.Items.IndexOf(appSettings.FFTWindowSetting));
            MaskSelector.SelectedIndex = Math.Max(0, MaskSelector.Items.IndexOf(appSettings.ScaleMaskSetting));
        }

        private void StoreMainWinSettings(ELFUtilityApplicationSettings settings)
        {
            settings.showMarkers = checkBoxMarker.Checked;
            settings.showLegend = checkBoxLegend.Checked;
            settings.ShowXaxis = checkBoxX.Checked;
            settings.ShowYaxis = checkBoxY.Checked;
            settings.ShowZaxis = checkBoxZ.Checked;
            settings.ShowTotal = checkBoxTot.Checked;
            settings.RemoveDCoffset = DCoffsBox.Checked;
            settings.FFTWindowSetting = FFTWindowSelector.Text;
            settings.ScaleMaskSetting = MaskSelector.Text;
        }

        private void DeviceSettingsButton_Click(object sender, EventArgs e)
        {
            DeviceSettingsForm settingsForm = new DeviceSettingsForm(this);
            settingsForm._serialPort = _serialPort;
            settingsForm.devInf = deviceinfos;
            settingsForm.CalDataInfo = DeviceCalData;
            settingsForm.ShowDialog();
        }

        private void PlotWaitTimer_Tick(object sender, EventArgs e)
        {
            // The timeline computed by CalcButton_Click is plotted once its task has finished.
            if (TLProgress == -1)
            {
                PlotWaitTimer.Stop();
                PlottimeLine();
                checkBoxMarker_CheckedChanged(sender, e);
            }
        }

        private void LoadButton_Click(object sender, EventArgs e)
        {
            LoadMeasurementFile("");
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (RAWdata == null)
            {
                SystemSounds.Beep.Play();
                return;
            }
            new MM_Load_Save_File().SaveRAWdata(RAWdata, DeviceCalData);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            if (MMdata.NofMeasurements == 0)
            {
                SystemSounds.Beep.Play();
                return;
            }
            new MM_Load_Save_File().SavePlots(MS, DCoffsBox.Checked);
        }

        /// <summary>
        /// Start and end of the export: the date/time pickers with checkBoxExportSelection, else all samples.
        /// </summary>
        private DateTime ExportStart()
        {
            return checkBoxExportSelection.Checked ? StartDatePicker.Value.Date + StartTimePicker.Value.TimeOfDay : DateTime.MinValue;
        }

        private DateTime ExportStop()
        {
            return checkBoxExportSelection.Checked ? StopDatePicker.Value.Date + StopTimePicker.Value.TimeOfDay : DateTime.MaxValue;
        }

        private void ExportTimelineButton_Click(object sender, EventArgs e)
        {
            if (MMdata.NofMeasurements == 0)
            {
                SystemSounds.Beep.Play();
                return;
            }
            MM_Load_Save_File saver = new MM_Load_Save_File();
            saver.VersionInfo = THIS_ELF_PCUTILITY_VERSION;
            saver.SaveTimeline(MMdata, appSettings, TimeLinePlot, ExportStart(), ExportStop(), "");
        }

        private void ExportGPSButton_Click(object sender, EventArgs e)
        {
            if (MMdata.NofMeasurements == 0)
            {
                SystemSounds.Beep.Play();
                return;
            }
            if (new MM_Load_Save_File().SaveKML(MMdata, ExportStart(), ExportStop()) == -2)
                MessageBox.Show("No sample has a GPS position accurate enough to be exported.");
        }

        private void ResetDatePickersButton_Click(object sender, EventArgs e)
        {
            if (MMdata.NofMeasurements == 0)
                return;
            DateTime first = MMdata.samples[0].dateTime;
            DateTime last = MMdata.samples[MMdata.NofMeasurements - 1].dateTime;
            StartDatePicker.Value = first;
            StartTimePicker.Value = first;
            StopDatePicker.Value = last;
            StopTimePicker.Value = last;
        }

        private void ApplicationSettingsButton_Click(object sender, EventArgs e)
        {
            // The window saves the settings file as it closes, display options included.
            StoreMainWinSettings(appSettings);
            new ApplicationSettingsWindow(appSettings, this).ShowDialog();
            appSettings.init_fromFile("LOCAL");
        }

        private void calibrationManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DeviceCalData.getCalDataFromFile() != 0)
                return;
            DeviceCalData.build_FFTcoefficients();
            if (MMdata.NofMeasurements > PlottedSample)
                update_FFTandTimePlots();
        }

        private void batchProcessorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new BatchProcessorForm(this).ShowDialog();
        }

        private void DisplayOptions_CheckedChanged(object sender, EventArgs e)
        {
            // Not while the timeline is computed: that task works through MS.
            if (MMdata.NofMeasurements > PlottedSample && TLProgress == -1)
                update_FFTandTimePlots();
        }

        private void checkBoxLegend_CheckedChanged(object sender, EventArgs e)
        {
            foreach (Chart chart in new[] { MyTimeDomainPlot, MyFFTPlot, IMUPlot, TimeLinePlot, ExposureIndexPlot })
            {
                chart.Legends[0].Enabled = checkBoxLegend.Checked;
                chart.Invalidate();
            }
        }

        private void checkBoxMarker_CheckedChanged(object sender, EventArgs e)
        {
            TimeLinePlot.Series["TimeLineSeries_MARKER"].Enabled = checkBoxMarker.Checked;
        }

        /// <summary>
        /// Loads a .mmm file with its calibration, shows its first sample and starts the timeline.
        /// Returns false, and keeps the data shown before, when the file cannot be read.
        /// </summary>
        private bool LoadMeasurementFile(string fileName)
        {
            MM_Load_Save_File loader = new MM_Load_Save_File();
            CalibrationClass fileCalData = new CalibrationClass();
            MagnetometerMeasurementData fileData = loader.Load_MMM_File(fileCalData, fileName);
            if (fileData == null || fileData.isempty || fileData.errorcode != 0)
                return false;
            MMdata = fileData;
            DeviceCalData = fileCalData;
            DeviceCalData.build_FFTcoefficients();
            RAWdata = null;
            PlottedSample = 0;
            MyScrollBar.Value = 0;
            MyScrollBar.Maximum = MMdata.NofMeasurements - 1;
            DownloadInfoLabel.Text = MMdata.NofMeasurements.ToString() + " samples loaded from file";
            update_FFTandTimePlots();
            CalcButton_Click(this, EventArgs.Empty);
            return true;
        }

        public void LoadFileBatchProcessor(string fileName)
        {
            LoadMeasurementFile(fileName);
        }

        /// <summary>
        /// True while the timeline of the loaded file is still being computed or plotted.
        /// </summary>
        public bool batch_isBusy()
        {
            return PlotWaitTimer.Enabled;
        }

        /// <summary>
        /// Writes the timeline of the loaded file as .xlsx and .csv beside fileName.
        /// </summary>
        public void ExportTimeLineBatch(string fileName)
        {
            // A file that could not be loaded leaves the data before it, which is not exported under its name.
            if (MMdata.filename != fileName)
                return;
            MM_Load_Save_File saver = new MM_Load_Save_File();
            saver.VersionInfo = THIS_ELF_PCUTILITY_VERSION;
            saver.SaveTimeline(MMdata, appSettings, TimeLinePlot, DateTime.MinValue, DateTime.MaxValue, fileName);
        }
    }
}
