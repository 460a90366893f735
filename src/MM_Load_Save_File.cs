/*
 * Reads and writes ExpoM-ELF measurement data: a binary .mmm loader and a raw saver that share one
 * byte layout, plus exporters that turn measurements into workbooks, tab-separated text and a KML
 * map. An .mmm file is a 388-byte calibration preamble followed by fixed 31232-byte records.
 * SaveRAWdata builds the preamble with getByte0/1/2, and Load_MMM_File decodes it into the
 * caller's CalibrationClass before parsing each record into a measurementSample. The plot
 * exporters write one sample's spectrum and time series. The timeline exporters write one row per
 * sample between two timestamps, reading per-frequency values from the chart series by sample
 * index. SaveKML draws an extruded square for each GPS-valid sample; export methods return 0 on
 * success, −1 on a cancelled dialog and −3 for an unknown extension, while SaveRAWdata returns 1
 * on cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using ExpoM_ELF_Utility;
using System.Xml;
using System.Globalization; // EPPlus library for reading and writing Excel

namespace MagnetometerViewer
{
    /// <summary>
    /// Holds no state apart from VersionInfo, so one instance can serve every load and export call.
    /// </summary>
    class MM_Load_Save_File
    {

        /// <summary>
        /// Band codes as stored in byte 69 of each record and in appSettings.MeasurementBand. LF,
        /// MF and HF select 1, 10 and 100 Hz spectrum bin widths and 4096, 40960 and 307200 Hz
        /// time-domain sampling rates in the exporters.
        /// </summary>
        const int BAND_LF = 1;
        const int BAND_MF = 2;
        const int BAND_HF = 3;
        /// <summary>
        /// BAND_HALL matches none of the explicit MF or HF branches in the plot exporters, so it
        /// takes their defaults of 1 Hz bins and 4096 Hz sampling; the timeline exports give it the
        /// High-B sheet and label.
        /// </summary>
        const int BAND_HALL = 0;
        /// <summary>
        /// Codes read from offset 30800 of each record; TriggerSourceToString turns them into the
        /// Measurement Mode text, and 0 or any other value becomes "n.a".
        /// </summary>
        public const int TRIGGER_SOURCE_LOGGER = 1;
        public const int TRIGGER_SOURCE_PCUTILITY = 2;
        public const int TRIGGER_SOURCE_APP_NORMAL = 3;
        public const int TRIGGER_SOURCE_APP_LIVEDC = 4;

        /// <summary>
        /// Four version numbers shown in both timeline exports as a.b.c.d; this class never assigns
        /// it, so the caller must set at least four entries before SaveTimelineXLSX or
        /// SaveTimelineCSV runs.
        /// </summary>
        public int[] VersionInfo;

        /// <summary>
        /// Decodes an .mmm file into a new MagnetometerMeasurementData and writes the preamble's
        /// calibration values into FileCalData, whose arrays must already exist with 4 entries per
        /// axis and 3 × 10 per frequency table. An empty extFileName opens a file dialog; Cancel
        /// returns null and any other non-OK result returns an object marked isempty. Format
        /// problems return the partly filled object with errorcode 1 (marker missing at 388), 2
        /// (marker bytes unreadable) or 3 (bad record).
        /// </summary>
        public MagnetometerMeasurementData Load_MMM_File(CalibrationClass FileCalData, string extFileName)
        {


            MagnetometerMeasurementData MMdata = new MagnetometerMeasurementData();

            string filename;

            if (extFileName == "")
            {

                OpenFileDialog dlg = new OpenFileDialog();

                dlg.Filter = "Magnetometer Measurement Data|*.mmm";
                dlg.Title = "Please choose a measurement file.";
                DialogResult res = dlg.ShowDialog();
                if (res == DialogResult.Cancel)
                {
                    return null;
                }
                else if (res == DialogResult.OK)
                    filename = dlg.FileName;
                else
                {
                    // A dialog result other than OK or Cancel yields an empty object rather than
                    // null, so callers have to check both.
                    MMdata.isempty = true;
                    return MMdata;
                }
            }
            else
                filename = extFileName;

            // The whole file is read into one LargeByteArray so every field below is addressed by
            // absolute byte offset; the reader is closed before parsing starts.
            BinaryReader br = new BinaryReader(File.Open(filename, FileMode.Open));

            ulong BufferSize = (ulong)br.BaseStream.Length;
            LargeByteArray inputBuffer = new LargeByteArray(BufferSize);

            inputBuffer.readBuffer(br, 0, BufferSize);


            br.Close();

            // isFromFile and filename are read later by the timeline and KML exports to name the
            // source file.
            MMdata.isFromFile = true;
            MMdata.filename = filename;

            // Bytes 0–387 hold the calibration preamble, so the first record, and its four marker
            // bytes, start at 388.
            ulong pointer = 388;


            // check for file integrity
            try
            {
                // The file is accepted only if the first record's four marker bytes match; the
                // same four bytes are checked again at the start of every record below.
                if (inputBuffer[pointer] != 0x4D || inputBuffer[pointer + 1] != 0x4D || inputBuffer[pointer + 2] != 0x32 || inputBuffer[pointer + 3] != 0x53)
                {
                    MessageBox.Show("This file does not look like a valid ExpoM-ELF measurement file");
                    MMdata.errorcode = 1;
                    return MMdata;
                }
            }
            catch (Exception)
            {
                // If reading the four marker bytes throws, loading stops with errorcode 2 and no
                // message box is shown.
                MMdata.errorcode = 2;
                return MMdata;
            }

            int cal_year, cal_month, cal_day;

            // The date is three single bytes: year offset from 2000, month and day. Months outside
            // 1–12 and days outside 1–31 are replaced by 1 before the DateTime is built, so a
            // month byte of 0 becomes January.
            cal_year = inputBuffer[0] + 2000;
            cal_month = inputBuffer[1];
            if (cal_month > 12 || cal_month <= 0)
                cal_month = 1;
            cal_day = inputBuffer[2];
            if (cal_day > 31 || cal_day <= 0)
                cal_day = 1;
            FileCalData.CalDate = new DateTime(cal_year, cal_month, cal_day, 0, 0, 0); 

            // Reference temperature is one unsigned byte, the fourth of the single-byte fields at
            // the start of the preamble.
            FileCalData.RefTemp = inputBuffer[3];

            // Calibration fields start at byte 4 and every offset below is relative to
            // cal_pointer. The layout mirrors the preamble SaveRAWdata builds with its own pointer
            // of 4, so both methods must change together; index i fills entry i of each four-entry
            // per-axis array.
            ulong cal_pointer = 4;
            for (ulong i = 0; i < 4; i++)
            {
                // cal factors
                FileCalData.CalX[i] = (256.0 * inputBuffer[cal_pointer + 2 * i] + inputBuffer[cal_pointer + 2 * i + 1]) / 2000.0;
                // Gains are unsigned 16-bit big-endian values divided by 2000: bytes 0x07, 0xD0
                // give 2000 / 2000 = 1.0. X uses relative bytes 0–7, Y 8–15 and Z 16–23, two bytes
                // per entry.
                FileCalData.CalY[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 8] + inputBuffer[cal_pointer + 2 * i + 9]) / 2000.0;
                FileCalData.CalZ[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 16] + inputBuffer[cal_pointer + 2 * i + 17]) / 2000.0;

                // dc offsets
                FileCalData.DCoffsX[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 24] + 256 * inputBuffer[cal_pointer + 3 * i + 25] + inputBuffer[cal_pointer + 3 * i + 26] - 8388608.0) / 100.0;
                // DC offsets are 24-bit offset-binary: the three big-endian bytes minus 8388608,
                // divided by 100. Bytes 0x7F, 0xFF, 0x6A give 8388458 − 8388608 = −150, so −1.5;
                // 0x80, 0x00, 0x00 gives 0. Three bytes per entry place X at relative 24–35, Y
                // 36–47 and Z 48–59.
                FileCalData.DCoffsY[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 36] + 256 * inputBuffer[cal_pointer + 3 * i + 37] + inputBuffer[cal_pointer + 3 * i + 38] - 8388608.0) / 100.0;
                FileCalData.DCoffsZ[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 48] + 256 * inputBuffer[cal_pointer + 3 * i + 49] + inputBuffer[cal_pointer + 3 * i + 50] - 8388608.0) / 100.0;

                // Temperature gain coefficients are 16-bit offset-binary around 32768, scaled by
                // 1/100000: bytes 0x80, 0x64 give 32868 − 32768 = 100, so 0.001.
                FileCalData.tempcoGainX[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 60] + inputBuffer[cal_pointer + 2 * i + 61] - 32768) / 100000.0;
                FileCalData.tempcoGainY[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 68] + inputBuffer[cal_pointer + 2 * i + 69] - 32768) / 100000.0;
                FileCalData.tempcoGainZ[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 76] + inputBuffer[cal_pointer + 2 * i + 77] - 32768) / 100000.0;

                // Temperature offset coefficients use the same 16-bit offset-binary form but
                // divide by 100, so bytes 0x80, 0x64 give 1.0; they fill relative 84–107, ending
                // right before the frequency tables at 108.
                FileCalData.tempcoOffsX[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 84] + inputBuffer[cal_pointer + 2 * i + 85] - 32768) / 100.0;
                FileCalData.tempcoOffsY[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 92] + inputBuffer[cal_pointer + 2 * i + 93] - 32768) / 100.0;
                FileCalData.tempcoOffsZ[i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 100] + inputBuffer[cal_pointer + 2 * i + 101] - 32768) / 100.0;

            }

            // frequency calibration factors
            for (ulong i = 0; i < 10; i++)
            {
                // Each frequency table holds 10 unsigned 16-bit factors scaled by 1/32768, so
                // 0x80, 0x00 reads as 1.0 and the largest value is 65535 / 32768, about 2.0.
                // Twelve 20-byte blocks, three each for LF, MF, HF and HALL, run from relative 108
                // to 347.
                FileCalData.freqCalibrationLF[0][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 108] + inputBuffer[cal_pointer + 2 * i + 109]) / 32768.0;
                FileCalData.freqCalibrationLF[1][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 128] + inputBuffer[cal_pointer + 2 * i + 129]) / 32768.0;
                FileCalData.freqCalibrationLF[2][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 148] + inputBuffer[cal_pointer + 2 * i + 149]) / 32768.0;

                FileCalData.freqCalibrationMF[0][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 168] + inputBuffer[cal_pointer + 2 * i + 169]) / 32768.0;
                FileCalData.freqCalibrationMF[1][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 188] + inputBuffer[cal_pointer + 2 * i + 189]) / 32768.0;
                FileCalData.freqCalibrationMF[2][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 208] + inputBuffer[cal_pointer + 2 * i + 209]) / 32768.0;

                FileCalData.freqCalibrationHF[0][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 228] + inputBuffer[cal_pointer + 2 * i + 229]) / 32768.0;
                FileCalData.freqCalibrationHF[1][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 248] + inputBuffer[cal_pointer + 2 * i + 249]) / 32768.0;
                FileCalData.freqCalibrationHF[2][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 268] + inputBuffer[cal_pointer + 2 * i + 269]) / 32768.0;

                FileCalData.freqCalibrationHALL[0][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 288] + inputBuffer[cal_pointer + 2 * i + 289]) / 32768.0;
                FileCalData.freqCalibrationHALL[1][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 308] + inputBuffer[cal_pointer + 2 * i + 309]) / 32768.0;
                FileCalData.freqCalibrationHALL[2][i] = (256.0 * inputBuffer[cal_pointer + 2 * i + 328] + inputBuffer[cal_pointer + 2 * i + 329]) / 32768.0;
            }

            // User static offsets reuse the 24-bit offset-binary coding of the DC offsets and fill
            // relative 348–383, which is absolute 352–387, the last byte of the preamble.
            for (ulong i = 0; i < 4; i++)
            {
                // user defined static offsets
                FileCalData.userDCoffsX[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 348] + 256 * inputBuffer[cal_pointer + 3 * i + 349] + inputBuffer[cal_pointer + 3 * i + 350] - 8388608.0) / 100.0;
                FileCalData.userDCoffsY[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 360] + 256 * inputBuffer[cal_pointer + 3 * i + 361] + inputBuffer[cal_pointer + 3 * i + 362] - 8388608.0) / 100.0;
                FileCalData.userDCoffsZ[i] = (65536.0 * inputBuffer[cal_pointer + 3 * i + 372] + 256 * inputBuffer[cal_pointer + 3 * i + 373] + inputBuffer[cal_pointer + 3 * i + 374] - 8388608.0) / 100.0;
            }


            // Each record is a fixed 31232-byte block starting at 388, the same size SaveRAWdata
            // computes as 512 × 61. A trailing partial block is not skipped; it fails the length
            // check below and ends the load with errorcode 3.
            for (ulong j = 388; j < inputBuffer.Length; j+=31232)
            {
                const int MAXIMUM_SAMPLES = 4096;
                // MAXIMUM_SAMPLES is both the capacity passed to the sample and the bound that the
                // size check below enforces before any raw value is copied.
                measurementSample currSample = new measurementSample(MAXIMUM_SAMPLES);

                // Resolution is fixed at 16 bits here, so bytes_per_sample is 2 and every axis
                // value is a two-byte big-endian word.
                currSample.DataResolutionBits = 16; // 16 or 8 bits
                int bytes_per_sample = currSample.DataResolutionBits / 8;

                // The last byte read from a record is the trigger source at offset 30800, so the
                // block must reach past it; otherwise loading stops with errorcode 3, keeping the
                // records already added.
                if (j + 30800 >= inputBuffer.Length)
                {
                    MessageBox.Show("incomplete measurement record");
                    MMdata.errorcode = 3;
                    return MMdata;
                }

                // Every record must begin with the same four marker bytes checked at 388; a
                // mismatch stops loading with errorcode 3, keeping the records already added.
                if (inputBuffer[j + 0] != 0x4D || inputBuffer[j + 1] != 0x4D || inputBuffer[j + 2] != 0x32 || inputBuffer[j + 3] != 0x53)
                {
                    MessageBox.Show("no preamble detected");
                    MMdata.errorcode = 3;
                    return MMdata;
                }


                /* Device ID bytes:
                 *	
                 *	ID3		MSB (3)
                 *	ID2
                 *	ID1
                 *	ID0		LSB (0)
                 */
                currSample.DeviceID = inputBuffer[j + 4] * 16777216 + inputBuffer[j + 5] * 65536 + inputBuffer[j + 6] * 256 + inputBuffer[j + 7];

                /* Seqeunce number bytes:
                 *
                 *	S3		MSB (2)
                 *	S2
                 *	S1
                 *	S0		LSB (0)
                 */
                currSample.sequenceNumber = inputBuffer[j + 8] * 65536 + inputBuffer[j + 9] * 256 + inputBuffer[j + 10];

                /* Timestamp bytes:
                 *
                 *	Y		Year-2000
                 *	M		Month
                 *	D		Day
                 *	H		Hour
                 *	m		minute
                 *	s		second
                 */
                currSample.dateTime = new DateTime(2000 + inputBuffer[j + 11], inputBuffer[j + 12], inputBuffer[j + 13], inputBuffer[j + 14], inputBuffer[j + 15], inputBuffer[j + 16]);

                // Temperature is one unsigned byte, so it can only hold 0 to 255 as read here.
                currSample.temperature = inputBuffer[j + 17];

                // GPS fields are kept as characters, one byte each: fix type at 24, latitude 10
                // chars at 25–34, longitude 11 at 35–45, altitude 5 at 46–50, HDOP 5 at 51–55,
                // satellite count 2 at 56–57 and speed 5 at 58–62. LatToDecDeg, LonToDecDeg and
                // the HDOP parsing in SaveKML index these arrays by these exact lengths.
                currSample.GPS_Fixtype = (char)inputBuffer[j + 24];

                for (ulong i = 0; i < 10; i++)
                    currSample.GPS_Lat[i] = (char)inputBuffer[j + 25 + i];

                for (ulong i = 0; i < 11; i++)
                    currSample.GPS_Lon[i] = (char)inputBuffer[j + 35 + i];

                for (ulong i = 0; i < 5; i++)
                    currSample.GPS_Alt[i] = (char)inputBuffer[j + 46 + i];

                for (ulong i = 0; i < 5; i++)
                    currSample.GPS_HDOP[i] = (char)inputBuffer[j + 51 + i];

                currSample.GPS_Nsat[0] = (char)inputBuffer[j + 56];
                currSample.GPS_Nsat[1] = (char)inputBuffer[j + 57];

                for (ulong i = 0; i < 5; i++)
                    currSample.GPS_Speed[i] = (char)inputBuffer[j + 58 + i];

                // Marker flag and state of charge are single bytes; battery voltage is a
                // big-endian 16-bit value at 65–66, so 0x0E, 0x10 gives 3600.
                currSample.MarkerFlag = inputBuffer[j + 63];
                currSample.Bat_SOC = inputBuffer[j + 64];
                currSample.Bat_mV = 256 * (inputBuffer[j + 65] & 0xFF) + (inputBuffer[j + 66] & 0xFF);


                // The band code at 69 later picks the sheet, bin width and sampling rate in every
                // exporter.
                currSample.BAND = inputBuffer[j + 69];


                // Per-axis sample counts are 16-bit big-endian at 70–75; 0x10, 0x00 gives 4096,
                // the largest count accepted below.
                currSample.DataSizeX = 256 * (inputBuffer[j + 70] & 0xFF) + (inputBuffer[j + 71] & 0xFF);
                currSample.DataSizeY = 256 * (inputBuffer[j + 72] & 0xFF) + (inputBuffer[j + 73] & 0xFF);
                currSample.DataSizeZ = 256 * (inputBuffer[j + 74] & 0xFF) + (inputBuffer[j + 75] & 0xFF);

                // Counts above MAXIMUM_SAMPLES are rejected with errorcode 3 before any raw value
                // of this record is copied.
                if (currSample.DataSizeX > MAXIMUM_SAMPLES || currSample.DataSizeY > MAXIMUM_SAMPLES || currSample.DataSizeZ > MAXIMUM_SAMPLES)
                {
                    MessageBox.Show("invalid measurement data size");
                    MMdata.errorcode = 3;
                    return MMdata;
                }

                int pointerX, pointerY, pointerZ;
                pointerZ = 0;

                // Axis blocks follow one another: X starts at 76, Y after DataSizeX words and Z
                // after DataSizeY more. With 4096 samples per axis, X spans 76–8267, Y 8268–16459
                // and Z 16460–24651, ending right before the IMU block at 24652. The loop runs
                // DataSizeX times and reads Y and Z at the same indexes.
                for (int i = 0; i < currSample.DataSizeX; i++)
                {
                    pointerX = 2 * i + 76;
                    pointerY = pointerX + bytes_per_sample * currSample.DataSizeX;
                    pointerZ = pointerY + bytes_per_sample * currSample.DataSizeY;
                    // The high byte is moved up and OR-ed with the low byte, then cast to short,
                    // so the word reads as signed two's complement: 0xFF, 0xFE gives −2 and 0x7F,
                    // 0xFF gives 32767.
                    currSample.RawDataX[i] = (short)((((inputBuffer[j + (ulong)pointerX] & 0xFF) * 256) & 0xFF00) | (inputBuffer[j + (ulong)pointerX + 1] & 0xFF));
                    currSample.RawDataY[i] = (short)((((inputBuffer[j + (ulong)pointerY] & 0xFF) * 256) & 0xFF00) | (inputBuffer[j + (ulong)pointerY + 1] & 0xFF));
                    currSample.RawDataZ[i] = (short)((((inputBuffer[j + (ulong)pointerZ] & 0xFF) * 256) & 0xFF00) | (inputBuffer[j + (ulong)pointerZ + 1] & 0xFF));
                }

                // add IMU data
                const int MAXIMUM_ELEMENTS = 1024; 	// the IMU samples only up to 1.024kHz, but the I2C 
                                                    // frequency is too slow to read them all. 
                                                    // Therefore, the Magnetometer app reads them at the fastest
                                                    // possible speed.

                int IMUaxisBytes = 2 * MAXIMUM_ELEMENTS;
                // IMU axes are stored one after another, 1024 words (2048 bytes) each: X at 24652,
                // Y at 26700 and Z at 28748, so the block ends at 30795, before the trigger byte
                // at 30800. This position is fixed whatever the magnetometer sample counts are.
                int IMUstart = 24652;
                int tempIMUptr = 0;

                for (int i = 0; i < MAXIMUM_ELEMENTS; i++)
                {
                    tempIMUptr = 2 * i + IMUstart;

                    // Same big-endian signed decoding as the raw data, using a shift; the
                    // exporters later read these arrays at i / 4, so 4096 time-domain rows map
                    // onto the 1024 IMU entries.
                    currSample.IMUdataX[i] = (short)(((inputBuffer[j + (ulong)tempIMUptr]) << 8) + inputBuffer[j + (ulong)(tempIMUptr + 1)]);
                    currSample.IMUdataY[i] = (short)(((inputBuffer[j + (ulong)(tempIMUptr + IMUaxisBytes)]) << 8) + inputBuffer[j + (ulong)(tempIMUptr + IMUaxisBytes + 1)]);
                    currSample.IMUdataZ[i] = (short)(((inputBuffer[j + (ulong)(tempIMUptr + 2 * IMUaxisBytes)]) << 8) + inputBuffer[j + (ulong)(tempIMUptr + 2 * IMUaxisBytes + 1)]);
                }

                // Trigger source byte, turned into text by TriggerSourceToString in the timeline
                // exports.
                currSample.TriggerSource = inputBuffer[j + 30800];

                // Samples are added in file order; the timeline exports depend on this order
                // matching the chart points and on timestamps rising through the list.
                MMdata.addSample(currSample);

            }

            // The device ID for the whole dataset is taken from the last record read; at least one
            // record must have been added for this index to exist.
            MMdata.deviceID = MMdata.samples[MMdata.samples.Count - 1].DeviceID;


            return MMdata;


        }


        /// <summary>
        /// Asks for a target file, builds the 388-byte calibration preamble from CalibrationData,
        /// then writes the raw record bytes in data behind a copy of that preamble, optionally
        /// split over several numbered files. Returns 1 if the dialog is cancelled and 0 after
        /// writing. The encoding is the inverse of the decoding in Load_MMM_File.
        /// </summary>
        public int SaveRAWdata(LargeByteArray data, CalibrationClass CalibrationData)
        {

            // Extremely important: 
            // File formatting:
            // *.mmm is a proprietary format that consists of a 388 byte preamble,
            // followed by the actual measurement data.
            // The preamble consists of the following data fields:
            // 
            // Calibration data: 
            // CalDate      3 bytes (3 integers: year, month, day)
            // RefTemp      1 byte
            // CalX         8 bytes (4 doubles) --> how to store: multiply by 2000 and cast to unsigned
            // CalY         8 bytes (4 doubles)
            // CalZ         8 bytes (4 doubles)
            // DCoffsX      12 bytes (4 doubles) --> how to store: multiply by 100, add 8388608 and cast as signed
            // DCoffsY      12 bytes (4 doubles)
            // DCoffsZ      12 bytes (4 doubles)
            // tempcoGainX  8 bytes (4 doubles)
            // tempcoGainY  8 bytes (4 doubles)
            // tempcoGainZ  8 bytes (4 doubles)
            // tempcoOffsX  8 bytes (4 doubles)
            // tempcoOffsY  8 bytes (4 doubles)
            // tempcoOffsZ  8 bytes (4 doubles)


            // frequency calibration
            // freqCalibrationLF[0][10]     20 bytes (10 doubles)      (start: 108)
            // freqCalibrationLF[1][10]     20 bytes (10 doubles)      (start: 128)
            // freqCalibrationLF[2][10]     20 bytes (10 doubles)      (start: 148)
            // freqCalibrationMF[0][10]     20 bytes (10 doubles)      (start: 168)
            // freqCalibrationMF[1][10]     20 bytes (10 doubles)      (start: 188)
            // freqCalibrationMF[2][10]     20 bytes (10 doubles)      (start: 208)
            // freqCalibrationHF[0][10]     20 bytes (10 doubles)      (start: 228)
            // freqCalibrationHF[1][10]     20 bytes (10 doubles)      (start: 248)
            // freqCalibrationHF[2][10]     20 bytes (10 doubles)      (start: 268)
            // freqCalibrationHALL[0][10]   20 bytes (10 doubles)      (start: 288)
            // freqCalibrationHALL[1][10]   20 bytes (10 doubles)      (start: 308)
            // freqCalibrationHALL[2][10]   20 bytes (10 doubles)      (start: 328)

            // user defined static offsets
            // userDCoffsX[4]   12 bytes (4 doubles) --> how to store: multiply by 100, add 8388608 and cast as signed
            // userDCoffsY[4]   12 bytes (4 doubles)
            // userDCoffsZ[4]   12 bytes (4 doubles)




            SaveFileDialog dlg = new SaveFileDialog();
            
            // AddExtension with DefaultExt makes the dialog append .mmm to a bare name, which the
            // multi-file naming below relies on when it strips four characters.
            dlg.AddExtension = true;
            dlg.DefaultExt = ".mmm";
            // The suggested name is the time-stamped Export_ELF_ name from generateFileName_Date.
            dlg.FileName = generateFileName_Date() + ".mmm";

            dlg.Filter = "Magnetometer files (*.mmm)|*.mmm| All files (*.*)|*.*";
            dlg.Title = "Where should the measurement data be saved?";
            if(dlg.ShowDialog() == DialogResult.Cancel)
            {
                return 1;
            }

            
            // Becomes bytes 0–387 of every output file, so the first record lands at 388 where
            // Load_MMM_File looks for it.
            byte[] preamble = new byte[388];

            // calibration data

            preamble[0] = (byte)(CalibrationData.CalDate.Year - 2000);
            // Year is stored as year − 2000 in one byte and RefTemp is cast to a byte, matching
            // the four single-byte fields Load_MMM_File reads at 0–3.
            preamble[1] = (byte)(CalibrationData.CalDate.Month);
            preamble[2] = (byte)(CalibrationData.CalDate.Day);
            preamble[3] = (byte)CalibrationData.RefTemp;

            // Base for all calibration offsets below; the relative offsets match those
            // Load_MMM_File adds to its cal_pointer of 4, so a relative offset of 108 lands at
            // absolute byte 112.
            int pointer = 4;

            // offset subscripts to correct locations (several buffer fields have arrays of size 4)
            for (int i = 0; i < 4; i++)
            {
                // cal factors
                preamble[pointer + 2 * i + 0] = getByte1(2000 * CalibrationData.CalX[i]);
                // getByte1 and getByte0 split the scaled gain into a big-endian pair: 1.0005 ×
                // 2000 = 2001 = 0x07D1 gives 0x07 then 0xD1. Fractions below one step are
                // truncated, so 0.12345 is saved as 246 and reads back as 0.123.
                preamble[pointer + 2 * i + 1] = getByte0(2000 * CalibrationData.CalX[i]);
                preamble[pointer + 2 * i + 8] = getByte1(2000 * CalibrationData.CalY[i]);
                preamble[pointer + 2 * i + 9] = getByte0(2000 * CalibrationData.CalY[i]);
                preamble[pointer + 2 * i + 16] = getByte1(2000 * CalibrationData.CalZ[i]);
                preamble[pointer + 2 * i + 17] = getByte0(2000 * CalibrationData.CalZ[i]);

                // dc offsets
                preamble[pointer + 3 * i + 24] = getByte2(100 * CalibrationData.DCoffsX[i] + 8388608);
                // Adding 8388608 moves the signed offset into the unsigned 24-bit range before the
                // three big-endian bytes are taken: −1.5 becomes 8388458 = 0x7FFF6A, written as
                // 0x7F, 0xFF, 0x6A.
                preamble[pointer + 3 * i + 25] = getByte1(100 * CalibrationData.DCoffsX[i] + 8388608);
                preamble[pointer + 3 * i + 26] = getByte0(100 * CalibrationData.DCoffsX[i] + 8388608);
                preamble[pointer + 3 * i + 36] = getByte2(100 * CalibrationData.DCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 37] = getByte1(100 * CalibrationData.DCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 38] = getByte0(100 * CalibrationData.DCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 48] = getByte2(100 * CalibrationData.DCoffsZ[i] + 8388608);
                preamble[pointer + 3 * i + 49] = getByte1(100 * CalibrationData.DCoffsZ[i] + 8388608);
                preamble[pointer + 3 * i + 50] = getByte0(100 * CalibrationData.DCoffsZ[i] + 8388608);

                // temperature coefficients
                preamble[pointer + 2 * i + 60] = getByte1(100000 * CalibrationData.tempcoGainX[i] + 32768);
                // Gain coefficients are multiplied by 100000 and shifted by 32768 before
                // splitting, the reverse of the decoding in Load_MMM_File.
                preamble[pointer + 2 * i + 61] = getByte0(100000 * CalibrationData.tempcoGainX[i] + 32768);
                preamble[pointer + 2 * i + 68] = getByte1(100000 * CalibrationData.tempcoGainY[i] + 32768);
                preamble[pointer + 2 * i + 69] = getByte0(100000 * CalibrationData.tempcoGainY[i] + 32768);
                preamble[pointer + 2 * i + 76] = getByte1(100000 * CalibrationData.tempcoGainZ[i] + 32768);
                preamble[pointer + 2 * i + 77] = getByte0(100000 * CalibrationData.tempcoGainZ[i] + 32768);

                // Offset coefficients use a factor of 100 with the same 32768 shift.
                preamble[pointer + 2 * i + 84] = getByte1(100 * CalibrationData.tempcoOffsX[i] + 32768);
                preamble[pointer + 2 * i + 85] = getByte0(100 * CalibrationData.tempcoOffsX[i] + 32768);
                preamble[pointer + 2 * i + 92] = getByte1(100 * CalibrationData.tempcoOffsY[i] + 32768);
                preamble[pointer + 2 * i + 93] = getByte0(100 * CalibrationData.tempcoOffsY[i] + 32768);
                preamble[pointer + 2 * i + 100] = getByte1(100 * CalibrationData.tempcoOffsZ[i] + 32768);
                preamble[pointer + 2 * i + 101] = getByte0(100 * CalibrationData.tempcoOffsZ[i] + 32768);

            }


            // frequency calibration
            for(int i = 0; i < 10; i++)
            {

                // Frequency factors are multiplied by 32768 and written unsigned, so 1.0 becomes
                // 0x80, 0x00.
                preamble[pointer + 2 * i + 108] = getByte1(32768 * CalibrationData.freqCalibrationLF[0][i]);
                preamble[pointer + 2 * i + 109] = getByte0(32768 * CalibrationData.freqCalibrationLF[0][i]);
                preamble[pointer + 2 * i + 128] = getByte1(32768 * CalibrationData.freqCalibrationLF[1][i]);
                preamble[pointer + 2 * i + 129] = getByte0(32768 * CalibrationData.freqCalibrationLF[1][i]);
                preamble[pointer + 2 * i + 148] = getByte1(32768 * CalibrationData.freqCalibrationLF[2][i]);
                preamble[pointer + 2 * i + 149] = getByte0(32768 * CalibrationData.freqCalibrationLF[2][i]);

                preamble[pointer + 2 * i + 168] = getByte1(32768 * CalibrationData.freqCalibrationMF[0][i]);
                preamble[pointer + 2 * i + 169] = getByte0(32768 * CalibrationData.freqCalibrationMF[0][i]);
                preamble[pointer + 2 * i + 188] = getByte1(32768 * CalibrationData.freqCalibrationMF[1][i]);
                preamble[pointer + 2 * i + 189] = getByte0(32768 * CalibrationData.freqCalibrationMF[1][i]);
                preamble[pointer + 2 * i + 208] = getByte1(32768 * CalibrationData.freqCalibrationMF[2][i]);
                preamble[pointer + 2 * i + 209] = getByte0(32768 * CalibrationData.freqCalibrationMF[2][i]);

                preamble[pointer + 2 * i + 228] = getByte1(32768 * CalibrationData.freqCalibrationHF[0][i]);
                preamble[pointer + 2 * i + 229] = getByte0(32768 * CalibrationData.freqCalibrationHF[0][i]);
                preamble[pointer + 2 * i + 248] = getByte1(32768 * CalibrationData.freqCalibrationHF[1][i]);
                preamble[pointer + 2 * i + 249] = getByte0(32768 * CalibrationData.freqCalibrationHF[1][i]);
                preamble[pointer + 2 * i + 268] = getByte1(32768 * CalibrationData.freqCalibrationHF[2][i]);
                preamble[pointer + 2 * i + 269] = getByte0(32768 * CalibrationData.freqCalibrationHF[2][i]);

                preamble[pointer + 2 * i + 288] = getByte1(32768 * CalibrationData.freqCalibrationHALL[0][i]);
                preamble[pointer + 2 * i + 289] = getByte0(32768 * CalibrationData.freqCalibrationHALL[0][i]);
                preamble[pointer + 2 * i + 308] = getByte1(32768 * CalibrationData.freqCalibrationHALL[1][i]);
                preamble[pointer + 2 * i + 309] = getByte0(32768 * CalibrationData.freqCalibrationHALL[1][i]);
                preamble[pointer + 2 * i + 328] = getByte1(32768 * CalibrationData.freqCalibrationHALL[2][i]);
                preamble[pointer + 2 * i + 329] = getByte0(32768 * CalibrationData.freqCalibrationHALL[2][i]);
            }

            for (int i = 0; i < 4; i++)
            {
                // user defined static offsets
                preamble[pointer + 3 * i + 348] = getByte2(100 * CalibrationData.userDCoffsX[i] + 8388608);
                // User offsets use the same 24-bit offset-binary coding as the DC offsets and fill
                // the last 36 bytes of the preamble.
                preamble[pointer + 3 * i + 349] = getByte1(100 * CalibrationData.userDCoffsX[i] + 8388608);
                preamble[pointer + 3 * i + 350] = getByte0(100 * CalibrationData.userDCoffsX[i] + 8388608);
                preamble[pointer + 3 * i + 360] = getByte2(100 * CalibrationData.userDCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 361] = getByte1(100 * CalibrationData.userDCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 362] = getByte0(100 * CalibrationData.userDCoffsY[i] + 8388608);
                preamble[pointer + 3 * i + 372] = getByte2(100 * CalibrationData.userDCoffsZ[i] + 8388608);
                preamble[pointer + 3 * i + 373] = getByte1(100 * CalibrationData.userDCoffsZ[i] + 8388608);
                preamble[pointer + 3 * i + 374] = getByte0(100 * CalibrationData.userDCoffsZ[i] + 8388608);

            }



            // The chosen path is kept here because dlg.FileName is overwritten for each numbered
            // part below.
            string filename = dlg.FileName;
            ulong maximumBytesPerFile;
            // 512 × 61 = 31232 is the record stride used by Load_MMM_File, so this counts the
            // whole records in data; it stays the per-file count unless the user chooses to split.
            int NofMeasurements = (int)data.Length / (512 * 61);
            // Any buffer over 25000 bytes, which includes every buffer holding a full record,
            // shows the dialog that lets the user set a maximum number of records per file.
            if (data.Length > 25000)
            {
                // notify the user that the selected buffer contains several measurements.
                // these can be splitted into separate files, if wished so.
                SaveRawSizeDialog dialog = new SaveRawSizeDialog();
                dialog.ShowDialog(25000);

                if (dialog.isFileSplittingEnabled())
                {
                    NofMeasurements = dialog.getMaxMeasurementsPerFile();
                }

            }

            // Per-file byte budget: 2 records per file gives 62464 bytes.
            maximumBytesPerFile = (ulong)NofMeasurements * 512 * 61;

            // Number of files, rounded up: 5 records (156160 bytes) at 62464 per file gives
            // ceil(2.5) = 3 files holding 2, 2 and 1 records.
            int Nfiles = (int)Math.Ceiling((double)data.Length / (double)maximumBytesPerFile);
            ulong bytesLeftToWrite = data.Length;
            for (int i = 0; i < Nfiles; i++)
            {
                // With several files the last four characters of the chosen name are replaced by "
                // (n).mmm", so Export.mmm becomes Export (1).mmm, Export (2).mmm and so on; a
                // single file keeps the chosen name.
                if (Nfiles > 1)
                    dlg.FileName = filename.Remove(filename.Length - 4, 4) + " (" + (i + 1).ToString() + ").mmm";

                // OpenFile opens whatever file dlg.FileName names at that moment, which is why the
                // name is reassigned before each part.
                BinaryWriter bw = new BinaryWriter(dlg.OpenFile());

                // Every part starts with the full preamble, so each file can be loaded on its own
                // by Load_MMM_File.
                for (int j = 0; j < preamble.Length; j++)
                {
                    bw.Write(preamble[j]);
                }



                // File i takes bytes from i × maximumBytesPerFile onward and the last file writes
                // only what remains; in the 3-file example it writes 31232 bytes.
                for (ulong j = 0; j < Math.Min(maximumBytesPerFile, bytesLeftToWrite); j++)
                {
                    bw.Write((byte)(data[(ulong)i * maximumBytesPerFile + j] & 0xFF));
                }
                bytesLeftToWrite -= maximumBytesPerFile;

                bw.Close();
            }

            return 0;
        }
        /// <summary>
        /// Each helper truncates x toward zero to an int and returns one byte of it: getByte2 bits
        /// 16–23, getByte1 bits 8–15, getByte0 bits 0–7. A negative int keeps its two's-complement
        /// bits, which is why the signed fields are shifted by 32768 or 8388608 before splitting.
        /// </summary>
        public byte getByte2(double x) { return (byte)((((int)x) >> 16) & 0xFF); }
        public byte getByte1(double x) { return (byte)((((int)x) >> 8) & 0xFF); }
        public byte getByte0(double x) { return (byte)(((int)x) & 0xFF); }

        /// <summary>
        /// Lets the user choose an .xlsx or .csv target for one sample and hands the extension-free
        /// path to the matching writer; the suggested name is Plot plus the sequence number.
        /// Returns −1 on cancel, −3 for any other extension and otherwise the writer's result.
        /// </summary>
        public int SavePlots(measurementSample MS, bool remove_DCoffs = false)
        {


            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "Plot" + MS.sequenceNumber.ToString();
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xlsx";

            dlg.Filter = "Excel Spreadsheet |*.xlsx| CSV file|*.csv";
            dlg.Title = "Where should the plot file(s) be saved?";
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                return -1;
            }

            string userExtension = Path.GetExtension(dlg.FileName);
            // ChangeExtension with null removes the extension, so each writer can append its own
            // suffix such as .xlsx, _SPEC.csv or _TD.csv.
            string filename = Path.ChangeExtension(dlg.FileName, null);
            // The comparison is case-sensitive, so an extension typed as .XLSX takes the −3
            // branch.
            switch (userExtension)
            {
                case ".xlsx": return SavePlotsXLSX(MS, filename, remove_DCoffs);
                case ".csv": return SavePlotsCSV(MS, filename, remove_DCoffs);
                default: return -3;
            }







        }

        /// <summary>
        /// Writes a two-sheet workbook for one sample: SPECTRUM with one row per FFT bin, and TIME
        /// DOMAIN with the calibrated axes, their magnitude and, for LF, three gyro columns.
        /// Returns −2 if the file cannot be written and 0 otherwise; only the final file write sits
        /// inside the try.
        /// </summary>
        public int SavePlotsXLSX(measurementSample MS, string pathWithoutExtension, bool remove_DCoffs)
        {
            string path = pathWithoutExtension + ".xlsx";



            using (var package = new ExcelPackage())
            {


                // first tab - SPECTRUM
                ExcelWorkbook workbook = package.Workbook;

                // spectrum data
                int sampleFreq = 1;
                // Spectrum bin width in Hz: LF and High-B 1, MF 10, HF 100, so bin 50 is listed as
                // 50, 500 or 5000 Hz.
                if (MS.BAND == BAND_MF)
                    sampleFreq = 10;
                if (MS.BAND == BAND_HF)
                    sampleFreq = 100;
                ExcelWorksheet spectrumSheet = workbook.Worksheets.Add("SPECTRUM");
                spectrumSheet.Cells[1, 1].Value = "Frequency [Hz]";
                // The unit text comes from Masks.getUnit for the active scale and is the same in
                // all four value headers.
                spectrumSheet.Cells[1, 2].Value = "X-Axis [" + Masks.getUnit(MS.scale_activeFFTdata) + "]";
                spectrumSheet.Cells[1, 3].Value = "Y-Axis [" + Masks.getUnit(MS.scale_activeFFTdata) + "]";
                spectrumSheet.Cells[1, 4].Value = "Z-Axis [" + Masks.getUnit(MS.scale_activeFFTdata) + "]";
                spectrumSheet.Cells[1, 5].Value = "Total [" + Masks.getUnit(MS.scale_activeFFTdata) + "]";

                // Row 2 is bin 0. For Linear it holds the absolute DC components, for Logarithmic
                // 20·log10 of them (−Infinity when a component is exactly 0), and for any other
                // scale the first entries of the active FFT arrays.
                spectrumSheet.Cells[2, 1].Value = 0;
                switch (MS.scale_activeFFTdata)
                {
                    case "Linear":
                        spectrumSheet.Cells[2, 2].Value = Math.Abs(MS.DCcomponentX);
                        spectrumSheet.Cells[2, 3].Value = Math.Abs(MS.DCcomponentY);
                        spectrumSheet.Cells[2, 4].Value = Math.Abs(MS.DCcomponentZ);
                        spectrumSheet.Cells[2, 5].Value = Math.Abs(MS.DCcomponentABS);
                        break;
                    case "Logarithmic":
                        spectrumSheet.Cells[2, 2].Value = 20.0 * Math.Log10(Math.Abs(MS.DCcomponentX));
                        spectrumSheet.Cells[2, 3].Value = 20.0 * Math.Log10(Math.Abs(MS.DCcomponentY));
                        spectrumSheet.Cells[2, 4].Value = 20.0 * Math.Log10(Math.Abs(MS.DCcomponentZ));
                        spectrumSheet.Cells[2, 5].Value = 20.0 * Math.Log10(Math.Abs(MS.DCcomponentABS));
                        break;
                    default:
                        spectrumSheet.Cells[2, 2].Value = MS.ActiveFFTdataX[0];
                        spectrumSheet.Cells[2, 3].Value = MS.ActiveFFTdataY[0];
                        spectrumSheet.Cells[2, 4].Value = MS.ActiveFFTdataZ[0];
                        spectrumSheet.Cells[2, 5].Value = MS.getFFTtotal(0);
                        break;
                }


                // Bins from 1 on come straight from the active FFT arrays at row bin + 2; the
                // length of the X array sets the row count for all four value columns.
                for (int i = 1; i < MS.ActiveFFTdataX.Length; i++)
                {
                    spectrumSheet.Cells[i + 2, 1].Value = i * sampleFreq;
                    spectrumSheet.Cells[i + 2, 2].Value = MS.ActiveFFTdataX[i];
                    spectrumSheet.Cells[i + 2, 3].Value = MS.ActiveFFTdataY[i];
                    spectrumSheet.Cells[i + 2, 4].Value = MS.ActiveFFTdataZ[i];
                    spectrumSheet.Cells[i + 2, 5].Value = MS.getFFTtotal(i);
                }

                // second tab - TIME DOMAIN DATA
                string sheetname = "TIME DOMAIN";
                // The sheet name records whether DC offsets were subtracted.
                if (remove_DCoffs)
                    sheetname += " (without DC offset)";

                ExcelWorksheet TDdataSheet = workbook.Worksheets.Add(sheetname);
                TDdataSheet.Cells[1, 1].Value = "Time [s]";
                TDdataSheet.Cells[1, 2].Value = "X-Axis [uT]";
                TDdataSheet.Cells[1, 3].Value = "Y-Axis [uT]";
                TDdataSheet.Cells[1, 4].Value = "Z-Axis [uT]";
                TDdataSheet.Cells[1, 5].Value = "Magnitude [uT]";
                if (MS.BAND == BAND_LF)
                {
                    TDdataSheet.Cells[1, 6].Value = "X-Gyro [deg/s]"; // x
                    TDdataSheet.Cells[1, 7].Value = "Y-Gyro [deg/s]"; // y
                    TDdataSheet.Cells[1, 8].Value = "Z-Gyro [deg/s]"; // z
                }
                // Sampling rate for the time axis; row i gets time i / Fsampling, so at MF row
                // 4096 is 0.1 s. LF and High-B both use 4096 Hz.
                double Fsampling = 4096.0;
                if (MS.BAND == BAND_MF)
                    Fsampling = 40960.0;
                if (MS.BAND == BAND_HF)
                    Fsampling = 307200.0;
                double x_DCoffset, y_DCoffset, z_DCoffset;
                x_DCoffset = 0;
                y_DCoffset = 0;
                z_DCoffset = 0;
                // With remove_DCoffs the per-axis DC components are subtracted from every value,
                // and the magnitude column is computed from the offset-free values.
                if (remove_DCoffs)
                {
                    x_DCoffset = MS.DCcomponentX;
                    y_DCoffset = MS.DCcomponentY;
                    z_DCoffset = MS.DCcomponentZ;
                }

                // Gyro scale: raw × 1000 / 32768, so 32767 is written as about 999.97 deg/s and
                // −32768 as −1000.
                double IMUsensitivity = 1000.0 / 32768.0;
                for (int i = 0; i < MS.ActiveCalibratedDataX.Length; i++)
                {
                    TDdataSheet.Cells[i + 2, 1].Value = i / Fsampling;
                    TDdataSheet.Cells[i + 2, 2].Value = MS.ActiveCalibratedDataX[i] - x_DCoffset;
                    TDdataSheet.Cells[i + 2, 3].Value = MS.ActiveCalibratedDataY[i] - y_DCoffset;
                    TDdataSheet.Cells[i + 2, 4].Value = MS.ActiveCalibratedDataZ[i] - z_DCoffset;
                    TDdataSheet.Cells[i + 2, 5].Value = Math.Sqrt(Math.Pow(MS.ActiveCalibratedDataX[i] - x_DCoffset, 2.0) + Math.Pow(MS.ActiveCalibratedDataY[i] - y_DCoffset, 2.0) + Math.Pow(MS.ActiveCalibratedDataZ[i] - z_DCoffset, 2.0));
                    // Gyro columns are written for LF only; row i uses IMU entry i / 4, so 4096
                    // rows cover the 1024 IMU entries at four rows per entry.
                    if (MS.BAND == BAND_LF)
                    {
                        TDdataSheet.Cells[i + 2, 6].Value = MS.IMUdataX[i / 4] * IMUsensitivity;
                        TDdataSheet.Cells[i + 2, 7].Value = MS.IMUdataY[i / 4] * IMUsensitivity;
                        TDdataSheet.Cells[i + 2, 8].Value = MS.IMUdataZ[i / 4] * IMUsensitivity;
                    }
                }





                // after cells are set, convert to byte, then write to file:
                Byte[] bin = package.GetAsByteArray();
                try
                {
                    // Any failure writing the bytes, such as a locked or read-only target, returns
                    // −2 without a message.
                    File.WriteAllBytes(path, bin);
                }
                catch (Exception)
                {
                    return -2;
                }

            }

            return 0;
        }

        /// <summary>
        /// Writes two tab-separated files next to the chosen name: name_SPEC.csv with bins 0–1000
        /// and name_TD.csv with 4096 time rows. Numbers are formatted with the current culture, so
        /// the decimal separator follows system settings. Returns −2 as soon as either file fails
        /// and 0 when both are written; a failure on the second leaves the first in place.
        /// </summary>
        public int SavePlotsCSV(measurementSample MS, string pathWithoutExtension, bool remove_DCoffs)
        {
            // spectrum file
            string path = pathWithoutExtension + "_SPEC.csv";
            // Frequency, x, y, z, total
            try
            {
                // Same bin widths as the workbook export: LF and High-B 1 Hz, MF 10 Hz, HF 100 Hz.
                int sampleFreq = 1;
                if (MS.BAND == BAND_MF)
                    sampleFreq = 10;
                if (MS.BAND == BAND_HF)
                    sampleFreq = 100;
                using (StreamWriter sw = new StreamWriter(path))
                {
                    string unit = Masks.getUnit(MS.scale_activeFFTdata);
                    // Header row; columns are separated by tabs even though the extension is .csv.
                    string all = "Frequency [Hz]\t X-Axis [" + unit + "]\tY-Axis [" + unit + "]\tZ-Axis [" + unit + "]\tTotal [" + unit + "]";
                    sw.Write(all + "\n");
                    // Bin 0 row, chosen by scale as in the workbook export; here DCcomponentABS is
                    // used directly for the total column in both the Linear and Logarithmic cases.
                    sw.Write("0\t");
                    switch (MS.scale_activeFFTdata)
                    {
                        case "Linear":
                            sw.Write(Math.Abs(MS.DCcomponentX).ToString("F4"));
                            sw.Write("\t");
                            sw.Write(Math.Abs(MS.DCcomponentY).ToString("F4"));
                            sw.Write("\t");
                            sw.Write(Math.Abs(MS.DCcomponentZ).ToString("F4"));
                            sw.Write("\t");
                            sw.Write(MS.DCcomponentABS.ToString("F4"));
                            sw.Write("\n");
                            break;
                        case "Logarithmic":
                            sw.Write((20.0 * Math.Log10(Math.Abs(MS.DCcomponentX))).ToString("F4"));
                            sw.Write("\t");
                            sw.Write((20.0 * Math.Log10(Math.Abs(MS.DCcomponentY))).ToString("F4"));
                            sw.Write("\t");
                            sw.Write((20.0 * Math.Log10(Math.Abs(MS.DCcomponentZ))).ToString("F4"));
                            sw.Write("\t");
                            sw.Write((20.0 * Math.Log10(MS.DCcomponentABS)).ToString("F4"));
                            sw.Write("\n");
                            break;
                        default:
                            sw.Write(MS.ActiveFFTdataX[0].ToString("F4"));
                            sw.Write("\t");
                            sw.Write(MS.ActiveFFTdataY[0].ToString("F4"));
                            sw.Write("\t");
                            sw.Write(MS.ActiveFFTdataZ[0].ToString("F4"));
                            sw.Write("\t");
                            sw.Write(MS.getFFTtotal(0).ToString("F4"));
                            sw.Write("\n");
                            break;
                    }
                    
                    // Exactly 1000 further bins are written whatever the array length, so the
                    // active FFT arrays must hold at least 1001 entries; frequencies are written
                    // as whole numbers, e.g. bin 1000 at HF is 100000.
                    for (int i = 1; i < 1001; i++)
                    {
                        sw.Write((i * sampleFreq).ToString("D0"));
                        sw.Write("\t");
                        sw.Write(MS.ActiveFFTdataX[i].ToString("F4"));
                        sw.Write("\t");
                        sw.Write(MS.ActiveFFTdataY[i].ToString("F4"));
                        sw.Write("\t");
                        sw.Write(MS.ActiveFFTdataZ[i].ToString("F4"));
                        sw.Write("\t");
                        sw.Write(MS.getFFTtotal(i).ToString("F4"));
                        sw.Write("\n");
                    }

                    sw.Close();
                }
            }
            catch(Exception)
            {
                return -2;
            }


            /* Time domain file */
            path = pathWithoutExtension + "_TD.csv";
            // Time [s], x, y, z, magnitude, [gyro_x, gyro_y, gyro_z]
            string header;
            // The gyro headers appear only for LF, matching the extra values written in LF rows
            // below.
            if (MS.BAND == BAND_LF)
            {
                header = "Time [s]\tX-Axis [uT]\tY-Axis [uT]\tZ-Axis [uT]\tMagnitude [uT]\tX-Gyro [deg/s]\tY-Gyro [deg/s]\tZ-Gyro [deg/s]";
            }
            else
            {
                header = "Time [s]\tX-Axis [uT]\tY-Axis [uT]\tZ-Axis [uT]\tMagnitude [uT]";
            }

            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(header + "\n");
                    int i = 0;


                    double Fsampling = 4096.0;
                    if (MS.BAND == BAND_MF)
                        Fsampling = 40960.0;
                    if (MS.BAND == BAND_HF)
                        Fsampling = 307200.0;

                    double IMUsensitivity = 1000.0 / 32768.0;

                    double x_DCoffset, y_DCoffset, z_DCoffset;
                    x_DCoffset = 0; y_DCoffset = 0; z_DCoffset = 0;
                    if (remove_DCoffs)
                    {
                        x_DCoffset = MS.DCcomponentX;
                        y_DCoffset = MS.DCcomponentY;
                        z_DCoffset = MS.DCcomponentZ;
                    }
                    // Exactly 4096 rows are written, so the calibrated arrays must hold at least
                    // 4096 values; time, field and magnitude use eight decimals.
                    while (i < 4096)
                    {
                        sw.Write((i / Fsampling).ToString("F8"));
                        sw.Write("\t");
                        sw.Write((MS.ActiveCalibratedDataX[i] - x_DCoffset).ToString("F8"));
                        sw.Write("\t");
                        sw.Write((MS.ActiveCalibratedDataY[i] - y_DCoffset).ToString("F8"));
                        sw.Write("\t");
                        sw.Write((MS.ActiveCalibratedDataZ[i] - z_DCoffset).ToString("F8"));
                        sw.Write("\t");
                        sw.Write((Math.Sqrt(Math.Pow(MS.ActiveCalibratedDataX[i] - x_DCoffset, 2.0) + Math.Pow(MS.ActiveCalibratedDataY[i] - y_DCoffset, 2.0) + Math.Pow(MS.ActiveCalibratedDataZ[i] - z_DCoffset, 2.0))).ToString("F8"));

                        if (MS.BAND == BAND_LF)
                        {
                            // IMU index i / 4 maps rows 0–3 to entry 0 and row 4095 to entry 1023;
                            // gyro values use two decimals and each LF row ends with an extra tab.
                            int IMUi = i / 4;
                            sw.Write("\t");
                            sw.Write((MS.IMUdataX[IMUi] * IMUsensitivity).ToString("F2"));
                            sw.Write("\t");
                            sw.Write((MS.IMUdataY[IMUi] * IMUsensitivity).ToString("F2"));
                            sw.Write("\t");
                            sw.Write((MS.IMUdataZ[IMUi] * IMUsensitivity).ToString("F2"));
                            sw.Write("\t");
                        }

                        sw.Write("\n");
                        i++;
                    }

                    sw.Close();
                }
            }
            catch(Exception)
            {
                return -2;
            }
            return 0;
        }


        /// <summary>
        /// Exports the samples between StartTimestamp and StopTimestamp. Without extFileName the
        /// user picks .xlsx or .csv; with one, both formats are written beside it and only the CSV
        /// result is returned. Returns −1 on cancel and −3 for an unknown extension.
        /// </summary>
        public int SaveTimeline(MagnetometerMeasurementData MMdata, ELFUtilityApplicationSettings appSettings, Chart TimeLinePlot, DateTime StartTimestamp, DateTime StopTimestamp, string extFileName)
        {

            string saveExtension, filename;
            if (extFileName == "")
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = generateFileName_Date() + ".xlsx";
                dlg.AddExtension = true;
                dlg.DefaultExt = ".xlsx";
                dlg.Filter = "Excel Spreadsheet|*.xlsx|CSV file|*.csv";
                dlg.Title = "Where should the timeline file be saved?";
                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    return -1;
                }
                saveExtension = Path.GetExtension(dlg.FileName);
                filename = Path.ChangeExtension(dlg.FileName, null);
            }
            else
            {
                saveExtension = "both";
                // The extension of extFileName is dropped because each writer appends its own.
                filename = Path.ChangeExtension(extFileName, null);
            }




            switch (saveExtension)
            {
                case ".xlsx": return SaveTimelineXLSX(filename, MMdata, appSettings, TimeLinePlot, StartTimestamp, StopTimestamp);
                case ".csv": return SaveTimelineCSV(filename, MMdata, appSettings, TimeLinePlot, StartTimestamp, StopTimestamp);
                case "both":
                    SaveTimelineXLSX(filename, MMdata, appSettings, TimeLinePlot, StartTimestamp, StopTimestamp);
                    return SaveTimelineCSV(filename, MMdata, appSettings, TimeLinePlot, StartTimestamp, StopTimestamp);
                default: return -3;
            }
        }
        /// <summary>
        /// Builds one worksheet per band: rows 1–2 hold device, version, source file and FFT
        /// window, row 3 the headers, and data starts at row 4, each sample going to the sheet of
        /// its band. Per-frequency values are read from TimeLinePlot, so the chart must have been
        /// filled from the same MMdata. Shows a wait cursor and restores it on both exits; returns
        /// −2 on write failure.
        /// </summary>
        public int SaveTimelineXLSX(string pathWithoutExtension, MagnetometerMeasurementData MMdata, ELFUtilityApplicationSettings appSettings, Chart TimeLinePlot, DateTime StartTimestamp, DateTime StopTimestamp)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            string path = pathWithoutExtension + ".xlsx";




            using (var package = new ExcelPackage())
            {

                // first tab - LF
                ExcelWorkbook workbook = package.Workbook;
                // band measurements are sorted in separate tabs
                ExcelWorksheet LFdataSheet = workbook.Worksheets.Add("LF Band");//sheet 1
                ExcelWorksheet MFdataSheet = workbook.Worksheets.Add("MF Band");//sheet 2
                ExcelWorksheet HFdataSheet = workbook.Worksheets.Add("HF Band");//sheet 3
                ExcelWorksheet HALLdataSheet = workbook.Worksheets.Add("High-B Band");//sheet 4

                DeviceInfo dev_info = new DeviceInfo();
                // The ID text comes from DeviceInfo.getFullDeviceID, and the version string needs
                // four entries in VersionInfo.
                string ExportInfo = "Device ID: " + dev_info.getFullDeviceID(MMdata.deviceID); // id
                
                // version info
                ExportInfo = ExportInfo + " / Expom-ELF Utility v." + VersionInfo[0].ToString() + "." + VersionInfo[1].ToString() + "." + VersionInfo[2].ToString() + "." + VersionInfo[3].ToString();
                if (MMdata.isFromFile)
                {
                    ExportInfo = ExportInfo + " / Exported from File: " + Path.GetFileName(MMdata.filename);
                }
                LFdataSheet.Cells[1, 1].Value = ExportInfo;
                MFdataSheet.Cells[1, 1].Value = ExportInfo;
                HFdataSheet.Cells[1, 1].Value = ExportInfo;
                HALLdataSheet.Cells[1, 1].Value = ExportInfo;

                // adding info about used time domain window
                string ExportInfo2 = "FFT Window: " + MMdata.FFTwindow;
                LFdataSheet.Cells[2, 1].Value = ExportInfo2;
                MFdataSheet.Cells[2, 1].Value = ExportInfo2;
                HFdataSheet.Cells[2, 1].Value = ExportInfo2;
                HALLdataSheet.Cells[2, 1].Value = ExportInfo2;

                // One column cursor per sheet; each header write advances only its own sheet's
                // cursor, so the sheets can end up with different widths.
                int LFdataSheetPointer = 1;
                int MFdataSheetPointer = 1;
                int HFdataSheetPointer = 1;
                int HALLdataSheetPointer = 1;

                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Date and Time";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "Date and Time";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "Date and Time";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "Date and Time";

                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Sequence number";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "Sequence number";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "Sequence number";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "Sequence number";

                // Frequency headers show the name plus a single frequency when low and high bounds
                // match, else a range, e.g. "Name (50 Hz)" or "Name (40-60 Hz)". LF frequencies go
                // to both the LF and High-B sheets, MF and HF ones to their own sheet, and a
                // frequency with any other band code gets no column.
                for (int i = 0; i < appSettings.NofFreqs; i++)
                {
                    double freqLo = appSettings.FrequenciesLow[i];
                    double freqHi = appSettings.FrequenciesHi[i];

                    string TL_str = "";
                    
                    if (freqLo == freqHi)
                    {
                        TL_str = appSettings.FreqNames[i] + " (" + freqLo.ToString() + " Hz)";
                    }
                    else
                    {
                        TL_str = appSettings.FreqNames[i] + " (" + freqLo.ToString() + "-" + freqHi.ToString() + " Hz)";
                    }
                    

                    if (appSettings.MeasurementBand[i] == BAND_LF)
                    {
                        LFdataSheet.Cells[3, LFdataSheetPointer].Value = TL_str;
                        LFdataSheetPointer++;
                        HALLdataSheet.Cells[3, HALLdataSheetPointer].Value = TL_str;
                        HALLdataSheetPointer++;
                    }
                    if (appSettings.MeasurementBand[i] == BAND_MF)
                    {
                        MFdataSheet.Cells[3, MFdataSheetPointer].Value = TL_str;
                        MFdataSheetPointer++;
                    }
                    if (appSettings.MeasurementBand[i] == BAND_HF)
                    {
                        HFdataSheet.Cells[3, HFdataSheetPointer].Value = TL_str;
                        HFdataSheetPointer++;
                    }
                }

                // Linear and Logarithmic are plain scales, so no exposure index is named; any
                // other value is treated as a mask name whose index is given in percent.
                string TL_scale = "";
                if (MMdata.TL_ScaleOrMask == "Linear" || MMdata.TL_ScaleOrMask == "Logarithmic")
                {
                    TL_scale = "Exposure Index: None";
                }
                else
                {
                    TL_scale = "Exposure Index: " + MMdata.TL_ScaleOrMask + " [%]";
                }

                // Fixed columns after the frequency columns, in the same order on every sheet; the
                // data rows below write values in exactly this order, so headers and values must
                // change together.
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "DC component (total)";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "DC component (total)";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "DC component (total)";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "DC component (total)";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "DC component (X)";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "DC component (X)";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "DC component (X)";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "DC component (X)";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "DC component (Y)";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "DC component (Y)";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "DC component (Y)";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "DC component (Y)";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "DC component (Z)";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "DC component (Z)";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "DC component (Z)";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "DC component (Z)";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = TL_scale;
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = TL_scale;
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = TL_scale;
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = TL_scale;

                // general information
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS Fix";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS Fix";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS Fix";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS Fix";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS Lat";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS Lat";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS Lat";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS Lat";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS Lon";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS Lon";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS Lon";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS Lon";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS Altitude";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS Altitude";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS Altitude";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS Altitude";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS HDOP";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS HDOP";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS HDOP";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS HDOP";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS# Satellites";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS# Satellites";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS# Satellites";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS# Satellites";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "GPS Speed";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "GPS Speed";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "GPS Speed";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "GPS Speed";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Marker";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "Marker";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "Marker";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "Marker";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Battery charge %";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "Battery charge %";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "Battery charge %";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "Battery charge %";
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Measurement Mode";
                MFdataSheet.Cells[3, MFdataSheetPointer++].Value = "Measurement Mode";
                HFdataSheet.Cells[3, HFdataSheetPointer++].Value = "Measurement Mode";
                HALLdataSheet.Cells[3, HALLdataSheetPointer++].Value = "Measurement Mode";
                // Only the LF sheet gets a Movement Index column, matching the IMU value written
                // only in LF rows.
                LFdataSheet.Cells[3, LFdataSheetPointer++].Value = "Movement Index";


                // Header styling: gray fill and thin borders across row 3 from column 1 to each
                // sheet's cursor, which after the last increment points one column past the last
                // header.
                for (int i = 0; i < 4; i++)
                {
                    ExcelRange headerRange = LFdataSheet.Cells[3, 1, 3, LFdataSheetPointer];
                    if (i == 1)
                        headerRange = MFdataSheet.Cells[3, 1, 3, MFdataSheetPointer];
                    if (i == 2)
                        headerRange = HFdataSheet.Cells[3, 1, 3, HFdataSheetPointer];
                    if (i == 3)
                        headerRange = HALLdataSheet.Cells[3, 1, 3, HALLdataSheetPointer];

                    headerRange.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    headerRange.Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                    headerRange.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    headerRange.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    headerRange.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    headerRange.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                }




                // data rows
                int sampleIndex = 0;
                int LFppointer, MFppointer, HFppointer, HALLppointer;

                // Row cursors start at 4, below the info and header rows, and each advances only
                // when a sample of its band is written.
                LFppointer = 4;
                MFppointer = 4;
                HFppointer = 4;
                HALLppointer = 4;
                // Samples are visited in stored order; those before StartTimestamp are skipped and
                // the first one after StopTimestamp ends the export, so samples are expected in
                // ascending time order. sampleIndex counts every sample, skipped ones included,
                // because it also addresses the chart points.
                while (sampleIndex < MMdata.NofMeasurements)
                {
                    measurementSample currSample = MMdata.samples[sampleIndex];
                    if (currSample.dateTime < StartTimestamp)
                    {
                        sampleIndex++;
                        continue;
                    }
                    if (currSample.dateTime > StopTimestamp)
                        break;

                    int cPointer = 1;

                    // GPS fix text, marker (blank when 0) and mode text are computed once per
                    // sample and shared by the band branches.
                    string GPSfix = GPSfixToString(currSample.GPS_Fixtype);

                    string Marker;
                    if (currSample.MarkerFlag != 0)
                        Marker = currSample.MarkerFlag.ToString();
                    else
                        Marker = "";

                    string triggerSource = TriggerSourceToString(currSample.TriggerSource);

                    // Each band branch writes date, sequence number, one value per frequency of
                    // its band, DC values, exposure index, GPS fields, marker, battery and mode;
                    // only LF adds the movement index, stored as text with two decimals.
                    if (currSample.BAND == BAND_LF)
                    {
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.dateTime;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.sequenceNumber;

                        for (int j = 0; j < appSettings.NofFreqs; j++)
                        {
                            if (appSettings.MeasurementBand[j] == BAND_LF)
                            {
                                // The chart point index is the sample index. This relies on
                                // each series holding one point per sample, in the same order as
                                // MMdata.samples.
                                LFdataSheet.Cells[LFppointer, cPointer++].Value = TimeLinePlot.Series[j].Points[sampleIndex].YValues[0];
                            }
                        }

                        // DC values go total first, then X, Y and Z, matching the header order.
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.DCcomponentABS;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.DCcomponentX;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.DCcomponentY;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.DCcomponentZ;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = currSample.exportExposureIndex;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = GPSfix;
                        // The GPS character arrays become strings as stored, so these cells hold
                        // text rather than numbers.
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_Lat);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_Lon);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_Alt);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_HDOP);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_Nsat);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = new string(currSample.GPS_Speed);
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = Marker;
                        // Cast to double so the cell holds a number instead of a byte.
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = (double)currSample.Bat_SOC;
                        LFdataSheet.Cells[LFppointer, cPointer++].Value = triggerSource;
                        // The final LF column, written with the current cPointer and no further
                        // increment.
                        LFdataSheet.Cells[LFppointer, cPointer].Value = currSample.IMU_MovementIndex.ToString("F2");
                        LFppointer++;
                    }
                    if (currSample.BAND == BAND_MF)
                    {
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.dateTime;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.sequenceNumber;

                        for (int j = 0; j < appSettings.NofFreqs; j++)
                        {
                            if (appSettings.MeasurementBand[j] == BAND_MF)
                            {
                                MFdataSheet.Cells[MFppointer, cPointer++].Value = TimeLinePlot.Series[j].Points[sampleIndex].YValues[0];
                            }
                        }

                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.DCcomponentABS;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.DCcomponentX;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.DCcomponentY;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.DCcomponentZ;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = currSample.exportExposureIndex;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = GPSfix;

                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_Lat);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_Lon);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_Alt);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_HDOP);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_Nsat);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = new string(currSample.GPS_Speed);
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = Marker;
                        MFdataSheet.Cells[MFppointer, cPointer++].Value = (double)currSample.Bat_SOC;
                        MFdataSheet.Cells[MFppointer, cPointer].Value = triggerSource;
                        MFppointer++;
                    }
                    if (currSample.BAND == BAND_HF)
                    {
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.dateTime;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.sequenceNumber;

                        for (int j = 0; j < appSettings.NofFreqs; j++)
                        {
                            if (appSettings.MeasurementBand[j] == BAND_HF)
                            {
                                HFdataSheet.Cells[HFppointer, cPointer++].Value = TimeLinePlot.Series[j].Points[sampleIndex].YValues[0];
                            }
                        }

                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.DCcomponentABS;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.DCcomponentX;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.DCcomponentY;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.DCcomponentZ;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = currSample.exportExposureIndex;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = GPSfix;

                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_Lat);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_Lon);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_Alt);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_HDOP);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_Nsat);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = new string(currSample.GPS_Speed);
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = Marker;
                        HFdataSheet.Cells[HFppointer, cPointer++].Value = (double)currSample.Bat_SOC;
                        HFdataSheet.Cells[HFppointer, cPointer].Value = triggerSource;
                        HFppointer++;

                    }
                    // High-B rows take the LF frequency columns from the chart, matching the LF
                    // headers placed on this sheet.
                    if (currSample.BAND == BAND_HALL)
                    {
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.dateTime;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.sequenceNumber;

                        for (int j = 0; j < appSettings.NofFreqs; j++)
                        {
                            if (appSettings.MeasurementBand[j] == BAND_LF)
                            {
                                HALLdataSheet.Cells[HALLppointer, cPointer++].Value = TimeLinePlot.Series[j].Points[sampleIndex].YValues[0];
                            }
                        }

                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.DCcomponentABS;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.DCcomponentX;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.DCcomponentY;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.DCcomponentZ;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = currSample.exportExposureIndex;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = GPSfix;

                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_Lat);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_Lon);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_Alt);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_HDOP);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_Nsat);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = new string(currSample.GPS_Speed);
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = Marker;
                        HALLdataSheet.Cells[HALLppointer, cPointer++].Value = (double)currSample.Bat_SOC;
                        HALLdataSheet.Cells[HALLppointer, cPointer].Value = triggerSource;
                        HALLppointer++;

                    }

                    sampleIndex++;
                }

                // Column 1 from row 3 down to each row cursor gets a day/month/year time format so
                // the DateTime values display as dates.
                LFdataSheet.Cells[3, 1, LFppointer, 1].Style.Numberformat.Format = "dd/MM/yyyy HH:mm:ss";
                MFdataSheet.Cells[3, 1, MFppointer, 1].Style.Numberformat.Format = "dd/MM/yyyy HH:mm:ss";
                HFdataSheet.Cells[3, 1, HFppointer, 1].Style.Numberformat.Format = "dd/MM/yyyy HH:mm:ss";
                HALLdataSheet.Cells[3, 1, HALLppointer, 1].Style.Numberformat.Format = "dd/MM/yyyy HH:mm:ss";

                // AutoFit covers each sheet's used range; every sheet has at least its info and
                // header rows, so Dimension is not empty here.
                LFdataSheet.Cells[LFdataSheet.Dimension.Address].AutoFitColumns();
                MFdataSheet.Cells[MFdataSheet.Dimension.Address].AutoFitColumns();
                HFdataSheet.Cells[HFdataSheet.Dimension.Address].AutoFitColumns();
                HALLdataSheet.Cells[HALLdataSheet.Dimension.Address].AutoFitColumns();




                // after cells are set, convert to byte, then write to file:
                Byte[] bin = package.GetAsByteArray();
                try
                {
                    File.WriteAllBytes(path, bin);
                }
                catch (Exception)
                {
                    // The cursor is restored on the failure path as well, since this return skips
                    // the reset at the end.
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    return -2;
                }

            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return 0;
        }
        /// <summary>
        /// Writes every sample in the time window into one tab-separated file, with a Band column
        /// instead of separate sheets. A short info block (device ID, FFT window, source file,
        /// version, blank line, band names) comes before the column header. Dates use the invariant
        /// culture and other numbers the current culture. Returns −2 on any exception and 0
        /// otherwise, restoring the cursor on both paths.
        /// </summary>
        public int SaveTimelineCSV(string pathWithoutExtension, MagnetometerMeasurementData MMdata, ELFUtilityApplicationSettings appSettings, Chart TimeLinePlot, DateTime StartTimestamp, DateTime StopTimestamp)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            string path = pathWithoutExtension + ".csv";
            


            try
            {
                using (StreamWriter sw = new StreamWriter(path))
                {

                    string TL_scale = "";
                    if (MMdata.TL_ScaleOrMask == "Linear" || MMdata.TL_ScaleOrMask == "Logarithmic")
                    {
                        TL_scale = "Exposure Index: None";
                    }
                    else
                    {
                        TL_scale = "Exposure Index: " + MMdata.TL_ScaleOrMask + " [%]";
                    }

                    string columnHeader = "";

                    string currLine1 = "";

                    // info line 1: Version Info
                    DeviceInfo dev_info = new DeviceInfo();
                    currLine1 = currLine1 + "Device ID:\t" + dev_info.getFullDeviceID(MMdata.deviceID); // id
                    // Padding: the column header has 2 + NofFreqs + 18 cells, and "Device ID:"
                    // plus the ID make two, so NofFreqs + 18 tabs give this first line the same
                    // number of cells.
                    for (int i = 0; i < appSettings.NofFreqs + 18; i++)
                        currLine1 = currLine1 + "\t";
                    currLine1 = currLine1 + "\n";
                    currLine1 = currLine1 + "FFT Window:\t" + MMdata.FFTwindow + "\n";

                    currLine1 = currLine1 + "Original File Name:\t";
                    if (MMdata.isFromFile)
                    {
                        currLine1 = currLine1 + Path.GetFileName(MMdata.filename) + "\n";
                    }
                    else
                    {
                        currLine1 = currLine1 + "n.a.\n";
                    }

                    currLine1 = currLine1 + "ExpoM-ELF Utility version:\t" + VersionInfo[0].ToString() + "." + VersionInfo[1].ToString() + "." + VersionInfo[2].ToString() + "." + VersionInfo[3].ToString() + "\n";

                    currLine1 = currLine1 + "\n";
                    // The band-names row starts with a label and one tab, and each pass below adds
                    // a tab and a name, so the names land in column 3 onward, above their
                    // frequency columns.
                    currLine1 = currLine1 + "Band Names\t";



                    columnHeader = "Date and Time";
                    columnHeader = columnHeader + "\tSequence Number";

                    int NofFreqs = appSettings.NofFreqs;
                    for (int i = 0; i < NofFreqs; i++)
                    {
                        double freqLo = appSettings.FrequenciesLow[i];
                        double freqHi = appSettings.FrequenciesHi[i];

                        string TL_str = "";

                        if (freqLo == freqHi)
                        {
                            // Each frequency header shows a single value or a range and the unit
                            // uT, e.g. "50 Hz [uT]" or "40-60 Hz [uT]".
                            TL_str = freqLo.ToString() + " Hz [uT]";
                        }
                        else
                        {
                            TL_str = freqLo.ToString() + "-" + freqHi.ToString() + " Hz [uT]";
                        }
                        currLine1 = currLine1 + "\t" + appSettings.FreqNames[i];
                        columnHeader = columnHeader + "\t" + TL_str;
                    }
                    // Ends the band-names row and with it the info block.
                    sw.Write(currLine1 + "\n");
                    // DC order here is X, Y, Z, then abs; the values written per row below follow
                    // this same order.
                    columnHeader = columnHeader + "\tDC component (X)";
                    columnHeader = columnHeader + "\tDC component (Y)";
                    columnHeader = columnHeader + "\tDC component (Z)";
                    columnHeader = columnHeader + "\tDC component (abs)";
                    columnHeader = columnHeader + "\t" + TL_scale;
                    columnHeader = columnHeader + "\tBand";
                    columnHeader = columnHeader + "\tGPS Fix";
                    columnHeader = columnHeader + "\tGPS Lat";
                    columnHeader = columnHeader + "\tGPS Lon";
                    columnHeader = columnHeader + "\tGPS Altitude";
                    columnHeader = columnHeader + "\tGPS HDOP";
                    columnHeader = columnHeader + "\tGPS# Satellites";
                    columnHeader = columnHeader + "\tGPS Speed";
                    columnHeader = columnHeader + "\tMarker";
                    columnHeader = columnHeader + "\tTemperature";
                    columnHeader = columnHeader + "\tBattery Charge";
                    columnHeader = columnHeader + "\tMeasurement Mode";
                    columnHeader = columnHeader + "\tMovement Index";
                    sw.Write(columnHeader + "\n");
                    
                    int sampleIndex = 0;
                    // The loop is bounded by the point count of the first chart series, not by the
                    // number of samples. sampleIndex addresses both samples and chart points, so
                    // the two must stay in step.
                    while(sampleIndex < TimeLinePlot.Series[0].Points.Count)
                    {
                        // sampleIndex indexes MMdata.samples directly, so samples must hold at
                        // least as many entries as the first series has points.
                        measurementSample currSample = MMdata.samples[sampleIndex];
                        if(currSample.dateTime < StartTimestamp)
                        {
                            sampleIndex++;
                            continue;
                        }
                        if (currSample.dateTime > StopTimestamp)
                            break;

                        // The invariant culture gives a month/day/year time text that does not
                        // depend on system settings.
                        sw.Write(currSample.dateTime.ToString(CultureInfo.InvariantCulture));
                        sw.Write('\t');
                        // Sequence number right-aligned in a field at least four characters wide,
                        // e.g. "  42".
                        sw.Write(string.Format("{0,4}", currSample.sequenceNumber));

                        for (int i = 0; i < NofFreqs; i++)
                        {
                            sw.Write('\t');
                            // Every frequency column is written for every sample, whatever its
                            // band; an empty chart point is written as "n.a".
                            if (TimeLinePlot.Series[i].Points[sampleIndex].IsEmpty)
                            {
                                sw.Write("n.a");
                            }
                            else
                            {
                                sw.Write(TimeLinePlot.Series[i].Points[sampleIndex].YValues[0].ToString("F4"));
                            }

                        }
                        sw.Write("\t");
                        sw.Write(currSample.DCcomponentX.ToString("F4"));
                        sw.Write("\t");
                        sw.Write(currSample.DCcomponentY.ToString("F4"));
                        sw.Write("\t");
                        sw.Write(currSample.DCcomponentZ.ToString("F4"));
                        sw.Write("\t");
                        sw.Write(currSample.DCcomponentABS.ToString("F4"));
                        sw.Write("\t");
                        sw.Write(currSample.exportExposureIndex.ToString("F4"));
                        // Band label with its frequency range, chosen from the sample's band code.
                        int currBand = MMdata.samples[sampleIndex].BAND;
                        if (currBand == BAND_HALL)
                            sw.Write("\tHigh-B (DC-1kHz)");
                        if (currBand == BAND_LF)
                            sw.Write("\tLF (DC-1kHz)");
                        if (currBand == BAND_MF)
                            sw.Write("\tMF (DC-10kHz)");
                        if (currBand == BAND_HF)
                            sw.Write("\tHF (DC-100kHz)");
                        sw.Write("\t");
                        sw.Write(GPSfixToString(currSample.GPS_Fixtype));
                        sw.Write("\t");
                        // Write with a char array writes the characters themselves, so the GPS
                        // fields appear exactly as stored.
                        sw.Write(currSample.GPS_Lat);
                        sw.Write("\t");
                        sw.Write(currSample.GPS_Lon);
                        sw.Write("\t");
                        sw.Write(currSample.GPS_Alt);
                        sw.Write("\t");
                        sw.Write(currSample.GPS_HDOP);
                        sw.Write("\t");
                        sw.Write(currSample.GPS_Nsat);
                        sw.Write("\t");
                        sw.Write(currSample.GPS_Speed);
                        sw.Write("\t");
                        // A marker of 0 is written as a single space so the following columns keep
                        // their place.
                        if (MMdata.samples[sampleIndex].MarkerFlag != 0)
                            sw.Write(currSample.MarkerFlag);
                        else
                            sw.Write(" ");
                        sw.Write("\t");
                        // Temperature with one decimal, battery charge with a percent sign.
                        sw.Write(currSample.temperature.ToString("F1"));
                        sw.Write("\t");
                        sw.Write(currSample.Bat_SOC + "%");
                        sw.Write("\t");
                        sw.Write(TriggerSourceToString(currSample.TriggerSource));
                        sw.Write("\t");
                        // Movement index only for LF samples, "n.a" for the other bands.
                        if(MMdata.samples[sampleIndex].BAND == BAND_LF)
                            sw.Write(currSample.IMU_MovementIndex.ToString("F2"));
                        else
                            sw.Write("n.a");


                        sw.Write("\n");

                        sampleIndex++;
                    }
                    sw.Close();
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return -2;
            }

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return 0;
        }




        /// <summary>
        /// Maps a trigger-source code to text; 0 and any code outside 1–4 give "n.a".
        /// </summary>
        string TriggerSourceToString(int source_int)
        {
            string source_str = "n.a";
            switch(source_int)
            {
                case 0:
                    source_str = "n.a";
                    break;
                case TRIGGER_SOURCE_LOGGER:
                    source_str = "Logger";
                    break;
                case TRIGGER_SOURCE_PCUTILITY:
                    source_str = "PC Utility";
                    break;
                case TRIGGER_SOURCE_APP_NORMAL:
                    source_str = "App";
                    break;
                case TRIGGER_SOURCE_APP_LIVEDC:
                    source_str = "App (DC Live view)";
                    break;
            }
            return source_str;
        }

        /// <summary>
        /// Maps the fix-type character '0', '1' or '2' to "no fix", "2D" or "3D"; any other
        /// character, including a zero byte, gives "invalid".
        /// </summary>
        string GPSfixToString(char fixtype_char)
        {
            string GPS = "";
            switch (fixtype_char)
            {
                case '0':
                    GPS = "no fix";
                    break;
                case '1':
                    GPS = "2D";
                    break;
                case '2':
                    GPS = "3D";
                    break;
                default:
                    GPS = "invalid";
                    break;
            }
            return GPS;
        }

        /// <summary>
        /// Writes a KML file with one folder per configured frequency, holding an extruded square
        /// at each GPS-valid sample whose band covers that frequency, its height set by the field
        /// magnitude there. Settings come from init_fromFile("LOCAL") rather than from the caller.
        /// Returns −2 before any dialog if no sample has a usable fix, −1 on cancel and 0 after
        /// writing.
        /// </summary>
        public int SaveKML(MagnetometerMeasurementData dat, DateTime StartTimestamp, DateTime StopTimestamp)
        {



            int i = 0;
            ELFUtilityApplicationSettings appSettings = new ELFUtilityApplicationSettings();
            appSettings.init_fromFile("LOCAL");
            // HDOP limit from the setting: 100 / (setting + 0.1), so 50 gives about 1.996 and 0
            // gives 1000; a higher setting demands a lower HDOP, and the 0.1 keeps a zero setting
            // from dividing by zero.
            double GPS_threshold = 100.0 / (appSettings.GPSthreshold + 0.1);
            double hdop = 1000.0;

            string thisHDOP;

            // bar side length in degrees (meters per degree at the equator)
            double barSideDeg = appSettings.BarSideLength / 111319.9;
            // Bar height is the field magnitude multiplied by this factor.
            int barScale = appSettings.BarScale;

            // Scans for the first sample with a fix and an HDOP under the limit; reaching the end
            // without one returns −2, so no dialog appears for data with no usable position.
            while (i < dat.NofMeasurements)
            {
                // The five HDOP characters are joined into one string; three spaces in it mark a
                // missing value, and both that and an unparseable value get HDOP 1e6, far above
                // the limit for any setting of 0 or more.
                thisHDOP = string.Join("", dat.samples[i].GPS_HDOP);
                if (thisHDOP.Contains("   "))
                    hdop = 1e+6;
                else
                {
                    try
                    {
                        // Parsed with en-US so a dot is always the decimal separator.
                        hdop = Convert.ToDouble(thisHDOP, new CultureInfo("en-US"));
                    }
                    catch (Exception)
                    {
                        hdop = 1e+6;
                    }
                }
                
                if (dat.samples[i].GPS_Fixtype != '0' && hdop < GPS_threshold)
                    break;
                i++;
                if (i == dat.NofMeasurements)
                    return -2;
            }


            SaveFileDialog dlg = new SaveFileDialog();

            dlg.AddExtension = true;
            dlg.DefaultExt = ".kml";
            // The suggested name reuses the loaded file's base name when there is one, otherwise
            // the time-stamped default.
            if (dat.filename != "")
                dlg.FileName = Path.GetFileNameWithoutExtension(dat.filename) + ".kml";
            else
                dlg.FileName = generateFileName_Date() + ".kml";
            dlg.Filter = "KML files (*.kml)|*.kml| All files (*.*)|*.*";
            dlg.Title = "Where should the KML file be saved?";
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                return -1;
            }
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // Names and lower bounds are copied once; only the lower bound decides the band match
            // and the FFT bin.
            List<string> unitNames = new List<string>();
            List<double> frequenciesLo = new List<double>();

            for (int j = 0; j < appSettings.NofFreqs; j++)
            {
                unitNames.Add(appSettings.FreqNames[j]);
                frequenciesLo.Add(appSettings.FrequenciesLow[j]);
            }

            using (XmlWriter writer = XmlWriter.Create(dlg.InitialDirectory + dlg.FileName))
            {
                writer.WriteStartDocument();

                writer.WriteStartElement("kml");
                writer.WriteStartElement("Document");

                for (int j = 0; j < unitNames.Count; j++)
                {
                    // KML colors are aabbggrr, so the settings color is written as blue, green,
                    // red after an alpha byte: ff for opaque outlines, af for slightly transparent
                    // fills. Style ids styleCH0, styleCH1 and so on are referenced by index from
                    // the placemarks.
                    string colLine = "ff" + appSettings.getColor(j).B.ToString("x2") + appSettings.getColor(j).G.ToString("x2") + appSettings.getColor(j).R.ToString("x2");
                    string colBG = "af" + appSettings.getColor(j).B.ToString("x2") + appSettings.getColor(j).G.ToString("x2") + appSettings.getColor(j).R.ToString("x2");
                    writer.WriteStartElement("Style");
                    writer.WriteAttributeString("id", "styleCH" + j.ToString());
                    writer.WriteStartElement("PolyStyle");
                    writer.WriteElementString("color", colBG);
                    writer.WriteElementString("outline", "1");
                    writer.WriteEndElement();
                    writer.WriteStartElement("LineStyle");
                    writer.WriteElementString("color", colLine);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                // One collapsed folder per frequency; every pass rescans the samples of the time
                // window from the beginning.
                for (int j = 0; j < unitNames.Count; j++)
                {
                    writer.WriteStartElement("Folder");
                    writer.WriteElementString("open", "0");
                    writer.WriteElementString("name", unitNames[j]);
                    i = 0;
                    double magfield = 0;
                    while (i < dat.NofMeasurements)
                    {
                        measurementSample currSample = dat.samples[i];
                        
                        if (currSample.dateTime < StartTimestamp)
                        {
                            i++;
                            continue;
                        }
                        if (currSample.dateTime > StopTimestamp)
                            break;

                        /* only export frequencies that lie in the band of this sample */
                        int usedBand = currSample.BAND;
                        double freqLo = frequenciesLo[j];
                        // A frequency is exported only for samples whose band covers it: High-B
                        // below 990 Hz, LF up to 990, MF 991–9900, HF 9901–100000. Samples that do
                        // not match still have their HDOP parsed but produce no placemark.
                        bool selectionFlag = usedBand == BAND_HALL && freqLo < 990 || usedBand == BAND_LF && freqLo <= 990 || usedBand == BAND_MF && freqLo >= 991 && freqLo <= 9900 || usedBand == BAND_HF && freqLo >= 9901 && freqLo <= 100000;
                        if (selectionFlag)
                        {
                            int fsampling = 1;
                            if (usedBand == BAND_MF)
                                fsampling = 10;
                            if (usedBand == BAND_HF)
                                fsampling = 100;
                            // The FFT bin is the frequency divided by the band's bin width and
                            // rounded: 5000 Hz in MF (10 Hz bins) is bin 500, 50 Hz in LF is bin
                            // 50. The magnitude combines the three axes as sqrt(x² + y² + z²).
                            int bin = Convert.ToInt32(Math.Round(freqLo / fsampling));
                            magfield = Math.Sqrt(Math.Pow(currSample.FFTdataX[bin], 2.0) + Math.Pow(currSample.FFTdataY[bin], 2.0) + Math.Pow(currSample.FFTdataZ[bin], 2.0));
                        }


                        // hdop (horizontal dilution of precision) describes the accuracy of the GPS readings.
                        // it is transmitted as a string, but paresed to a double and then compared to a predetemined threshold
                        thisHDOP = string.Join("", currSample.GPS_HDOP);
                        // Same HDOP rule as the first scan, applied per sample so each placemark
                        // meets the limit.
                        if (thisHDOP.Contains("   "))
                            hdop = 1e+6;
                        else
                        {
                            try
                            {
                                hdop = Convert.ToDouble(thisHDOP, CultureInfo.GetCultureInfo("en-US"));
                            }
                            catch (Exception)
                            {
                                hdop = 1e+6;
                            }
                        }



                        if (dat.samples[i].GPS_Fixtype != '0' && hdop < GPS_threshold)
                        {
                            if (selectionFlag)
                            {
                                string[] points = new string[8];

                                // Corners of a square centered on the sample, half a bar side each
                                // way; for a northern, eastern position the order is east-north,
                                // east-south, west-south, west-north, and the first corner is
                                // repeated at the end to close the ring.
                                points[0] = LonToDecDeg(dat.samples[i].GPS_Lon, dat.samples[i].GPS_Lat, barSideDeg * 0.5);
                                points[1] = LatToDecDeg(dat.samples[i].GPS_Lat, barSideDeg * 0.5);
                                points[2] = LonToDecDeg(dat.samples[i].GPS_Lon, dat.samples[i].GPS_Lat, barSideDeg * 0.5);
                                points[3] = LatToDecDeg(dat.samples[i].GPS_Lat, -barSideDeg * 0.5);
                                points[4] = LonToDecDeg(dat.samples[i].GPS_Lon, dat.samples[i].GPS_Lat, -barSideDeg * 0.5);
                                points[5] = LatToDecDeg(dat.samples[i].GPS_Lat, -barSideDeg * 0.5);
                                points[6] = LonToDecDeg(dat.samples[i].GPS_Lon, dat.samples[i].GPS_Lat, -barSideDeg * 0.5);
                                points[7] = LatToDecDeg(dat.samples[i].GPS_Lat, barSideDeg * 0.5);

                                // Height above ground of the square: field magnitude × BarScale,
                                // e.g. 0.5 × 100 = 50.
                                double ofs = magfield * barScale;

                                writer.WriteStartElement("Placemark");
                                writer.WriteElementString("styleUrl", "#styleCH" + j.ToString());
                                writer.WriteStartElement("Polygon");
                                // extrude with relativeToGround draws the square at height ofs and
                                // fills down to the ground, so each sample appears as a bar.
                                writer.WriteElementString("extrude", "1");
                                writer.WriteElementString("altitudeMode", "relativeToGround");
                                writer.WriteStartElement("outerBoundaryIs");
                                writer.WriteStartElement("LinearRing");
                                // KML coordinates are longitude,latitude,altitude triples
                                // separated by spaces; en-US formatting keeps the dot as decimal
                                // separator.
                                writer.WriteElementString("coordinates", points[0] + "," + points[1] + "," + (ofs).ToString("0.0000", new CultureInfo("en-US")) + " " + points[2] + "," + points[3] + "," + (ofs).ToString("0.0000", new CultureInfo("en-US")) + " " + points[4] + "," + points[5] + "," + (ofs).ToString("0.0000", new CultureInfo("en-US")) + " " + points[6] + "," + points[7] + "," + (ofs).ToString("0.0000", new CultureInfo("en-US")) + " " + points[0] + "," + points[1] + "," + (ofs).ToString("0.0000", new CultureInfo("en-US")));
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                        }


                        i++;
                    }
                    // Closes this frequency's Folder.
                    writer.WriteEndElement();
                }
                // Closes Document and then kml, in reverse order of opening.
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteEndDocument();

            }
            return 0;
        }

        /// <summary>
        /// Converts stored latitude text, with degrees at 0–1, whole minutes at 2–3, fractional
        /// minutes at 5–8 and the hemisphere letter at 9, into signed decimal degrees with six
        /// decimals after adding offsetLat. "1230.0000S" gives 12 + 30/60 = 12.5, written as
        /// −12.500000. The offset is added before the sign is applied, so for southern positions it
        /// moves the point the other way.
        /// </summary>
        string LatToDecDeg(char[] lat, double offsetLat)
        {
            // Subtracting 0x30 turns each digit character into its numeric value.
            double degrees = 10 * (lat[0] - 0x30) + (lat[1] - 0x30);
            double minutes = 10 * (lat[2] - 0x30) + (lat[3] - 0x30) + 0.1 * (lat[5] - 0x30)
                + 0.01 * (lat[6] - 0x30) + 0.001 * (lat[7] - 0x30) + 0.0001 * (lat[8] - 0x30);

            degrees = degrees + minutes / 60.0 + offsetLat;

            if (lat[9] == 'S')
                degrees = -degrees;

            return degrees.ToString("0.000000", new CultureInfo("en-US"));
        }

        /// <summary>
        /// Same conversion for the 11-character longitude: degrees at 0–2, whole minutes at 3–4,
        /// fractional minutes at 6–9, hemisphere at 10. "00830.0000E" gives 8 + 30/60 = 8.500000,
        /// and a W negates the result.
        /// </summary>
        string LonToDecDeg(char[] lon, char[] lat, double offsetLon)
        {
            double latDegrees = 10 * (lat[0] - 0x30) + (lat[1] - 0x30);
            double degrees = 100 * (lon[0] - 0x30) + 10 * (lon[1] - 0x30) + (lon[2] - 0x30);
            double minutes = 10 * (lon[3] - 0x30) + (lon[4] - 0x30) + 0.1 * (lon[6] - 0x30)
                + 0.01 * (lon[7] - 0x30) + 0.001 * (lon[8] - 0x30) + 0.0001 * (lon[9] - 0x30);

            // The east-west offset is divided by cos(latitude) because a degree of longitude spans
            // fewer meters away from the equator; at 60° the divisor is 0.5, so the offset doubles
            // and the square keeps roughly equal sides on the ground. Only the whole latitude
            // degrees go into the cosine.
            degrees = degrees + minutes / 60.0 + offsetLon / Math.Cos(latDegrees / 180.0 * Math.PI);

            if (lon[10] == 'W')
                degrees = -degrees;

            return degrees.ToString("0.000000", new CultureInfo("en-US"));
        }



        /// <summary>
        /// Builds Export_ELF_YYYY-MM-DD_HHmm from the local clock; used as the suggested name in
        /// the save dialogs.
        /// </summary>
        string generateFileName_Date()
        {

            return "Export_ELF_" + DateTime.Now.Year.ToString("0000") + "-" + DateTime.Now.Month.ToString("00") + "-" + DateTime.Now.Day.ToString("00") + "_" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00");
        }
    }
}
