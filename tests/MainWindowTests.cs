/*
 * Starts the main window as the entry point does and checks what start-up builds: the timeline
 * series from the default settings, and the settings file it writes. It also checks that display
 * options set in one window come back in the next, and the rule that skips integrating bands
 * narrower than an FFT window's main lobe.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MagnetometerViewer;
using Xunit;
using static TestSupport;

public class MainWindowTests
{
    /// <summary>Creates and shows the main window as the entry point does.</summary>
    internal static MainWindow Start()
    {
        MainWindow w = new MainWindow();
        // DoEvents after Show lets pending messages run before tests read controls.
        w.Show();
        Application.DoEvents();
        return w;
    }

    [Fact]
    public void StartSetsUpTheTimelineFromTheDefaultSettings()
    {
        // In a fresh work directory the window writes ELFsettings.dat with the defaults.
        NewWorkDir();
        MainWindow w = Start();
        Chart timeline = Get<Chart>(w, "TimeLinePlot");
        // Five default bands plus the marker series make six, with the marker last at index 5.
        Assert.Equal(6, timeline.Series.Count);
        Assert.Equal("Mains 50Hz (49-51 Hz)", timeline.Series[1].LegendText);
        Assert.Equal("TimeLineSeries_MARKER", timeline.Series[5].Name);
        Assert.True(File.Exists("ELFsettings.dat"));
        w.Close();
    }

    [Fact]
    public void DisplayOptionsSurviveARestart()
    {
        NewWorkDir();
        MainWindow w = Start();
        Get<CheckBox>(w, "checkBoxY").Checked = false;
        Get<CheckBox>(w, "checkBoxLegend").Checked = false;
        Get<CheckBox>(w, "DCoffsBox").Checked = true;
        Get<ComboBox>(w, "FFTWindowSelector").SelectedIndex = 2;
        Get<ComboBox>(w, "MaskSelector").SelectedIndex = 4;
        // Closing stores the display options, and the next Start reads them back.
        w.Close();

        MainWindow again = Start();
        Assert.True(Get<CheckBox>(again, "checkBoxX").Checked);
        Assert.False(Get<CheckBox>(again, "checkBoxY").Checked);
        Assert.False(Get<CheckBox>(again, "checkBoxLegend").Checked);
        Assert.True(Get<CheckBox>(again, "DCoffsBox").Checked);
        Assert.Equal("Blackman-Harris", Get<ComboBox>(again, "FFTWindowSelector").Text);
        Assert.Equal("Mask CH", Get<ComboBox>(again, "MaskSelector").Text);
        again.Close();
    }

    /// <summary>
    /// Window index 0 skips a 2-bin band and integrates a 3-bin one; index 1 switches between 10
    /// and 11 bins, and index 2 between 8 and 9.
    /// </summary>
    [Theory]
    [InlineData(0, 2, true)]
    [InlineData(0, 3, false)]
    [InlineData(1, 10, true)]
    [InlineData(1, 11, false)]
    [InlineData(2, 8, true)]
    [InlineData(2, 9, false)]
    public void BandsNarrowerThanTheWindowsMainLobeAreNotIntegrated(int window, int bins, bool skip)
    {
        NewWorkDir();
        using (MainWindow w = new MainWindow())
            Assert.Equal(skip, (bool)Call(w, "CheckSkipIntegration", bins, window, 40));
    }
}
