/*
 * Drives the main window and its side forms through whole file jobs: loading measurement files,
 * saving a download, exporting plots, timelines and GPS bars, editing band settings, reading a
 * calibration file and batch processing a folder. Each test writes its input into a fresh work
 * directory with MmmFile, loads it through Loaded or a dialog-driven click, and waits for
 * batch_isBusy to turn false before reading anything. Then it checks control values, chart points
 * or the files written. Dialogs raised by a click are answered by a DialogAnswerer opened around
 * it, and its Answered count checks how many dialogs a step raised.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MagnetometerViewer;
using OfficeOpenXml;
using Xunit;
using static TestSupport;

public class FileJobsTests
{
    /// <summary>
    /// Shared start time; every sample time is an offset from it, so picker values can be checked
    /// as T0 plus seconds.
    /// </summary>
    static readonly DateTime T0 = new DateTime(2024, 6, 3, 10, 0, 0);
    /// <summary>
    /// GPS field given to every Walk record unless a test passes its own; the GPS test finds its
    /// latitude in the KML in decimal degrees.
    /// </summary>
    const string Fix = "2|4730.1234N|00830.5678E|00400|01.20";

    /// <summary>Three measurements 5 s apart: LF with 10 uT at 50 Hz and a marker, LF with 5 uT, then MF.</summary>
    static string Walk(string dir, string name = "walk.mmm", string gps = Fix)
    {
        // Record arguments are sequence, time, band, amplitude in uT, frequency in Hz, the 30 uT
        // offset that the DC-offset checks expect, GPS and, on the first record only, a marker;
        // band 1 is LF and 2 is MF, and a null GPS gives records with no fix.
        return MmmFile.Write(Path.Combine(dir, name),
            MmmFile.Record(1, T0, 1, 10, 50, 30, gps, 1),
            MmmFile.Record(2, T0.AddSeconds(5), 1, 5, 50, 30, gps),
            MmmFile.Record(3, T0.AddSeconds(10), 2, 3, 2000, 30, gps));
    }

    /// <summary>
    /// Skips the open dialog and calls LoadMeasurementFile directly; it returns only after
    /// batch_isBusy turns false, so MMdata and the charts are ready for the caller.
    /// </summary>
    static MainWindow Loaded(string file)
    {
        MainWindow w = MainWindowTests.Start();
        Assert.True((bool)Call(w, "LoadMeasurementFile", file));
        Assert.True(PumpUntil(() => !w.batch_isBusy()));
        return w;
    }

    /// <summary>
    /// Calls a handler as a button would, with the form itself as sender and empty event args; any
    /// dialog the handler raises must be covered by a DialogAnswerer opened around the call.
    /// </summary>
    static void Click(object form, string handler)
    {
        Call(form, handler, form, EventArgs.Empty);
    }

    [Fact]
    public void LoadShowsTheFirstSampleAndComputesTheTimeline()
    {
        string dir = NewWorkDir();
        string file = Walk(dir);
        MainWindow w = MainWindowTests.Start();
        // The answerer gives the open dialog the file path and OK, so the full dialog path of
        // LoadButton_Click runs, not LoadMeasurementFile alone.
        using (new DialogAnswerer("OK", file))
            Click(w, "LoadButton_Click");
        // Loading is not finished when the click returns, so results are read only after
        // batch_isBusy turns false.
        Assert.True(PumpUntil(() => !w.batch_isBusy()));

        MagnetometerMeasurementData data = Get<MagnetometerMeasurementData>(w, "MMdata");
        Assert.Equal(3, data.NofMeasurements);
        // The scroll label counts from one: the first of three samples shows as 1/3.
        Assert.Equal("1/3", Get<Label>(w, "scrollInfo").Text);
        Assert.Equal("3 samples loaded from file", Get<Label>(w, "DownloadInfoLabel").Text);
        // Loading fills DeviceCalData from the file's calibration; CalX[0] of 15 is also the value
        // the calibration-manager test expects before it reads a new file.
        Assert.Equal(15.0, Get<CalibrationClass>(w, "DeviceCalData").CalX[0]);
        Chart timeline = Get<Chart>(w, "TimeLinePlot");
        // Series 1 is the Mains 50Hz band with one point per sample, the MF sample included.
        Assert.Equal(3, timeline.Series[1].Points.Count);
        Assert.Equal(10.0, timeline.Series[1].Points[0].YValues[0], 1);
        Assert.Equal(5.0, timeline.Series[1].Points[1].YValues[0], 1);
        w.Close();
    }

    [Fact]
    public void AForeignShortOrTruncatedFileIsReportedAndTheDataShownStays()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        object shown = Get<MagnetometerMeasurementData>(w, "MMdata");

        string foreign = Path.Combine(dir, "notes.mmm");
        // Long enough not to be reported as short (errorcode 2), but not a measurement file, so
        // errorcode 1.
        File.WriteAllText(foreign, new string('x', 40000));
        string shortFile = Path.Combine(dir, "short.mmm");
        File.WriteAllBytes(shortFile, new byte[100]);
        string truncated = Path.Combine(dir, "cut.mmm");
        // A valid preamble followed by only the first 20000 bytes of one record, which
        // Load_MMM_File reports as errorcode 3.
        File.WriteAllBytes(truncated, MmmFile.Preamble().Concat(MmmFile.Record(1, T0, 1, 10, 50, 30).Take(20000)).ToArray());

        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            Assert.Equal(1, new MM_Load_Save_File().Load_MMM_File(new CalibrationClass(), foreign).errorcode);
            Assert.Equal(2, new MM_Load_Save_File().Load_MMM_File(new CalibrationClass(), shortFile).errorcode);
            Assert.Equal(3, new MM_Load_Save_File().Load_MMM_File(new CalibrationClass(), truncated).errorcode);
            Assert.False((bool)Call(w, "LoadMeasurementFile", truncated));
            Assert.Equal(3, ok.Answered);
        }
        // Assert.Same checks the instance, not just its contents: a failed load must leave the
        // data object that was already shown in place.
        Assert.Same(shown, Get<MagnetometerMeasurementData>(w, "MMdata"));
        w.Close();
    }

    [Fact]
    public void DownloadedDataSavedAsMmmLoadsAgainWithTheSameSamples()
    {
        string dir = NewWorkDir();
        string saved = Path.Combine(dir, "saved.mmm");
        // The device is started with three stored samples and the band list 1,0, so the reload can
        // check that sample 1 keeps band 0.
        using (DeviceStandIn dev = new DeviceStandIn("--stored 3 --stored-bands 1,0"))
        {
            MainWindow w = DeviceTests.Connected(dev);
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => DeviceTests.DownloadDone(w)));
            using (DialogAnswerer answer = new DialogAnswerer("OK", saved))
            {
                Click(w, "SaveButton_Click");
                Assert.Equal(2, answer.Answered);       // the file and the split question
            }

            // A fresh CalibrationClass is filled by Load_MMM_File from the saved file, so 15.2 and
            // 0.29 come from what the save wrote, not from the window's own calibration object.
            CalibrationClass cal = new CalibrationClass();
            MagnetometerMeasurementData again = new MM_Load_Save_File().Load_MMM_File(cal, saved);
            MagnetometerMeasurementData downloaded = Get<MagnetometerMeasurementData>(w, "MMdata");
            Assert.Equal(0, again.errorcode);
            Assert.Equal(3, again.NofMeasurements);
            Assert.Equal(15.2, cal.CalX[0], 6);
            Assert.Equal(0.29, cal.CalY[3], 6);
            // The second sample's raw X data must match the downloaded sample element by element
            // after the save and reload.
            Assert.Equal(downloaded.samples[1].RawDataX, again.samples[1].RawDataX);
            Assert.Equal(0, again.samples[1].BAND);
            w.Close();
        }
    }

    [Fact]
    public void ExportPlotWritesSpectrumAndTimeDomainWithOrWithoutTheDcOffset()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        // With the DC offset box checked, the XLSX time-domain sheet is the one named "without DC
        // offset", and the 30 uT offset reads 0 there.
        Get<CheckBox>(w, "DCoffsBox").Checked = true;
        using (new DialogAnswerer("OK", Path.Combine(dir, "plot.xlsx")))
            Click(w, "button3_Click");
        using (ExcelPackage book = new ExcelPackage(new FileInfo(Path.Combine(dir, "plot.xlsx"))))
        {
            ExcelWorksheet spectrum = book.Workbook.Worksheets["SPECTRUM"];
            // Row 1 is a header and bin 0 sits in row 2, so the 50 Hz bin is row 52: frequency in
            // column 1, its 10 uT amplitude in column 2.
            Assert.Equal(50.0, Convert.ToDouble(spectrum.Cells[52, 1].Value));
            Assert.Equal(10.0, Convert.ToDouble(spectrum.Cells[52, 2].Value), 1);
            ExcelWorksheet time = book.Workbook.Worksheets["TIME DOMAIN (without DC offset)"];
            // Column 4 carries the 30 uT offset in the raw data; with the box checked it is
            // removed, leaving about 0.
            Assert.Equal(0.0, Convert.ToDouble(time.Cells[2, 4].Value), 1);
            Assert.Equal("X-Gyro [deg/s]", time.Cells[1, 6].Value);
        }

        Get<CheckBox>(w, "DCoffsBox").Checked = false;
        // Mono's file dialog opens in the folder it showed last; here that is this test's folder
        typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", dir });
        using (DialogAnswerer save = new DialogAnswerer("OK", Path.Combine(dir, "plot.csv")))
        {
            Click(w, "button3_Click");
            Assert.Contains("plot.xlsx", save.Listed);      // the first file type's files are listed
        }
        // Saving under a .csv name writes two files named from the chosen path, with the suffixes
        // _SPEC and _TD.
        string[] spec = File.ReadAllLines(Path.Combine(dir, "plot_SPEC.csv"));
        Assert.StartsWith("50\t10.0", spec[51]);
        string[] td = File.ReadAllLines(Path.Combine(dir, "plot_TD.csv"));
        // A header line plus 4096 samples, the sample length MasksTests also builds.
        Assert.Equal(4097, td.Length);
        // With the box now unchecked the offset stays in, so the fourth column of the first data
        // line reads 30.
        Assert.Equal(30.0, double.Parse(td[1].Split('\t')[3]), 1);

        // a negative DC component is written at 0 Hz as its magnitude, as in the XLSX export
        MainWindow negative = Loaded(MmmFile.Write(Path.Combine(dir, "negative.mmm"), MmmFile.Record(1, T0, 1, 10, 50, -20)));
        Get<ComboBox>(negative, "MaskSelector").Text = "Logarithmic";
        using (new DialogAnswerer("OK", Path.Combine(dir, "log.csv")))
            Click(negative, "button3_Click");
        Assert.Equal(26.02, double.Parse(File.ReadAllLines(Path.Combine(dir, "log_SPEC.csv"))[1].Split('\t')[3]), 1);
        w.Close();
        negative.Close();
    }

    [Fact]
    public void ExportTimelineWritesAllSamplesOrTheSelectedRange()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        using (new DialogAnswerer("OK", Path.Combine(dir, "all.xlsx")))
            Click(w, "ExportTimelineButton_Click");
        using (ExcelPackage book = new ExcelPackage(new FileInfo(Path.Combine(dir, "all.xlsx"))))
        {
            ExcelWorksheet lf = book.Workbook.Worksheets["LF Band"];
            Assert.Contains("Expom-ELF Utility v.1.3.5.0", (string)lf.Cells[1, 1].Value);
            // Row 3 holds the band headers with their ranges and each following row one sample;
            // column 4 is Mains 50Hz, giving 10 and then 5 uT.
            Assert.Equal("Mains 50Hz (49-51 Hz)", lf.Cells[3, 4].Value);
            Assert.Equal(10.0, Convert.ToDouble(lf.Cells[4, 4].Value), 1);
            Assert.Equal(5.0, Convert.ToDouble(lf.Cells[5, 4].Value), 1);
            // The MF sheet holds the one MF sample; its first data row reads 3 in column 2.
            Assert.Equal(3.0, Convert.ToDouble(book.Workbook.Worksheets["MF Band"].Cells[4, 2].Value));
        }

        // Resetting the pickers spans the loaded data, so the stop picker gets the last sample's
        // time, T0 plus 10 s.
        Click(w, "ResetDatePickersButton_Click");
        Assert.Equal(T0.AddSeconds(10), Get<DateTimePicker>(w, "StopDatePicker").Value);
        // A start 3 s after T0 leaves out sample 1, so with the selection box checked the CSV
        // holds samples 2 and 3.
        Get<DateTimePicker>(w, "StartTimePicker").Value = T0.AddSeconds(3);
        Get<CheckBox>(w, "checkBoxExportSelection").Checked = true;
        using (new DialogAnswerer("OK", Path.Combine(dir, "part.csv")))
            Click(w, "ExportTimelineButton_Click");
        // Seven header lines come before the first data row, the same count the batch test relies
        // on.
        string[] rows = File.ReadAllLines(Path.Combine(dir, "part.csv")).Skip(7).ToArray();
        Assert.Equal(2, rows.Length);
        // The sequence column is padded to four characters.
        Assert.Equal("   2", rows[0].Split('\t')[1]);
        Assert.Equal("n.a", rows[1].Split('\t')[3]);       // the MF sample has no 50 Hz value
        w.Close();
    }

    [Fact]
    public void GpsExportDrawsABarPerSampleAndBandOrSaysThereIsNoFix()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        using (new DialogAnswerer("OK", Path.Combine(dir, "walk.kml")))
            Click(w, "ExportGPSButton_Click");
        string kml = File.ReadAllText(Path.Combine(dir, "walk.kml"));
        // five bands below 990 Hz for each of the two LF samples; the MF sample covers none
        Assert.Equal(10, Regex.Matches(kml, "<Placemark>").Count);
        Assert.Contains("<name>Mains 50Hz</name>", kml);
        // The latitude of Fix shows up as decimal degrees after the comma of a lon,lat tuple.
        Assert.Contains(",47.502", kml);
        // each ring is five lon,lat,height tuples apart by whitespace
        string[] ring = Regex.Match(kml, "<coordinates>([^<]*)</coordinates>").Groups[1].Value.Split(' ');
        Assert.Equal(5, ring.Length);
        Assert.All(ring, tuple => Assert.Equal(3, tuple.Split(',').Length));
        // Exporting must not change the loaded data's filename: it still names the .mmm file, not
        // the KML.
        Assert.Equal(Path.Combine(dir, "walk.mmm"), Get<MagnetometerMeasurementData>(w, "MMdata").filename);

        // A null GPS field gives samples with no fix, so the export shows one message and writes
        // no file.
        MainWindow noFix = Loaded(Walk(dir, "nofix.mmm", null));
        using (DialogAnswerer ok = new DialogAnswerer("OK", Path.Combine(dir, "nofix.kml")))
        {
            Click(noFix, "ExportGPSButton_Click");
            Assert.Equal(1, ok.Answered);
        }
        Assert.False(File.Exists(Path.Combine(dir, "nofix.kml")));

        // only the last sample has a usable fix
        MainWindow lastFix = Loaded(MmmFile.Write(Path.Combine(dir, "lastfix.mmm"),
            MmmFile.Record(1, T0, 1, 10, 50, 30), MmmFile.Record(2, T0.AddSeconds(5), 1, 5, 50, 30, Fix)));
        using (new DialogAnswerer("OK", Path.Combine(dir, "lastfix.kml")))
            Click(lastFix, "ExportGPSButton_Click");
        // The sample without a fix is passed over, and the later fix still reaches the file.
        Assert.Contains(",47.502", File.ReadAllText(Path.Combine(dir, "lastfix.kml")));
        w.Close();
        noFix.Close();
        lastFix.Close();
    }

    [Fact]
    public void TheSettingsWindowKeepsTheBandListValidAndTheTimelineUsesIt()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        ELFUtilityApplicationSettings stored = Get<ELFUtilityApplicationSettings>(w, "appSettings");
        stored.BarScale = 200;
        stored.SaveToFile("LOCAL");
        // The window is given the main window, whose legend box later shows that an imported
        // settings file reached it.
        ApplicationSettingsWindow settings = new ApplicationSettingsWindow(stored, w);
        settings.Show();
        ELFUtilityApplicationSettings values = Get<ELFUtilityApplicationSettings>(settings, "currentValues");
        Assert.Equal(200, values.BarScale);                             // the slider gives the stored scale back
        // Fills the add-band fields, clicks Add and returns NofFreqs, so an unchanged count means
        // the band was rejected; unit index 1 is kHz and 0 is Hz, as 2 becoming 2000 shows.
        Func<string, string, int, string, int> add = (start, stop, unit, name) =>
        {
            Get<TextBox>(settings, "StartFreqBox").Text = start;
            Get<TextBox>(settings, "StopFreqBox").Text = stop;
            Get<ComboBox>(settings, "DropdownHz").SelectedIndex = unit;
            Get<TextBox>(settings, "NameTextBox").Text = name;
            Click(settings, "AddFreqButton_Click");
            return values.NofFreqs;
        };

        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            // Five default bands plus this one make six, with the new band stored at index 5 in
            // Hz.
            Assert.Equal(6, add("2", "2.5", 1, "Inverter"));
            Assert.Equal(2000, values.FrequenciesLow[5]);
            Assert.Equal(2, values.MeasurementBand[5]);                 // above 1 kHz: MF
            Assert.Equal(6, add("2", "2.5", 1, "Again"));               // already in the list
            Assert.Equal(6, add("60", "50", 0, "Reversed"));            // lower above upper
            Assert.Equal(6, add("150", "160", 1, "Too high"));          // beyond 100 kHz
            Assert.Equal(6, add("70", "80", 0, ""));                    // no name
            // Each of the four rejected adds raised one message, and the accepted add raised none.
            Assert.Equal(4, ok.Answered);
        }
        ListView list = Get<ListView>(settings, "listView1");
        list.Items[0].Selected = true;
        // Removing item 0 shifts every band down one, so Mains 50Hz moves from index 1 to 0.
        Click(settings, "RemoveFreqButton_Click");
        Assert.Equal("Mains 50Hz", values.FreqNames[0]);

        // H12 (599-601 Hz) edited to 1500-1600 Hz is measured in MF
        Timer retype = new Timer { Interval = 100 };
        retype.Tick += (o, e) =>
        {
            BandSettingsWindow band = Application.OpenForms.OfType<BandSettingsWindow>().FirstOrDefault();
            if (band == null) return;
            retype.Stop();
            Get<TextBox>(band, "FreqLowTextBox").Text = "1500";
            Get<TextBox>(band, "FreqHiTextBox").Text = "1600";
            Get<Button>(band, "OKButton").PerformClick();
        };
        retype.Start();
        // Index 3 counts after the removal above; moving the band above 1 kHz must turn its band
        // column to MF.
        list.Items[3].Selected = true;
        Click(settings, "EditFreqButon_Click");
        Assert.Equal("MF", list.Items[3].SubItems[3].Text);

        // a settings file exported, edited (legend off) and imported again reaches the main window
        string exported = Path.Combine(dir, "exported.dat");
        using (new DialogAnswerer("OK", exported))
            Click(settings, "ExportSettingsButton_Click");
        // The text edit turns the last flag after the MFMF field from True to False;
        // checkBoxLegend going off proves the import reached the main window.
        File.WriteAllText(exported, File.ReadAllText(exported).Replace("MFMF\tFalse\tTrue\tTrue", "MFMF\tFalse\tTrue\tFalse"));
        using (DialogAnswerer ok = new DialogAnswerer("OK", exported))
        {
            Click(settings, "ImportSettingsButton_Click");
            // Two answers: the open dialog and one message after the import.
            Assert.Equal(2, ok.Answered);
        }
        Assert.False(Get<CheckBox>(w, "checkBoxLegend").Checked);

        // a file that is not a settings file gives the error alone and keeps the imported bands
        string[] imported = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text).ToArray();
        string junk = Path.Combine(dir, "junk.dat");
        File.WriteAllText(junk, "junk");
        using (DialogAnswerer ok = new DialogAnswerer("OK", junk))
        {
            Click(settings, "ImportSettingsButton_Click");
            Assert.Equal(2, ok.Answered);
        }
        Assert.Equal(imported, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text).ToArray());
        settings.Close();

        // Recalculating after the settings window closes rebuilds the timeline from the edited
        // list: five bands plus the marker series still make six.
        Click(w, "CalcButton_Click");
        Assert.True(PumpUntil(() => !w.batch_isBusy()));
        Chart timeline = Get<Chart>(w, "TimeLinePlot");
        Assert.Equal(6, timeline.Series.Count);
        // Series 4 is the added band, last in the list, and its legend shows the stored range in
        // Hz.
        Assert.Equal("Inverter (2000-2500 Hz)", timeline.Series[4].LegendText);
        Assert.Equal(3.0, timeline.Series[4].Points[2].YValues[0], 1);  // 3 uT at 2 kHz in the MF sample
        w.Close();
    }

    [Fact]
    public void TheCalibrationManagerReadsACalibrationFileIntoThePlots()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        // The first row becomes CalX: 30 doubles the default 15, and 0.3 holds a decimal point for
        // the culture check.
        string rows4 = "30\t15\t15\t0.3\n15\t15\t15\t0.3\n15\t15\t15\t0.3";
        // Three rows of ten 1s, used for each FFT correction section.
        string rows10 = string.Join("\n", Enumerable.Repeat(string.Join("\t", Enumerable.Repeat("1", 10)), 3));
        string zeros = "0\t0\t0\t0\n0\t0\t0\t0\n0\t0\t0\t0";
        string cal = "ExpoM-ELF Calibration File\n1. Linear Cal Factors\n" + rows4 + "\n2. DC Offset\n" + zeros +
            "\n3. Reference Temperature\n20\n4. Gain Drift\n" + zeros + "\n5. DC Offset Drift\n" + zeros +
            "\n6. FFT Correction\nLF:\n" + rows10 + "\nMF:\n" + rows10 + "\nHF:\n" + rows10 + "\nHALL:\n" + rows10 +
            "\n7. Cal Date\n2025-01-15\n";
        File.WriteAllText(Path.Combine(dir, "half.ELFcal"), cal);
        // The same content behind an extra first line, so only the header check can reject it.
        File.WriteAllText(Path.Combine(dir, "wrong.ELFcal"), "Some other file\n" + cal);

        using (DialogAnswerer ok = new DialogAnswerer("OK", Path.Combine(dir, "wrong.ELFcal")))
        {
            Click(w, "calibrationManagerToolStripMenuItem_Click");
            Assert.Equal(2, ok.Answered);       // the file, then "Wrong File header"
        }
        // The rejected file leaves the default 15 in place.
        Assert.Equal(15.0, Get<CalibrationClass>(w, "DeviceCalData").CalX[0]);

        // read on a system with decimal commas, the file's decimal points still count
        InCulture("de-DE", () =>
        {
            using (new DialogAnswerer("OK", Path.Combine(dir, "half.ELFcal")))
                Click(w, "calibrationManagerToolStripMenuItem_Click");
        });
        CalibrationClass used = Get<CalibrationClass>(w, "DeviceCalData");
        Assert.Equal(30.0, used.CalX[0]);
        Assert.Equal(0.3, used.CalX[3]);
        Assert.Equal(new DateTime(2025, 1, 15), used.CalDate);
        // Doubling CalX[0] from 15 to 30 halves the shown 50 Hz amplitude: 10 × 15 / 30 = 5.
        Assert.Equal(5.0, Get<measurementSample>(w, "MS").FFTdataX[50], 1);
        w.Close();
    }

    [Fact]
    public void TheBatchProcessorWritesATimelineBesideEachFileOfTheFolder()
    {
        string dir = NewWorkDir();
        string walk = Walk(dir);
        // A second file with one sample, and a text file that must be skipped without a CSV being
        // written.
        MmmFile.Write(Path.Combine(dir, "second.mmm"), MmmFile.Record(7, T0.AddHours(1), 1, 2, 50, 30));
        File.WriteAllText(Path.Combine(dir, "broken.mmm"), new string('x', 40000));
        MainWindow w = MainWindowTests.Start();
        BatchProcessorForm batch = new BatchProcessorForm(w);
        batch.Show();
        // Picking walk.mmm in the dialog selects its folder, which holds three .mmm files, the
        // broken one counted.
        using (DialogAnswerer ok = new DialogAnswerer("OK", walk))
        {
            Click(batch, "SelectFolderButton_Click");
            Assert.Equal("The folder contains 3 .mmm file(s)", Get<Label>(batch, "FileCountLabel").Text);
            Click(batch, "RunButton_Click");
            // Once FileNameCounter reads 1, a second Run click must not restart the run, so the
            // counter still reads 1 afterwards.
            Assert.True(PumpUntil(() => Get<int>(batch, "FileNameCounter") == 1, 60000));
            Click(batch, "RunButton_Click");                         // while running: goes on
            Assert.Equal(1, Get<int>(batch, "FileNameCounter"));
            Assert.True(PumpUntil(() => Get<Label>(batch, "StatusLabel").Text == "Done!", 60000));
        }

        Assert.False(File.Exists(Path.Combine(dir, "broken.csv")));
        // Each file gets both an XLSX and a CSV beside it, named after the .mmm file.
        Assert.True(File.Exists(Path.Combine(dir, "walk.xlsx")));
        string[] lines = File.ReadAllLines(Path.Combine(dir, "walk.csv"));
        Assert.Equal("Original File Name:\twalk.mmm", lines[2]);
        Assert.Equal("ExpoM-ELF Utility version:\t1.3.5.0", lines[3]);
        // columns: date, sequence, the five bands (Mains 50Hz is the second), DC X, Y, Z, abs
        Assert.Equal(10.0, double.Parse(lines[7].Split('\t')[3]), 1);
        // In that layout, column 9 is DC Z, which holds the 30 uT offset.
        Assert.Equal(30.0, double.Parse(lines[7].Split('\t')[9]), 1);
        // The single sample of second.csv gives 2 uT at 50 Hz on its first data row.
        Assert.Equal(2.0, double.Parse(File.ReadAllLines(Path.Combine(dir, "second.csv"))[7].Split('\t')[3]), 1);
        batch.Close();
        w.Close();
    }

    [Fact]
    public void DisplayOptionsShowOrHideWhatTheyNameAtOnce()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        // Unchecking X hides series 0 in the spectrum, time-domain and IMU plots at once, with no
        // recalculation.
        Get<CheckBox>(w, "checkBoxX").Checked = false;
        Assert.False(Get<Chart>(w, "MyFFTPlot").Series[0].Enabled);
        Assert.False(Get<Chart>(w, "MyTimeDomainPlot").Series[0].Enabled);
        Assert.False(Get<Chart>(w, "IMUPlot").Series[0].Enabled);
        Get<CheckBox>(w, "checkBoxPeak").Checked = false;
        Assert.False(Get<Chart>(w, "MyFFTPlot").Series[4].Enabled);

        Chart time = Get<Chart>(w, "MyTimeDomainPlot");
        // Series 2 of the time-domain plot carries the 30 uT offset, and checking DC offset
        // removes it at once, leaving 0.
        Assert.Equal(30.0, time.Series[2].Points[0].YValues[0], 1);
        Get<CheckBox>(w, "DCoffsBox").Checked = true;
        Assert.Equal(0.0, time.Series[2].Points[0].YValues[0], 1);

        Get<CheckBox>(w, "checkBoxLegend").Checked = false;
        Assert.False(Get<Chart>(w, "TimeLinePlot").Legends[0].Enabled);
        Assert.False(Get<Chart>(w, "MyFFTPlot").Legends[0].Enabled);

        // This option is checked only after CalcButton_Click has rebuilt the timeline.
        Get<CheckBox>(w, "checkBoxMarker").Checked = false;
        Click(w, "CalcButton_Click");
        Assert.True(PumpUntil(() => !w.batch_isBusy()));
        Assert.False(Get<Chart>(w, "TimeLinePlot").Series["TimeLineSeries_MARKER"].Enabled);
        w.Close();
    }

    [Fact]
    public void TheExposureIndexFollowsTheSelectedMask()
    {
        string dir = NewWorkDir();
        MainWindow w = Loaded(Walk(dir));
        Get<ComboBox>(w, "MaskSelector").Text = "ICNIRP General Public";
        Click(w, "CalcButton_Click");
        Assert.True(PumpUntil(() => !w.batch_isBusy()));
        Chart exposure = Get<Chart>(w, "ExposureIndexPlot");
        // 10 uT and 5 uT at 50 Hz against the 200 uT limit; the DC bin adds a little
        Assert.Equal(5.0, exposure.Series[0].Points[0].YValues[0], 1);
        Assert.Equal(2.5, exposure.Series[0].Points[1].YValues[0], 1);
        // The Y axis title names the chosen mask with a percent unit.
        Assert.Equal("ICNIRP General Public [%]", exposure.ChartAreas[0].AxisY.Title);
        w.Close();
    }
}
