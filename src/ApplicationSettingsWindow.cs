/*
 * Edits the application settings held in currentValues and writes them back to the "LOCAL"
 * settings file when the form closes. On Load the local file is read, and defaults are written
 * first if it can't be read. update_BandList then rebuilds the list view from the settings'
 * parallel band lists, and updateCheckBoxesAndSliders pushes the stored values into the controls.
 * The slider and checkbox handlers write their values straight into currentValues, and the three
 * advanced checkboxes also save and reload the local file at once. Import and export go through
 * "EXTERNAL", and a successful import is copied into the local file.
 */
using System;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    public partial class ApplicationSettingsWindow : Form
    {

        /// <summary>
        /// externalSettings must be an ELFUtilityApplicationSettings instance, because the explicit
        /// cast throws InvalidCastException for any other type. The Load path later reads its
        /// display fields.
        /// </summary>
        public ApplicationSettingsWindow(object externalSettings, MainWindow parentWindow)
        {
            // This must run before anything else touches the controls, since it creates every
            // control and wires every event handler.
            InitializeComponent();

            // This replaces the instance from the field initializer with the caller's object,
            // which holds the display settings copied in updateCheckBoxesAndSliders.
            externalValues = (ELFUtilityApplicationSettings)externalSettings;
            mainWinRef = parentWindow;                       
        }


        //constant to describe the frequency band of the measurement
        private const int BAND_LF = 1;
        /// <summary>
        /// These are the codes stored per band in MeasurementBand. assignBand only yields 1 to 3,
        /// while update_BandList shows code 0 or any unknown value under its default "LF/High-B"
        /// label.
        /// </summary>
        private const int BAND_MF = 2;
        private const int BAND_HF = 3;
        private const int BAND_HALL = 0;

        // settings type object which is to be populated
        private ELFUtilityApplicationSettings externalValues = new ELFUtilityApplicationSettings();
        /// <summary>
        /// This is the working copy that every handler edits and that the closing handler saves.
        /// </summary>
        private ELFUtilityApplicationSettings currentValues = new ELFUtilityApplicationSettings();
        private MainWindow mainWinRef;

        // load from default settings file
        private void ApplicationSettingsWindow_Load(object sender, EventArgs e)
        {
            // A nonzero status is treated as a failed read, so defaults are written and then read
            // back. The status of the second read is not checked.
            if (currentValues.init_fromFile("LOCAL") != 0)
            {
                currentValues.SaveDefaultFile();
                currentValues.init_fromFile("LOCAL");
            }

            // The band list is built before the controls are set, because the advanced checkbox
            // handlers that may fire during that step call update_BandList themselves.
            update_BandList();
            updateCheckBoxesAndSliders(sender,e);
            
           
            return;
        }

       private void updateCheckBoxesAndSliders(object sender, EventArgs e){
                   
             // Changing Checked here from its designer default of false raises CheckedChanged.
             // That handler saves and reloads "LOCAL" before the display fields below are copied
             // in.
             LFtoMFbox.Checked = currentValues.add_LFband_to_MFmeas;
             MFtoHFbox.Checked = currentValues.add_MFband_to_HFmeas;
             // once it has been found to be ON make it visible
             checkBoxFieldComponentsExport.Checked = currentValues.exportFieldComponents;
             // The advanced checkboxes are hidden by the designer, so they are shown here only
             // when one of their options is already on. Otherwise advancedSettingsMenuItem_Click
             // toggles them.
             if (currentValues.add_LFband_to_MFmeas == true ||
                 currentValues.add_MFband_to_HFmeas == true ||
                 currentValues.exportFieldComponents == true)
             {
                 LFtoMFbox.Visible = true;
                 MFtoHFbox.Visible = true;
                 checkBoxFieldComponentsExport.Visible = true;
             }

             if (currentValues.GPSthreshold == 0)
             {
                 // Unchecking a box that is already unchecked raises no CheckedChanged, so the
                 // threshold controls are hidden explicitly here.
                 IgnoreIanncurateCheckBox.Checked = false;
                 ThresholdSlider.Visible = false;
                 ThesholdLabel.Visible = false;
                 thresholdNumLabel.Visible = false;
             }
             else
             {
                 // Checking the box raises IgnoreIanncurateCheckBox_CheckedChanged, which makes
                 // the slider and labels visible.
                 IgnoreIanncurateCheckBox.Checked = true;
                 ThresholdSlider.Enabled = true;
                 ThesholdLabel.Enabled = true;
                 // GPSthreshold must lie within 0..100, the slider's Minimum and Maximum, or
                 // TrackBar.Value throws ArgumentOutOfRangeException.
                 ThresholdSlider.Value = currentValues.GPSthreshold;

                 // Setting Value from code doesn't raise Scroll, so the handler is called directly
                 // to refresh the label and store the value.
                 ThresholdSlider_Scroll(sender, e); // hack to get post-conditions
             }

             // Integer division maps metres to slider steps, so 500 gives 100 and 502 also gives
             // 100. The handler then writes 500 back. A stored length above 500 exceeds Maximum
             // and throws.
             BarSizeSlider.Value = currentValues.BarSideLength / 5;
             BarSizeSlider_Scroll(sender, e);
             // This inverts the mapping in BarScaleSlider_Scroll, where scale = round(0.02 *
             // v^1.85) * 10, so v = (5 * scale)^(1/1.85). For example, slider 50 gives 280 m, and
             // 5 * 280 = 1400, whose 1.85th root is about 50.2, which rounds back to 50.
             BarScaleSlider.Value = (int)Math.Round(Math.Pow(5 * currentValues.BarScale, 1 / 1.85));
             BarScaleSlider_Scroll(sender, e);

             // The display settings are taken from the caller's object, so the save on close
             // writes the caller's values instead of whatever the local file held. This also runs
             // after an import, so those imported fields are overwritten here.
             currentValues.showMarkers = externalValues.showMarkers;
             currentValues.showLegend = externalValues.showLegend;
             currentValues.ShowXaxis = externalValues.ShowXaxis;
             currentValues.ShowYaxis = externalValues.ShowYaxis;
             currentValues.ShowZaxis = externalValues.ShowZaxis;
             currentValues.ShowTotal = externalValues.ShowTotal;
             currentValues.FFTWindowSetting = externalValues.FFTWindowSetting;

             currentValues.ScaleMaskSetting = externalValues.ScaleMaskSetting;
             currentValues.RemoveDCoffset = externalValues.RemoveDCoffset;
                    
            }

       private void IgnoreIanncurateCheckBox_CheckedChanged(object sender, EventArgs e){
              
             // Unchecking sets the threshold to 0, which stands for keeping all samples. Checking
             // again takes the threshold the slider shows in place of that 0.
             if (IgnoreIanncurateCheckBox.Checked == false)
             {
                 currentValues.GPSthreshold = 0;
                 ThesholdLabel.Visible = false;
                 thresholdNumLabel.Visible = false;
                 ThresholdSlider.Visible = false;
             }
             else
             {
                 ThesholdLabel.Visible = true;
                 thresholdNumLabel.Visible = true;
                 ThresholdSlider.Visible = true;
                 // A threshold of 0 here means the box was just checked from the keep-all state.
                 // The slider position is then adopted. If the slider itself sits at 0, the
                 // threshold stays 0 and the next Load shows the box unchecked.
                 if (currentValues.GPSthreshold == 0)
                     ThresholdSlider_Scroll(sender, e);
             }
            
        }


        //event handler to update the label displaying the threshold
           private void ThresholdSlider_Scroll(object sender, EventArgs e){
            
             // Every slider change is stored immediately and persisted only when the form closes.
             currentValues.GPSthreshold = ThresholdSlider.Value;
             string mapMode = "";
             int sliderval = ThresholdSlider.Value;
             // The label bands are 0 for keep all, 1–19 for discard worst, 20–59 for good only and
             // 60–100 for best only. For example, 35 shows "35 (good only)".
             if (sliderval == 0) { mapMode = " (keep all)"; }
             else if (sliderval > 0 && sliderval < 20) { mapMode = " (discard worst)"; }
             else if (sliderval >= 20 && sliderval < 60) { mapMode = " (good only)"; }
             else if (sliderval >= 60) { mapMode = " (best only)"; }
             thresholdNumLabel.Text = currentValues.GPSthreshold.ToString() + mapMode;
             
        }

              
        private void BarSizeSlider_Scroll(object sender, EventArgs e){
              // Each step is 5 m, so slider 0..100 gives 0..500 m. For example, 40 gives "200 x
              // 200 m".
              currentValues.BarSideLength = 5 * BarSizeSlider.Value;
              BarSizeLabel.Text = currentValues.BarSideLength.ToString() + " x " + currentValues.BarSideLength.ToString() + " m";

                }

        

        private void BarScaleSlider_Scroll(object sender, EventArgs e){
               // exponential mapping of the slider position, in steps of ten metres
              int scalevalue = (int)(Math.Round(0.02 * Math.Pow(BarScaleSlider.Value, 1.85))) * 10;          
              BarScaleLabel.Text = "1 uT = " + scalevalue.ToString() + " m";
              currentValues.BarScale = scalevalue;

          }
                      
        //update the external settings on closing
        private void ApplicationSettingsWindow_IsClosing(object sender, EventArgs e){
        
               // apply new settings
               currentValues.SaveToFile("LOCAL");
           }

        // update the BandList if entry is changed
        private void update_BandList()
        {
            // Clear info
            listView1.Items.Clear();
            // The method runs after every edit, so columns are added only on the first call to
            // avoid duplicates.
            listView1.View = View.Details;
            if (listView1.Columns.Count == 0)
            {
                listView1.Columns.Add("Name", 110, HorizontalAlignment.Left);
                listView1.Columns.Add("Freq. start", 60, HorizontalAlignment.Left);
                listView1.Columns.Add("Freq. stop", 60, HorizontalAlignment.Left);
                listView1.Columns.Add("Band", 65, HorizontalAlignment.Left);
            }

            // Add info to ListBox
            for (int i = 0; i < currentValues.NofFreqs; i++)
            {
                // FrequenciesHi, FrequenciesLow, MeasurementBand and FreqNames must each hold at
                // least NofFreqs entries. Row i of the list view then matches index i of those
                // lists, which Remove and Edit rely on.
                double hi = currentValues.FrequenciesHi[i];
                double low = currentValues.FrequenciesLow[i];

                string freqBand;
                switch (currentValues.MeasurementBand[i])
                {
                    case BAND_LF:
                        freqBand = "LF/High-B"; break;
                    case BAND_MF:
                        freqBand = "MF"; break;
                    case BAND_HF:
                        freqBand = "HF"; break;
                    default:
                        freqBand = "LF/High-B"; break;
                }
                
                

                ListViewItem listViewItem = new ListViewItem(currentValues.FreqNames[i]);
                listViewItem.SubItems.Add(low.ToString());
                listViewItem.SubItems.Add(hi.ToString());
                listViewItem.SubItems.Add(freqBand);
                listViewItem.ForeColor = currentValues.getColor(i);
                listView1.Items.Add(listViewItem);

                // With MultiSelect off, each selection replaces the previous one, so after any
                // refresh only the last band stays selected.
                listView1.Items[i].Selected = true;
            }
        }

        // event handler for adding new band
        private void AddFreqButton_Click(object sender, EventArgs e)
        {
            // Error checking
            double freqStart = 0;
            double FreqEnd = 0;
            try
            {
                // SelectedIndex 0 ("Hz") gives a factor of 1 and 1 ("kHz") gives 1000, so "2.5" in
                // kHz becomes 2500 Hz. An index of -1 gives a factor of 0.001. Text that can't be
                // parsed throws and is caught below.
                freqStart = Convert.ToDouble(StartFreqBox.Text) * Math.Pow(1000, DropdownHz.SelectedIndex);
                FreqEnd = Convert.ToDouble(StopFreqBox.Text) * Math.Pow(1000, DropdownHz.SelectedIndex);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid number for start and stop frequency");
                return;
            }

            string FreqName = NameTextBox.Text;
            // no checking for name type

            if (freqStart > (100 * 1000) || freqStart < (0 * 1000))
            {
                MessageBox.Show("Lower Frequency is out of the ExpoM-ELF measurement range");
                return;
            }
            if (FreqEnd > (100 * 1000) || FreqEnd < (0 * 1000))
            {
                MessageBox.Show("Upper Frequency is out of the ExpoM-ELF measurement range");
                return;
            }
            if (freqStart > FreqEnd)
            {
                MessageBox.Show("Error: lower frequency is higher than upper frequency");
                return;
            }
        

            // Check whether this frequency bracket is already in the list
            for (int i = 0; i < currentValues.NofFreqs; i++)
            {
                // Only an exact match of both bounds counts as a duplicate, so overlapping bands
                // and repeated names are accepted.
                if ((freqStart == currentValues.FrequenciesLow[i])
                    && (FreqEnd == currentValues.FrequenciesHi[i]))
                {
                    MessageBox.Show("This Frequency band is already in the list");
                    return;
                }
            }
            if (FreqName == "")
            {
                MessageBox.Show("Please add a name for this frequency");
                return;
            }

            // Now add the new data
            currentValues.FreqNames.Add(FreqName);
            // The parallel lists are appended in the same order. NofFreqs is raised only after all
            // of them grow, so it keeps matching their length.
            currentValues.FrequenciesLow.Add(freqStart);
            currentValues.FrequenciesHi.Add(FreqEnd);
            int meas_band = assignBand(FreqEnd, currentValues);
            currentValues.MeasurementBand.Add(meas_band);

            // apply standard color
            currentValues.channels_r.Add(currentValues.channel_r_defaults[currentValues.NofFreqs%currentValues.channel_r_defaults.Length]);
            // The colour index is NofFreqs before the increment, wrapped by the table length. For
            // example, with 3 bands present, the new band takes default entry 3 modulo the length.
            currentValues.channels_g.Add(currentValues.channel_g_defaults[currentValues.NofFreqs % currentValues.channel_g_defaults.Length]);
            currentValues.channels_b.Add(currentValues.channel_b_defaults[currentValues.NofFreqs % currentValues.channel_b_defaults.Length]);


            // update current values;
            currentValues.NofFreqs += 1;
        
                      

            // Update BandList
            update_BandList();
        }

        // measurement band selection
        private int assignBand(double freq_hi, ELFUtilityApplicationSettings settings)
        {
            // Only the upper bound is used. With no flags set, 50 Hz gives LF, 5000 Hz gives MF
            // and 20000 Hz gives HF. Exactly 1000 stays LF, or MF with the LF flag, and exactly
            // 10000 stays MF, or HF with the MF flag. Above 10000 is always HF.
            int meas_band = BAND_LF;

            // overrride LF band FLAG
            if (settings.add_LFband_to_MFmeas == true) { meas_band = BAND_MF; }

            if (freq_hi > 1 * 1000)
            {
                meas_band = BAND_MF;
                // overrride MF-in-HF band FLAG
                if (settings.add_MFband_to_HFmeas == true) { meas_band = BAND_HF; }
            }
            if (freq_hi > 10 * 1000) { meas_band = BAND_HF; }

            return meas_band;
        }

        private void RemoveFreqButton_Click(object sender, EventArgs e)
        {
            // Do not remove last entry
            if (listView1.Items.Count == 1)
            {
                MessageBox.Show("Cannot remove last item");
                return;
            }

            // Error checking: only one entry can be selected
            if (listView1.SelectedIndices.Count != 1)
            {
                MessageBox.Show("Please select a row from the list");
                return;
            }

            // The list view index equals the settings index because update_BandList adds rows in
            // list order.
            int selectedFreqIndex = listView1.SelectedIndices[0];

            currentValues.removeEntry(selectedFreqIndex);
            
            // Update BandList
            update_BandList();
        }


        private void EditFreqButon_Click(object sender, EventArgs e)
        {
            // Error checking: only one entry can be selected
            if (listView1.SelectedIndices.Count != 1)
            {
                
                // Unlike Remove, this returns without any message.
                return;
            }

            int selectedFreqIndex = listView1.SelectedIndices[0];

            // open the band settings window
            BandSettingsWindow BandWin = new BandSettingsWindow();

            // pass on current values
            BandWin.SettingBandName = currentValues.FreqNames[selectedFreqIndex];
            BandWin.SettingFreqLow = currentValues.FrequenciesLow[selectedFreqIndex];
            BandWin.SettingFreqHi = currentValues.FrequenciesHi[selectedFreqIndex];
            BandWin.SettingColor = currentValues.getColor(selectedFreqIndex);

            // ShowDialog blocks until the band window closes, and saveData then decides whether
            // its values are copied back.
            BandWin.ShowDialog();

            if (BandWin.saveData)
            {
                //save the data if ESC was not pressed
                currentValues.FreqNames[selectedFreqIndex] = BandWin.SettingBandName;
                currentValues.FrequenciesLow[selectedFreqIndex] = BandWin.SettingFreqLow;
                currentValues.FrequenciesHi[selectedFreqIndex] = BandWin.SettingFreqHi;
                // The band code is recomputed from the new upper bound using the current override
                // flags.
                currentValues.MeasurementBand[selectedFreqIndex] = assignBand(BandWin.SettingFreqHi, currentValues);
                currentValues.setColor(selectedFreqIndex, (BandWin.SettingColor));

                // update Bandslist
                update_BandList();
            }
        }

        private void advancedSettingsMenuItem_Click(object sender, EventArgs e)
        {
            // The three boxes start with the same visibility and are always toggled together, so
            // they stay in step.
            LFtoMFbox.Visible = !LFtoMFbox.Visible;
            MFtoHFbox.Visible = !MFtoHFbox.Visible;
            checkBoxFieldComponentsExport.Visible = !checkBoxFieldComponentsExport.Visible;
        }

        private void LFtoMFbox_CheckedChanged(object sender, EventArgs e)
        {
               // Saving and reloading makes the flag persist at once. Existing MeasurementBand
               // codes are not recomputed here; the flag affects bands added or edited afterwards,
               // and the list is simply redrawn from the reload.
               currentValues.add_LFband_to_MFmeas = LFtoMFbox.Checked;
               currentValues.SaveToFile("LOCAL");
               currentValues.init_fromFile("LOCAL"); // reload settings
               update_BandList();
        }



        private void MFtoHFbox_CheckedChanged(object sender, EventArgs e)
        {
               currentValues.add_MFband_to_HFmeas = MFtoHFbox.Checked;
               currentValues.SaveToFile("LOCAL");
               currentValues.init_fromFile("LOCAL"); // reload settings
               update_BandList();
        }

        

        private void checkBoxRMScomponents_CheckedChanged(object sender, EventArgs e)
        {
              // This flag is persisted immediately, like the band override flags. No list refresh
              // is needed because it doesn't change the bands.
              currentValues.exportFieldComponents = checkBoxFieldComponentsExport.Checked;
              currentValues.SaveToFile("LOCAL");
              currentValues.init_fromFile("LOCAL");
        }

        /// <summary>
        /// The export includes every edit made so far in this dialog, including ones not yet saved
        /// locally.
        /// </summary>
        private void ExportSettingsButton_Click(object sender, EventArgs e)
        {
            // save to external file
            currentValues.SaveToFile("EXTERNAL");
        }

        private void ImportSettingsButton_Click(object sender, EventArgs e)
        {
            // init from external File
            int appstatus = currentValues.init_fromFile("EXTERNAL");
            // A status of -3 ends the import here with no message and nothing saved.
            if (appstatus == -3) { return; }
            // On any other error, the local file is reloaded and the steps below still run, without the success message.
            if (appstatus != 0)
            {
                MessageBox.Show("error reading application settings file (error " + appstatus.ToString() +")");
                currentValues.init_fromFile("LOCAL");
            }

            // save to local
            currentValues.SaveToFile("LOCAL");
            currentValues.init_fromFile("LOCAL"); // reload settings
            update_BandList();
            // This refreshes the controls from the reloaded values, and it copies the caller's
            // display settings over the imported ones.
            updateCheckBoxesAndSliders(sender, e);

            // RESTART RELEVANT SIDE ENTITIES
            mainWinRef.ApplyMainWinSettings();

            if (appstatus == 0) MessageBox.Show("application settings imported successfully");

        }    
       
    }
}
