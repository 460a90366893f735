/*
 * Holds per-channel settings in parallel lists indexed by channel, plus display and measurement
 * flags, and moves them to and from a tab-separated settings file. SaveToFile and SaveDefaultFile
 * write the same layout. It starts with three raw characters per channel for red, green and blue.
 * Then come the channel count, the names, the lower and upper frequency limits, and a run of
 * flags. init_fromFile reads that layout back, refills the lists and derives MeasurementBand from
 * each upper limit. Saving needs every list to hold at least NofFreqs entries, and removeEntry
 * keeps all seven lists and NofFreqs in step.
 */
using System;
using System.Collections.Generic;

namespace MagnetometerViewer
{
    class ELFUtilityApplicationSettings
    {
        /// <summary>
        /// LF, MF and HF are the codes that init_fromFile and initFrequencies_default store per
        /// channel in MeasurementBand.
        /// </summary>
        private const int BAND_LF = 1;
        private const int BAND_MF = 2;
        private const int BAND_HF = 3;
        private const int BAND_HALL = 0;

        #region public_vars
        /// <summary>
        /// Builds an opaque colour (alpha 255) from the three colour lists at index n; n must be
        /// below each list's count, and a component outside 0 to 255 makes FromArgb throw
        /// ArgumentException.
        /// </summary>
        public System.Drawing.Color getColor(int n)
        {
            return (System.Drawing.Color.FromArgb(channels_r[n], channels_g[n], channels_b[n]));
        }

        /// <summary>
        /// Overwrites an existing entry in each colour list; n must already exist there, since
        /// nothing is added here.
        /// </summary>
        public void setColor(int n, System.Drawing.Color col)
        {
            channels_r[n] = col.R;
            channels_g[n] = col.G;
            channels_b[n] = col.B;
        }

        /// <summary>
        /// Default colour table with 18 entries per component; initColors_default cycles through
        /// it, so channel 18 takes entry 0 again.
        /// </summary>
        public int[] channel_r_defaults = { 220, 220, 193, 243, 18, 31, 36, 47, 157, 229, 147, 41, 0, 43, 131, 105, 0, 0 };

        public int[] channel_g_defaults = { 5, 133, 194, 244, 220, 117, 184, 108, 155, 58, 36, 0, 225, 135, 119, 19, 0, 0 };

        public int[] channel_b_defaults = { 5, 44, 45, 0, 39, 22, 253, 173, 204, 232, 111, 223, 179, 116, 119, 19, 0, 250 };

        /// <summary>
        /// Entry i of each colour list belongs to channel i, the same index used in FreqNames,
        /// FrequenciesLow, FrequenciesHi and MeasurementBand.
        /// </summary>
        public List<int> channels_r = new List<int>();
        public List<int> channels_g = new List<int>();
        public List<int> channels_b = new List<int>();

        /// <summary>
        /// The save loops and initColors_default read this many entries from the lists, and
        /// init_fromFile replaces it with the count stored in the file.
        /// </summary>
        public int NofFreqs = 5;
        public List<string> FreqNames = new List<string>();
        public List<double> FrequenciesLow = new List<double>();
        public List<double> FrequenciesHi = new List<double>();
        /// <summary>
        /// One band code per channel, rebuilt by init_fromFile from each upper frequency limit and
        /// the two flags below.
        /// </summary>
        public List<int> MeasurementBand = new List<int>();

        /// <summary>
        /// When set, channels with an upper limit of at most 1000 get BAND_MF instead of BAND_LF.
        /// The second flag moves channels above 1000 and up to 10000 from BAND_MF to BAND_HF.
        /// </summary>
        public bool add_LFband_to_MFmeas=false;
        public bool add_MFband_to_HFmeas = false;

        public bool TempComp = true;

        public bool saveRAW = false;

        public int GPSthreshold = 0;
        public int BarSideLength = 50;
        public int BarScale = 200;

        public bool exportFieldComponents = false;
        public bool showMarkers = true;
        public bool showLegend = true;
        public bool ShowXaxis = true;
        public bool ShowYaxis = true;
        public bool ShowZaxis = true;
        public bool ShowTotal = true;
        /// <summary>
        /// Both strings are written and read back as plain text, so neither may contain a tab,
        /// which would split the field and shift every later one.
        /// </summary>
        public string FFTWindowSetting = "None (rectangular)";
        public string ScaleMaskSetting = "Linear";
        public bool RemoveDCoffset = false;
        #endregion

        #region functions

