/*
 * Checks the settings file round trip and the spectrum helpers of Masks.
 * ELFUtilityApplicationSettings writes and reads ELFsettings.dat in the work directory and returns
 * 0 on success, 1 or 2 on failure; the tests save defaults, change and reload them, cut the file
 * short, and read with no file at all. The Masks tests build a 4096-point sample holding chosen
 * bin values, run masking or peakSearch on it, and read the active spectrum, exposure index or
 * peak bins.
 */
using System.Drawing;
using System.IO;
using MagnetometerViewer;
using Xunit;
using static TestSupport;

public class ApplicationSettingsFileTests
{
    [Fact]
    public void DefaultFileHoldsTheFiveStandardBands()
    {
        NewWorkDir();
        ELFUtilityApplicationSettings s = new ELFUtilityApplicationSettings();
        s.SaveDefaultFile();
        Assert.Equal(0, s.init_fromFile("LOCAL"));
        Assert.Equal(5, s.NofFreqs);
        Assert.Equal("Mains 50Hz", s.FreqNames[1]);
        Assert.Equal(49, s.FrequenciesLow[1]);
        Assert.Equal(51, s.FrequenciesHi[1]);
        Assert.All(s.MeasurementBand, b => Assert.Equal(1, b));
        // Colour 0, the first band's, defaults to 220, 5, 5.
        Assert.Equal(Color.FromArgb(220, 5, 5), s.getColor(0));
    }

    [Fact]
    public void SavedChangesLoadAgain()
    {
        NewWorkDir();
        ELFUtilityApplicationSettings s = new ELFUtilityApplicationSettings();
        s.SaveDefaultFile();
        s.init_fromFile("LOCAL");
        // Removing entry 0 leaves four bands with Mains 50Hz first.
        s.removeEntry(0);
        s.setColor(0, Color.FromArgb(200, 9, 30));
        s.GPSthreshold = 40;
        s.BarSideLength = 100;
        s.add_LFband_to_MFmeas = true;
        s.showLegend = false;
        s.FFTWindowSetting = "Flat Top";
        Assert.Equal(0, s.SaveToFile("LOCAL"));

        ELFUtilityApplicationSettings loaded = new ELFUtilityApplicationSettings();
        Assert.Equal(0, loaded.init_fromFile("LOCAL"));
        Assert.Equal(4, loaded.NofFreqs);
        Assert.Equal("Mains 50Hz", loaded.FreqNames[0]);
        // a colour byte of 9, the tab, is stored as 10
        Assert.Equal(Color.FromArgb(200, 10, 30), loaded.getColor(0));
        Assert.Equal(40, loaded.GPSthreshold);
        Assert.Equal(100, loaded.BarSideLength);
        Assert.False(loaded.showLegend);
        Assert.Equal("Flat Top", loaded.FFTWindowSetting);
        // with the flag set, bands up to 1 kHz are measured in MF
        Assert.Equal(2, loaded.MeasurementBand[0]);
    }

    [Fact]
    public void AFileEndingAfterTheBarFieldsKeepsTheDisplayOptions()
    {
        NewWorkDir();
        ELFUtilityApplicationSettings s = new ELFUtilityApplicationSettings();
        s.SaveDefaultFile();
        string text = File.ReadAllText("ELFsettings.dat");
        // The file is cut just before its \tLFLF field, so every field from there on is missing.
        File.WriteAllText("ELFsettings.dat", text.Substring(0, text.IndexOf("\tLFLF")));
        s.showLegend = false;
        s.add_LFband_to_MFmeas = true;
        // The read still succeeds: BarSideLength comes back as 50, showLegend keeps the false set
        // beforehand, and add_LFband_to_MFmeas ends false.
        Assert.Equal(0, s.init_fromFile("LOCAL"));
        Assert.False(s.add_LFband_to_MFmeas);
        Assert.False(s.showLegend);
        Assert.Equal(50, s.BarSideLength);
    }

    [Fact]
    public void MissingOrShortFilesAreReported()
    {
        NewWorkDir();
        ELFUtilityApplicationSettings s = new ELFUtilityApplicationSettings();
        // With no file yet, init_fromFile returns 2, and SaveToFile on this unloaded object
        // returns 1.
        Assert.Equal(2, s.init_fromFile("LOCAL"));
        Assert.Equal(1, s.SaveToFile("LOCAL"));
        // A file with too few fields returns 1.
        File.WriteAllText("ELFsettings.dat", "abc\t1");
        Assert.Equal(1, s.init_fromFile("LOCAL"));
    }
}

public class MasksTests
{
    /// <summary>
    /// Takes (bin, value) pairs and writes each value into FFTdataX at its bin.
    /// </summary>
    static measurementSample Spectrum(int band, params double[] binAndValue)
    {
        measurementSample ms = new measurementSample(4096);
        ms.BAND = band;
        for (int i = 0; i < binAndValue.Length; i += 2)
            ms.FFTdataX[(int)binAndValue[i]] = binAndValue[i + 1];
        return ms;
    }

    [Fact]
    public void ExposureIndexSumsThePercentOfTheLimitAtThePeaks()
    {
        // ICNIRP general public: 200 uT from 25 Hz to 400 Hz
        measurementSample ms = Spectrum(1, 50, 10, 150, 5);
        Masks.masking(ms, "ICNIRP General Public", "None (rectangular)");
        Assert.Equal("%", Masks.getUnit(ms.scale_activeFFTdata));
        // 10 uT at bin 50 is 5 % of the limit and 5 uT at bin 150 adds 2.5 %, so the index is 7.5.
        Assert.Equal(5.0, ms.ActiveFFTdataX[50], 6);
        Assert.Equal(7.5, ms.getExposureIndex(), 6);

        Masks.masking(ms, "Linear", "None (rectangular)");
        // Without a limit mask the index is NaN, and the active data is the raw 10 uT.
        Assert.True(double.IsNaN(ms.getExposureIndex()));
        Assert.Equal(10.0, ms.ActiveFFTdataX[50]);
    }

    [Fact]
    public void LogarithmicScaleIsDecibelsOfAMicrotesla()
    {
        measurementSample ms = Spectrum(2, 20, 10);
        Masks.masking(ms, "Logarithmic", "None (rectangular)");
        // 20·log10(10) = 20 dBuT.
        Assert.Equal(20.0, ms.ActiveFFTdataX[20], 6);
        Assert.Equal("dBuT", Masks.getUnit(ms.scale_activeFFTdata));
    }

    [Fact]
    public void PeaksKeepTheirDistanceAndSkipTheNoiseFloor()
    {
        measurementSample ms = Spectrum(1, 100, 1.0, 103, 0.9, 105, 0.8, 300, 0.005);
        // 103 lies within 5 bins of 100 and is dropped, 105 is exactly 5 away and stays, and 0.005
        // at 300 counts as noise.
        Masks.peakSearch(ms, 10, 5);
        Assert.Equal(new[] { 100, 105 }, ms.FFTpeakBins);
    }
}
