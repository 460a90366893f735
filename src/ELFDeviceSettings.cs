/*
 * Holds device measurement settings and keeps them in a text file chosen through a file dialog.
 * The file holds label, tab and value lines and ends with END. saveToFile writes the eight
 * settings in a fixed order. LoadFromFile takes the labels in any order, overwrites each field it
 * finds and stops at END. Both return 0 on success and a negative code otherwise.
 */
using System;




using System.Windows.Forms;


namespace MagnetometerViewer
{
    class ELFDeviceSettings
    {
        public bool LF_Band_Enabled = true;
        public bool MF_Band_Enabled;
        public bool HF_Band_Enabled;
        public bool HB_Band_Enabled;
        public bool GPS_Enabled;
        public bool WiFi_Enabled;
        public bool IMU_Enabled = true;
        /// <summary>
        /// Saved with one decimal, so 2.56 is reloaded as 2.6.
        /// </summary>
        public double meas_interval = 4;

        public int saveToFile()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = ".eelf";
            sfd.FileName = "ELF-DeviceSettings.eelf";
            if (sfd.ShowDialog() == DialogResult.Cancel)
                return -1;
            System.IO.StreamWriter sw = new System.IO.StreamWriter(sfd.OpenFile());
            sw.Write("LF_BAND_EN:\t"+LF_Band_Enabled.ToString()+"\n");
            sw.Write("MF_BAND_EN:\t"+MF_Band_Enabled.ToString()+"\n");
            sw.Write("HF_BAND_EN:\t" + HF_Band_Enabled.ToString() + "\n");
            sw.Write("HB_BAND_EN:\t" + HB_Band_Enabled.ToString() + "\n");
            sw.Write("GPS_EN:\t" + GPS_Enabled.ToString() + "\n");
            sw.Write("WiFI_EN:\t" + WiFi_Enabled.ToString() + "\n");
            sw.Write("IMU_EN:\t" + IMU_Enabled.ToString() + "\n");
            // F1 with the invariant culture always writes a decimal point, whatever the system
            // settings.
            sw.Write("INTERVAL:\t" + meas_interval.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "\n");
            // LoadFromFile returns 0 only on reaching this END line, so it must stay last.
            sw.Write("END");
            sw.Close();
            return 0;
        }

        public int LoadFromFile()
        {

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "ExpoM-ELF Device Settings File|*.eelf";
            ofd.Title = "Please choose a Device Settings File";
            DialogResult dialogResult = ofd.ShowDialog();

            // A cancelled dialog returns -1 before anything is read.
            if (dialogResult != DialogResult.OK)
                return -1;



            String dataText = null;

            try
            {
                if (dialogResult == DialogResult.OK)
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(ofd.FileName);
                    dataText = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception exc)
            {
                // A file that cannot be opened or read returns -2.
                return -2;
            }

            char[] splitChar = { '\r', '\n' };
            char[] splitChar2 = { '\t' };
            // Splitting on both \r and \n and dropping empty entries accepts either line ending
            // and skips blank lines.
            String[] lineData = dataText.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);

            // Fewer than eight lines, as in an empty file, returns -3; a saved file has eight
            // setting lines plus END.
            if (lineData.Length < 8)
                return -3;



            // Only the first label is checked here; a mismatch shows a message and returns -4.
            if (!(lineData[0].StartsWith("LF_BAND_EN:")))
            {
                MessageBox.Show("The selected file is invalid");
                return -4;
            }



            for (int i = 0; i < lineData.Length; i++)
            {
                // The label lands in tempData[0] and the value in tempData[1]. A known label
                // without a value, or a value that does not convert, throws out of this method
                // with earlier fields already changed.
                String[] tempData = lineData[i].Split(splitChar2, StringSplitOptions.RemoveEmptyEntries);
                // Labels must match saveToFile exactly, including "WiFI_EN:"; unknown labels are
                // skipped and a repeated label overwrites the earlier value.
                switch (tempData[0])
                {
                    case "LF_BAND_EN:":
                        LF_Band_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "MF_BAND_EN:":
                        MF_Band_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "HF_BAND_EN:":
                        HF_Band_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "HB_BAND_EN:":
                        HB_Band_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "GPS_EN:":
                        GPS_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "WiFI_EN:":
                        WiFi_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "IMU_EN:":
                        IMU_Enabled = System.Convert.ToBoolean(tempData[1]);
                        break;
                    case "INTERVAL:":
                        // F1 has no group separator, so a comma is the decimal separator of a
                        // file saved under a culture that writes one, and is read as a point.
                        meas_interval = System.Convert.ToDouble(tempData[1].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "END":
                        return 0;
                    default:
                        break;
                }



            }
            // A file without an END line returns -5, though the fields read keep their new values.
            return -5;
        }

    }
}