         #region savefile
        /// <summary>
        /// Returns -1 when the save dialog is cancelled, 0 after the whole file is written, and 1
        /// when any step throws. "EXTERNAL" asks the user for a path; any other mode writes
        /// ELFsettings.dat in the working directory.
        /// </summary>
        public int SaveToFile(string mode)
        {
            System.IO.StreamWriter settingsFile = null;
            try
            {
                if (mode == "EXTERNAL")
                {
                    System.Windows.Forms.SaveFileDialog FD = new System.Windows.Forms.SaveFileDialog();

                    FD.FileName = "ExpoM-ELF application settings.dat";
                    FD.AddExtension = true;
                    FD.DefaultExt = ".dat";
                    FD.Filter = "ExpoM-ELF application settings|*.dat";
                    FD.Title = "Save ExpoM-ELF application settings";

                    if (FD.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                        return (-1);
                    settingsFile = new System.IO.StreamWriter(FD.FileName);

                }
                else
                {
                    // The file is opened for reading first, so when ELFsettings.dat does not exist
                    // yet the constructor throws and the save returns 1 without creating it.
                    // SaveDefaultFile creates the file without this step.
                    System.IO.StreamReader reader = new System.IO.StreamReader("ELFsettings.dat");
                    reader.ReadToEnd();
                    reader.Close();
                    settingsFile = new System.IO.StreamWriter("ELFsettings.dat");
                }
               
                for (int i = 0; i < NofFreqs; i++)
                {
                    // The colour bytes are written as raw characters ahead of the first tab, so a
                    // value of 9, the tab, is moved to 10 before writing and never reaches the file as 9.
                    if (channels_r[i] == 9)
                        channels_r[i] = 10;
                    if (channels_g[i] == 9)
                        channels_g[i] = 10;
                    if (channels_b[i] == 9)
                        channels_b[i] = 10;

                    // Each component goes out as one character whose code is the value, so 220
                    // becomes the character with code 220. StreamWriter's default UTF-8 encoding
                    // and the reader's decoding keep one character per value, so init_fromFile can
                    // read them back with str[3 * i].
                    settingsFile.Write((char)channels_r[i]);
                    settingsFile.Write((char)channels_g[i]);
                    settingsFile.Write((char)channels_b[i]);
                }

                // This tab ends the colour block, which init_fromFile takes as field 0 and
                // ignores; the count after it becomes field 1.
                settingsFile.Write("\t");
                settingsFile.Write(NofFreqs.ToString());

                for (int i = 0; i < NofFreqs; i++)
                {
                    settingsFile.Write("\t");
                    settingsFile.Write(FreqNames[i]);
                }
                for (int i = 0; i < NofFreqs; i++)
                {
                    settingsFile.Write("\t");
                    settingsFile.Write(FrequenciesLow[i].ToString());
                }
                for (int i = 0; i < NofFreqs; i++)
                {
                    settingsFile.Write("\t");
                    settingsFile.Write(FrequenciesHi[i].ToString());
                }

                // This tab leaves an empty field. init_fromFile splits with RemoveEmptyEntries,
                // which drops it, so the layout loads the same as SaveDefaultFile, which writes no
                // such field.
                settingsFile.Write("\t");

                //Not in use currently: reserved for marker path
                settingsFile.Write("\t");
                settingsFile.Write("1");

                //Volume and raw data flag
                settingsFile.Write("\t");
                // Like the "1" before it, this field only holds a position; init_fromFile skips
                // both with j += 2.
                settingsFile.Write("X");
                settingsFile.Write("\t");
                // These two flags use "1" for true and "X" for false; the loader treats any text
                // other than "1" as false.
                if (saveRAW)
                    settingsFile.Write("1");
                else
                    settingsFile.Write("X");

                settingsFile.Write("\t");
                if(TempComp)
                    settingsFile.Write("1");
                else
                    settingsFile.Write("X");

                settingsFile.Write("\t");
                // The format item {000} is index 0 with no format string, so a threshold of 5 is
                // written as "5", not "005". Convert.ToInt32 reads either form, including the
                // "000" written by SaveDefaultFile.
                settingsFile.Write(String.Format("{000}", GPSthreshold));

                //bar length parameters
                settingsFile.Write("\t");
                // As above, {000000} writes 50 as "50", with no padding.
                settingsFile.Write(String.Format("{000000}", BarSideLength));
                settingsFile.Write("\t");
                settingsFile.Write(String.Format("{000000}", BarScale));


                settingsFile.Write("\t");
                // The band flags are stored as fixed four-letter tokens; init_fromFile tests only
                // for "LFMF" and "MFHF" and reads any other text as false.
                if (add_LFband_to_MFmeas)
                    settingsFile.Write("LFMF");
                else
                    settingsFile.Write("LFLF");

                settingsFile.Write("\t");
                if (add_MFband_to_HFmeas)
                    settingsFile.Write("MFHF");
                else
                    settingsFile.Write("MFMF");

                // bool.ToString gives "True" or "False", which Convert.ToBoolean parses back.
                // These trailing fields are absent from the shorter layout that init_fromFile also
                // accepts.
                settingsFile.Write("\t" + exportFieldComponents.ToString());
                settingsFile.Write("\t" + showMarkers.ToString());
                settingsFile.Write("\t" + showLegend.ToString());
                settingsFile.Write("\t" + ShowXaxis.ToString());
                settingsFile.Write("\t" + ShowYaxis.ToString());
                settingsFile.Write("\t" + ShowZaxis.ToString());
                settingsFile.Write("\t" + ShowTotal.ToString());
                settingsFile.Write("\t" + FFTWindowSetting);
                settingsFile.Write("\t" + ScaleMaskSetting);

                settingsFile.Write("\t" + RemoveDCoffset.ToString());
                settingsFile.Close();
                return (0);
            }
            catch (System.Exception)
            {
                // The file is released even when writing failed part way.
                if (settingsFile != null)
                    settingsFile.Close();
                return (1);
            }
        }

        /// <summary>
        /// Writes the built-in defaults for five channels from a fresh object, leaving this
        /// object's fields untouched. No exception is caught here, so a failure to open or write
        /// reaches the caller. None of the first five default colour values is 9, so the tab
        /// substitution done in SaveToFile is not needed here.
        /// </summary>
        public void SaveDefaultFile()
        {
            //generate in-memory settings
            ELFUtilityApplicationSettings defaultsettings = new ELFUtilityApplicationSettings();
            defaultsettings.initColors_default();
            defaultsettings.initFrequencies_default();
            defaultsettings.initFreqNames_default();
            //save it
            System.IO.StreamWriter settingsFile = new System.IO.StreamWriter("ELFsettings.dat");
            for (int i = 0; i < defaultsettings.NofFreqs; i++)
            {
                settingsFile.Write((char)defaultsettings.channels_r[i]);
                settingsFile.Write((char)defaultsettings.channels_g[i]);
                settingsFile.Write((char)defaultsettings.channels_b[i]);
            }

            settingsFile.Write("\t");
            settingsFile.Write(defaultsettings.NofFreqs.ToString());

            for (int i = 0; i < defaultsettings.NofFreqs; i++)
            {
                settingsFile.Write("\t");
                settingsFile.Write(defaultsettings.FreqNames[i]);
            }
            for (int i = 0; i < defaultsettings.NofFreqs; i++)
            {
                settingsFile.Write("\t");
                settingsFile.Write(defaultsettings.FrequenciesLow[i].ToString());
            }
            for (int i = 0; i < defaultsettings.NofFreqs; i++)
            {
                settingsFile.Write("\t");
                settingsFile.Write(defaultsettings.FrequenciesHi[i].ToString());
            }

            settingsFile.Write("\t1");   //path for markers
            settingsFile.Write("\tX");  // Volume
            settingsFile.Write("\tX");  // save raw

            settingsFile.Write("\t1");  // use temp comp file
            settingsFile.Write("\t000"); // GPS threshold
            settingsFile.Write("\t000050"); //left side of demand bar
            // Loading this file sets BarScale to 100, not the field's initial 200.
            settingsFile.Write("\t000100"); //scale
            settingsFile.Write("\tLFLF");   // use LF band
            settingsFile.Write("\tMFMF");    // use MF band

            settingsFile.Write("\t" + false.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\t" + true.ToString());
            settingsFile.Write("\tNone (rectangular)");
            settingsFile.Write("\tLinear");
            settingsFile.Write("\t" + false.ToString());

            settingsFile.Close();

        }


        #endregion
        #region loadfile
        /// <summary>
        /// Initializes Settings Form from settings file
        /// </summary>
        /// <returns>0 = ok, 1 = sanity check failed, 2 = other exception, -3 = abort</returns>
        public int init_fromFile(string mode)
        {
            // An exception lands in the catch and returns 2. Causes include a missing file, too
            // few fields for the stored count, or text that will not parse. Any field assigned
            // before the failure keeps its new value.
            try
            {
                System.IO.StreamReader settingsFile=null;
               
                if (mode == "EXTERNAL")
                {
                    System.Windows.Forms.OpenFileDialog FD = new System.Windows.Forms.OpenFileDialog();

                    FD.Filter = "ExpoM-ELF application settings|*.dat";
                    FD.Title = "Load ExpoM-ELF application settings";

                    System.Windows.Forms.DialogResult dr = FD.ShowDialog();

                    if (dr == System.Windows.Forms.DialogResult.Cancel)
                        return (-3);
                    else if (dr == System.Windows.Forms.DialogResult.OK)
                        settingsFile = new System.IO.StreamReader(FD.FileName);
                }
                else
                {
                    settingsFile = new System.IO.StreamReader("ELFsettings.dat");
                }
                string str = settingsFile.ReadToEnd();
                settingsFile.Close();

                //sanity check
                if (str.Length >= 10)
                {
                    // A file shorter than 10 characters returns 1 and changes nothing. Longer
                    // files are split on tabs with empty fields dropped: field 0 is the colour
                    // block, field 1 the count, field 2 the first name.
                    char[] splitter = { '\t' };
                    string[] substrings = str.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

                    // The count is taken before any list is refilled, and every later loop trusts
                    // it; a count larger than the stored fields runs past the array and returns 2.
                    NofFreqs = Convert.ToInt32(substrings[1]);

                    channels_r.Clear();
                    channels_g.Clear();
                    channels_b.Clear();

                    for (int i = 0; i < NofFreqs; i++)
                    {
                        // Colours are read from the start of the raw text, three characters per
                        // channel: channel 1 uses str[3], str[4] and str[5].
                        channels_r.Add((int)str[3 * i]);
                        channels_g.Add((int)str[3 * i + 1]);
                        channels_b.Add((int)str[3 * i + 2]);
                    }

                    // j walks the fields from the first name: with 5 channels, names are fields 2
                    // to 6, lower limits 7 to 11 and upper limits 12 to 16.
                    int j = 2;

                    FreqNames.Clear();
                    for (int i = 0; i < NofFreqs; i++)
                    {
                        FreqNames.Add(substrings[j++]);
                    }


                    FrequenciesLow.Clear();
                    for (int i = 0; i < NofFreqs; i++)
                    {
                        FrequenciesLow.Add(Convert.ToDouble(substrings[j++]));
                    }

                    FrequenciesHi.Clear();
                    for (int i = 0; i < NofFreqs; i++)
                    {
                        FrequenciesHi.Add(Convert.ToDouble(substrings[j++]));
                    }

                    // Skips the marker-path and volume fields; with 5 channels j moves from 17 to
                    // 19, where the raw-data flag sits.
                    j += 2;

                    #region LoadFlags
                    if (substrings[j++] == "1")
                        saveRAW = true;
                    else
                        saveRAW = false;

                    if (substrings[j++] == "1")
                        TempComp = true;
                    else
                        TempComp = false;

                    GPSthreshold = Convert.ToInt32(substrings[j++]);

                    BarSideLength = Convert.ToInt32(substrings[j++]);
                    BarScale = Convert.ToInt32(substrings[j++]);

                    // A file that ends right after BarScale uses the shorter layout. The band and
                    // export flags fall back to false, while the display flags and strings below
                    // keep whatever this object already held.
                    if (substrings.Length == j)
                    {
                        add_LFband_to_MFmeas = false;
                        add_MFband_to_HFmeas = false;
                        exportFieldComponents = false;
                    }
                    else
                    {
                        if (substrings[j++] == "LFMF")
                            add_LFband_to_MFmeas = true;
                        else
                            add_LFband_to_MFmeas = false;

                        if (substrings[j++] == "MFHF")
                            add_MFband_to_HFmeas = true;
                        else
                            add_MFband_to_HFmeas = false;

                        // Convert.ToBoolean accepts "True" or "False" in any case; other text
                        // throws FormatException, which returns 2.
                        exportFieldComponents = Convert.ToBoolean(substrings[j++]);
                        showMarkers = Convert.ToBoolean(substrings[j++]);
                        showLegend = Convert.ToBoolean(substrings[j++]);
                        ShowXaxis = Convert.ToBoolean(substrings[j++]);
                        ShowYaxis = Convert.ToBoolean(substrings[j++]);
                        ShowZaxis = Convert.ToBoolean(substrings[j++]);

                        ShowTotal = Convert.ToBoolean(substrings[j++]);
                        FFTWindowSetting = substrings[j++];
                        ScaleMaskSetting = substrings[j++];
                        RemoveDCoffset = Convert.ToBoolean(substrings[j++]);
                    }
                    #endregion

                    // Each upper limit maps to a band: up to 1000 is LF, above 1000 up to 10000 is
                    // MF, and anything higher is HF, with each add_ flag lifting its band one
                    // step. So 51 gives LF, or MF with add_LFband_to_MFmeas; 5000 gives MF, or HF
                    // with add_MFband_to_HFmeas; 50000 gives HF.
                    MeasurementBand.Clear();

                    for (int i = 0; i < NofFreqs; i++)
                    {
                        if (FrequenciesHi[i] <= 1000)
                        {
                            if (add_LFband_to_MFmeas)
                                MeasurementBand.Add(BAND_MF);
                            else
                                MeasurementBand.Add(BAND_LF);
                        }
                        else if (FrequenciesHi[i] > 1000 && FrequenciesHi[i] <= 10000)
                        {
                            if(add_MFband_to_HFmeas)
                                MeasurementBand.Add(BAND_HF);
                            else
                                MeasurementBand.Add(BAND_MF);
                        }
                        else if (FrequenciesHi[i] > 10000 && FrequenciesHi[i] <= 100000)
                        {
                            MeasurementBand.Add(BAND_HF);
                        }
                        else
                        {
                            // Limits above 100000 also get HF, as does a NaN limit, which fails
                            // every comparison above.
                            MeasurementBand.Add(BAND_HF);
                        }
                    }

                    return (0);
                }
                else
                    return (1);

            }
            catch (System.Exception)
            {
                return (2);
            }

        }
        #endregion
        /// <summary>
        /// Names for the five default channels, in the same order as the limits set by
        /// initFrequencies_default.
        /// </summary>
        public void initFreqNames_default()
        {
            FreqNames.Clear();
            FreqNames.Add("Railway 16Hz");
            FreqNames.Add("Mains 50Hz");
            FreqNames.Add("H2");
            FreqNames.Add("H3");
            FreqNames.Add("H12");
        }

        /// <summary>
        /// Only FrequenciesLow is cleared; FrequenciesHi and MeasurementBand are appended to, so on
        /// a new object, as in SaveDefaultFile, all three end with these five entries. Every
        /// default upper limit is at most 1000, so each channel is LF, which matches what
        /// init_fromFile derives with both add_ flags off.
        /// </summary>
        public void initFrequencies_default()
        {
            FrequenciesLow.Clear();
            FrequenciesLow.Add(16); FrequenciesHi.Add(17); MeasurementBand.Add(BAND_LF);
            FrequenciesLow.Add(49); FrequenciesHi.Add(51); MeasurementBand.Add(BAND_LF);
            FrequenciesLow.Add(99); FrequenciesHi.Add(101); MeasurementBand.Add(BAND_LF);
            FrequenciesLow.Add(149); FrequenciesHi.Add(151); MeasurementBand.Add(BAND_LF);
            FrequenciesLow.Add(599); FrequenciesHi.Add(601); MeasurementBand.Add(BAND_LF);
        }

        /// <summary>
        /// Refills the colour lists for NofFreqs channels, wrapping through the default tables with
        /// modulo: with NofFreqs 20, channels 18 and 19 reuse entries 0 and 1.
        /// </summary>
        public void initColors_default()
        {
            channels_r.Clear();
            channels_g.Clear();
            channels_b.Clear();

            for (int i = 0; i < NofFreqs; i++)
            {
                channels_r.Add(channel_r_defaults[i % channel_r_defaults.Length]);
                channels_g.Add(channel_g_defaults[i % channel_g_defaults.Length]);
                channels_b.Add(channel_b_defaults[i % channel_b_defaults.Length]);
            }
        }

        /// <summary>
        /// Returns -1 when NofFreqs is below 1. Otherwise index must be below the count of every
        /// list, MeasurementBand included, or RemoveAt throws ArgumentOutOfRangeException out of
        /// this method.
        /// </summary>
        public int removeEntry(int index)
        {
            if (NofFreqs < 1)
                return (-1);

            channels_r.RemoveAt(index);
            channels_g.RemoveAt(index);
            channels_b.RemoveAt(index);
            FreqNames.RemoveAt(index);
            FrequenciesLow.RemoveAt(index);
            FrequenciesHi.RemoveAt(index);
            MeasurementBand.RemoveAt(index);
            NofFreqs--;
            return (0);
        }
        #endregion
    }
}
