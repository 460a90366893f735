/*
 * Holds a three-axis magnetometer's calibration for four measurement bands and applies it to
 * measurement samples. The tables can be filled from the device over a serial port or from a
 * tab-separated text file; the constructor starts with gain 15 (0.3 for the Hall band), zero
 * offsets and drifts, and flat frequency responses. calibrate turns raw X/Y/Z samples into field
 * values using temperature-compensated gain and offset. correct_FFT divides spectra by per-bin
 * coefficients that build_FFTcoefficients interpolates from the ten-point frequency tables. Those
 * per-bin tables reflect the frequency tables only as of the last build_FFTcoefficients call,
 * which the constructor makes once.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.IO.Ports;
using System.IO;

namespace MagnetometerViewer
{
    public class CalibrationClass
    {
        /// <summary>
        /// Band codes as they appear in measurementSample.BAND; calibrate maps them to array
        /// indices LF=0, MF=1, HF=2, HALL=3, which differ from these codes.
        /// </summary>
        private const int BAND_LF = 1;
        private const int BAND_MF = 2;
        private const int BAND_HF = 3;
        private const int BAND_HALL = 0;
        /// <summary>
        /// Second byte sent, after 'c', by getCalDataFromDevice.
        /// </summary>
        public const int READ = 0;

        public int DeviceID;
        public DateTime CalDate;
        /// <summary>
        /// Gain per band index; calibrate divides offset-corrected raw values by it.
        /// </summary>
        public double[] CalX;
        public double[] CalY;
        public double[] CalZ;
        /// <summary>
        /// DC offset per band index, subtracted from raw values before the gain division.
        /// </summary>
        public double[] DCoffsX;
        public double[] DCoffsY;
        public double[] DCoffsZ;
        /// <summary>
        /// Filled from the device only; calibrate does not use them.
        /// </summary>
        public double[] userDCoffsX;
        public double[] userDCoffsY;
        public double[] userDCoffsZ;
        /// <summary>
        /// Temperature at which the gains and offsets apply unchanged; both drift terms scale with
        /// the difference from it.
        /// </summary>
        public double RefTemp;
        /// <summary>
        /// Gain change per degree of difference from RefTemp, per band index.
        /// </summary>
        public double[] tempcoGainX;
        public double[] tempcoGainY;
        public double[] tempcoGainZ;
        /// <summary>
        /// Offset change per degree of difference from RefTemp, per band index.
        /// </summary>
        public double[] tempcoOffsX;
        public double[] tempcoOffsY;
        public double[] tempcoOffsZ;
        /// <summary>
        /// Ten-point frequency responses per axis (0=X, 1=Y, 2=Z); build_FFTcoefficients spreads
        /// them over 1001 bins.
        /// </summary>
        public double[][] freqCalibrationLF;
        public double[][] freqCalibrationMF;
        public double[][] freqCalibrationHF;
        public double[][] freqCalibrationHALL;
        /// <summary>
        /// Per-bin divisors used by correct_FFT, 1001 entries per axis, derived from the
        /// freqCalibration tables.
        /// </summary>
        public double[][] FFT_corr_coefficientsLF;
        public double[][] FFT_corr_coefficientsMF;
        public double[][] FFT_corr_coefficientsHF;
        public double[][] FFT_corr_coefficientsHALL;

        public CalibrationClass()
        {
            DeviceID = 0;
            CalDate = DateTime.Now;
            // Default gains: 15 for band indices 0 to 2 and 0.3 for the Hall band at index 3.
            CalX = new double[] { 15, 15, 15, 0.3 };
            CalY = new double[] { 15, 15, 15, 0.3 };
            CalZ = new double[] { 15, 15, 15, 0.3 };
            DCoffsX = new double[4];
            DCoffsY = new double[4];
            DCoffsZ = new double[4];
            userDCoffsX = new double[4];
            userDCoffsY = new double[4];
            userDCoffsZ = new double[4];
            RefTemp = 20;
            tempcoGainX = new double[4];
            tempcoGainY = new double[4];
            tempcoGainZ = new double[4];
            tempcoOffsX = new double[4];
            tempcoOffsY = new double[4];
            tempcoOffsZ = new double[4];

            // Flat responses of 1 at all ten points, so the coefficients built below start at 1
            // and correct_FFT leaves spectra unchanged.
            freqCalibrationLF = new double[3][];
            freqCalibrationLF[0] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationLF[1] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationLF[2] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            freqCalibrationMF = new double[3][];
            freqCalibrationMF[0] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationMF[1] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationMF[2] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            freqCalibrationHF = new double[3][];
            freqCalibrationHF[0] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationHF[1] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationHF[2] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            freqCalibrationHALL = new double[3][];
            freqCalibrationHALL[0] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationHALL[1] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            freqCalibrationHALL[2] = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            FFT_corr_coefficientsLF = new double[3][];
            FFT_corr_coefficientsLF[0] = new double[1001];
            FFT_corr_coefficientsLF[1] = new double[1001];
            FFT_corr_coefficientsLF[2] = new double[1001];

            FFT_corr_coefficientsMF = new double[3][];
            FFT_corr_coefficientsMF[0] = new double[1001];
            FFT_corr_coefficientsMF[1] = new double[1001];
            FFT_corr_coefficientsMF[2] = new double[1001];

            FFT_corr_coefficientsHF = new double[3][];
            FFT_corr_coefficientsHF[0] = new double[1001];
            FFT_corr_coefficientsHF[1] = new double[1001];
            FFT_corr_coefficientsHF[2] = new double[1001];

            FFT_corr_coefficientsHALL = new double[3][];
            FFT_corr_coefficientsHALL[0] = new double[1001];
            FFT_corr_coefficientsHALL[1] = new double[1001];
            FFT_corr_coefficientsHALL[2] = new double[1001];

            // Must run after all arrays above exist, since it reads freqCalibration* and writes
            // FFT_corr_coefficients*.
            build_FFTcoefficients();
        }

        /// <summary>
        /// Fills the calibrated arrays, the per-sample magnitude, the mean (DC) per axis and the
        /// magnitude of that mean. Example for X at band index 0 with CalX=15, tempcoGainX=0.01,
        /// temperature 30, RefTemp 20 and zero offsets: the gain is 15 + 10*0.01 = 15.1, so a raw
        /// 1510 becomes 100. An unknown band code falls back to index 1, the MF values.
        /// </summary>
        public void calibrate(measurementSample MS)
        {
            int currentBand = 0;
            int i;
            int numSamples;
            int band = MS.BAND;

            switch (band) //choose measurement band
            {
                case BAND_LF:
                    currentBand = 0;
                    break;
                case BAND_MF:
                    currentBand = 1;
                    break;
                case BAND_HF:
                    currentBand = 2;
                    break;
                case BAND_HALL:
                    currentBand = 3;
                    break;
                default:
                    currentBand = 1;
                    break;
            }

            // With zero samples, the averages below divide 0 by 0 and become NaN.
            numSamples = MS.RawDataX.Length;

            double CalibChX = CalX[currentBand] + (MS.temperature - RefTemp) * tempcoGainX[currentBand];
            double CalibChY = CalY[currentBand] + (MS.temperature - RefTemp) * tempcoGainY[currentBand];
            double CalibChZ = CalZ[currentBand] + (MS.temperature - RefTemp) * tempcoGainZ[currentBand];
            double OffsetX = DCoffsX[currentBand] + (MS.temperature - RefTemp) * tempcoOffsX[currentBand];
            double OffsetY = DCoffsY[currentBand] + (MS.temperature - RefTemp) * tempcoOffsY[currentBand];
            double OffsetZ = DCoffsZ[currentBand] + (MS.temperature - RefTemp) * tempcoOffsZ[currentBand];

            // Zeroed first because the loop only adds into them.
            MS.DCcomponentX = 0;
            MS.DCcomponentY = 0;
            MS.DCcomponentZ = 0;
            // All raw and calibrated arrays must be at least as long as RawDataX.
            for (i = 0; i < numSamples; i++)
            {
                //remove Offset and divide for calibration factor 
                MS.CalibratedDataX[i] = (MS.RawDataX[i] - OffsetX) / CalibChX;
                MS.CalibratedDataY[i] = (MS.RawDataY[i] - OffsetY) / CalibChY;
                MS.CalibratedDataZ[i] = (MS.RawDataZ[i] - OffsetZ) / CalibChZ;

                MS.DCcomponentX += MS.CalibratedDataX[i];
                MS.DCcomponentY += MS.CalibratedDataY[i];
                MS.DCcomponentZ += MS.CalibratedDataZ[i];
                MS.CalibratedDataTotal[i] = Math.Sqrt((MS.CalibratedDataX[i] * MS.CalibratedDataX[i]) + (MS.CalibratedDataY[i] * MS.CalibratedDataY[i]) + (MS.CalibratedDataZ[i] * MS.CalibratedDataZ[i]));
            }

            // Dividing the sums by the count gives the mean of the calibrated values;
            // DCcomponentABS is the length of that mean vector, not the mean of
            // CalibratedDataTotal.
            MS.DCcomponentX /= numSamples;
            MS.DCcomponentY /= numSamples;
            MS.DCcomponentZ /= numSamples;
            MS.DCcomponentABS = Math.Sqrt((Math.Pow(MS.DCcomponentX, 2)) + (Math.Pow(MS.DCcomponentY, 2)) + (Math.Pow(MS.DCcomponentZ, 2)));
  
        }

        /// <summary>
        /// Divides the first 1001 bins of each axis spectrum by the band's coefficients in place,
        /// so FFTdataX/Y/Z need at least 1001 entries and a second call divides again. A
        /// coefficient of 0 gives infinity or NaN in that bin. Unknown band codes use the LF table,
        /// while calibrate falls back to MF.
        /// </summary>
        public void correct_FFT(measurementSample MS)
        {
            double[][] FFTcoefficients;

            int band = MS.BAND;

            switch (band) //choose measurement band
            {
                case BAND_LF:
                    FFTcoefficients = FFT_corr_coefficientsLF;
                    break;
                case BAND_MF:
                    FFTcoefficients = FFT_corr_coefficientsMF;
                    break;
                case BAND_HF:
                    FFTcoefficients = FFT_corr_coefficientsHF;
                    break;
                case BAND_HALL:
                    FFTcoefficients = FFT_corr_coefficientsHALL;
                    break;
                default:
                    FFTcoefficients = FFT_corr_coefficientsLF;
                    break;
            }
            for (int i = 0; i < 1001; i++)
            {
                MS.FFTdataX[i] /= FFTcoefficients[0][i];
                MS.FFTdataY[i] /= FFTcoefficients[1][i];
                MS.FFTdataZ[i] /= FFTcoefficients[2][i];
            }
        }

        /// <summary>
        /// Bins 0 to 99 get 1.0. From bin 100 on, point z of a frequency table sits at bin
        /// 100*(z+1), and bins between points are linear blends. Example: bin 250 gives z=1, z1=2,
        /// j=200, so the value is f[1] + (f[2]-f[1])*0.5. Bin 199 gives z=0, j=100 and weight 0.99
        /// toward f[1].
        /// </summary>
        public void build_FFTcoefficients()
        {
            for (int i = 0; i < 1000; i++)
            {
                if (i < 100)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        FFT_corr_coefficientsLF[j][i] = 1.0;
                        FFT_corr_coefficientsMF[j][i] = 1.0;
                        FFT_corr_coefficientsHF[j][i] = 1.0;
                        FFT_corr_coefficientsHALL[j][i] = 1.0;
                    }
                }
                else
                {
                    int z = (i - 100) / 100;
                    int z1 = z + 1;
                    int j = ((i / 100) * 100);
                    for (int k = 0; k < 3; k++)
                    {
                        FFT_corr_coefficientsLF[k][i] = freqCalibrationLF[k][z] + (freqCalibrationLF[k][z1] - freqCalibrationLF[k][z]) * (i - j) / 100.0;
                        FFT_corr_coefficientsMF[k][i] = freqCalibrationMF[k][z] + (freqCalibrationMF[k][z1] - freqCalibrationMF[k][z]) * (i - j) / 100.0;
                        FFT_corr_coefficientsHF[k][i] = freqCalibrationHF[k][z] + (freqCalibrationHF[k][z1] - freqCalibrationHF[k][z]) * (i - j) / 100.0;
                        FFT_corr_coefficientsHALL[k][i] = freqCalibrationHALL[k][z] + (freqCalibrationHALL[k][z1] - freqCalibrationHALL[k][z]) * (i - j) / 100.0;
                    }
                }
            }
            // The loop above stops at bin 999, so bin 1000 is set here directly to the last point,
            // index 9.
            for (int k = 0; k < 3; k++)
            {
                FFT_corr_coefficientsLF[k][1000] = freqCalibrationLF[k][9];
                FFT_corr_coefficientsMF[k][1000] = freqCalibrationMF[k][9];
                FFT_corr_coefficientsHF[k][1000] = freqCalibrationHF[k][9];
                FFT_corr_coefficientsHALL[k][1000] = freqCalibrationHALL[k][9];
            }
        }

        /// <summary>
        /// Reads the calibration block from the device and decodes it into the fields. Returns 0 on
        /// success and -1 if the first reply line is not "CAL MENU". Returns -2 if ReadLine throws,
        /// for example on timeout, or if the 516-byte block does not arrive in time. Fields are
        /// changed only after the whole block is in. Every multi-byte value is big-endian.
        /// </summary>
        public int getCalDataFromDevice(SerialPort _serialPort)
        {
            Thread.Sleep(10);
            // Drops stale input so that ReadLine below sees the reply to this command.
            _serialPort.DiscardInBuffer();
            putSerialByte(_serialPort, 'c');
            putSerialByte(_serialPort, (char)READ);
            try
            {
                string tmpstr = _serialPort.ReadLine();
                _serialPort.DiscardInBuffer();
                if (tmpstr != "CAL MENU")
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -2;
            }
            byte[] responseBytes = new byte[516];

            // Busy-waits until all 516 bytes arrive, at most for the port's read timeout; a table
            // that does not arrive in time counts as no reply (-2).
            DateTime deadline = DateTime.Now.AddMilliseconds(_serialPort.ReadTimeout);
            while (_serialPort.BytesToRead < 516)
            {
                // wait until 516 Bytes are available to be read
                if (DateTime.Now > deadline)
                    return -2;
            }

            _serialPort.Read(responseBytes, 0, 516);

            // Byte 0 is years since 2000; a month outside 1 to 12 or a day outside 1 to 31 falls
            // back to 1.
            int year = responseBytes[0] + 2000;
            int month = responseBytes[1];
            if ((month > 12) || (month <= 0))
            {
                month = 1;
            }
            int day = responseBytes[2];
            if ((day > 31) || (day <= 0))
            {
                day = 1;
            }
            CalDate = new DateTime(year, month, day, 0, 0, 0);
            // Byte 3 is the reference temperature as an unsigned whole number.
            RefTemp = responseBytes[3];

            // Layout for band index b=0..3 after the 4 header bytes: gains at bytes 4 to 27 (2
            // bytes each, X then Y then Z), DC offsets at 28 to 63 (3 bytes each), gain drifts at
            // 64 to 87 and offset drifts at 88 to 111 (2 bytes each).
            int offs = 4;
            for (int b = 0; b < 4; b++)
            {
                // A gain is an unsigned 16-bit value over 2000: bytes 0x75 0x30 give 30000 / 2000
                // = 15.
                CalX[b] = (((256.0 * responseBytes[offs + 2 * b + 0]) + responseBytes[offs + 2 * b + 1]) / 2000);
                CalY[b] = (((256.0 * responseBytes[offs + 2 * b + 8]) + responseBytes[offs + 2 * b + 9]) / 2000);
                CalZ[b] = (((256.0 * responseBytes[offs + 2 * b + 16]) + responseBytes[offs + 2 * b + 17]) / 2000);
                // Offsets are 24-bit values biased by 2^23 and scaled by 1/100: bytes 0x80 0x00
                // 0x64 give (8388608 + 100 - 8388608) / 100 = 1.0.
                DCoffsX[b] = ((65536.0 * responseBytes[offs + 3 * b + 24]) + (256.0 * responseBytes[offs + 3 * b + 25]) + responseBytes[offs + 3 * b + 26] - 8388608) / 100;
                DCoffsY[b] = ((65536.0 * responseBytes[offs + 3 * b + 36]) + (256.0 * responseBytes[offs + 3 * b + 37]) + responseBytes[offs + 3 * b + 38] - 8388608) / 100;
                DCoffsZ[b] = ((65536.0 * responseBytes[offs + 3 * b + 48]) + (256.0 * responseBytes[offs + 3 * b + 49]) + responseBytes[offs + 3 * b + 50] - 8388608) / 100;
                // Drifts are 16-bit values biased by 32768, divided by 100000 for gain and by 100
                // for offset; bytes 0x80 0x0A give 0.0001 as a gain drift and 0.1 as an offset
                // drift.
                tempcoGainX[b] = (((256.0 * responseBytes[offs + 2 * b + 60]) + responseBytes[offs + 2 * b + 61]) - 32768) / 100000;
                tempcoGainY[b] = (((256.0 * responseBytes[offs + 2 * b + 68]) + responseBytes[offs + 2 * b + 69]) - 32768) / 100000;
                tempcoGainZ[b] = (((256.0 * responseBytes[offs + 2 * b + 76]) + responseBytes[offs + 2 * b + 77]) - 32768) / 100000;
                tempcoOffsX[b] = (((256.0 * responseBytes[offs + 2 * b + 84]) + responseBytes[offs + 2 * b + 85]) - 32768) / 100;
                tempcoOffsY[b] = (((256.0 * responseBytes[offs + 2 * b + 92]) + responseBytes[offs + 2 * b + 93]) - 32768) / 100;
                tempcoOffsZ[b] = (((256.0 * responseBytes[offs + 2 * b + 100]) + responseBytes[offs + 2 * b + 101]) - 32768) / 100;
            }

            // Frequency points take bytes 112 to 351, 20 bytes per axis in the order LF X, Y, Z,
            // then MF, HF and HALL; each is an unsigned 16-bit value over 32768, so 0x80 0x00 is
            // 1.0.
            for (int i = 0; i < 10; i++)
            {
                freqCalibrationLF[0][i] = ((256.0 * responseBytes[offs + 108 + 2 * i]) + responseBytes[offs + 108 + 2 * i + 1]) / 32768.0;
                freqCalibrationLF[1][i] = ((256.0 * responseBytes[offs + 128 + 2 * i]) + responseBytes[offs + 128 + 2 * i + 1]) / 32768.0;
                freqCalibrationLF[2][i] = ((256.0 * responseBytes[offs + 148 + 2 * i]) + responseBytes[offs + 148 + 2 * i + 1]) / 32768.0;
                freqCalibrationMF[0][i] = ((256.0 * responseBytes[offs + 168 + 2 * i]) + responseBytes[offs + 168 + 2 * i + 1]) / 32768.0;
                freqCalibrationMF[1][i] = ((256.0 * responseBytes[offs + 188 + 2 * i]) + responseBytes[offs + 188 + 2 * i + 1]) / 32768.0;
                freqCalibrationMF[2][i] = ((256.0 * responseBytes[offs + 208 + 2 * i]) + responseBytes[offs + 208 + 2 * i + 1]) / 32768.0;
                freqCalibrationHF[0][i] = ((256.0 * responseBytes[offs + 228 + 2 * i]) + responseBytes[offs + 228 + 2 * i + 1]) / 32768.0;
                freqCalibrationHF[1][i] = ((256.0 * responseBytes[offs + 248 + 2 * i]) + responseBytes[offs + 248 + 2 * i + 1]) / 32768.0;
                freqCalibrationHF[2][i] = ((256.0 * responseBytes[offs + 268 + 2 * i]) + responseBytes[offs + 268 + 2 * i + 1]) / 32768.0;
                freqCalibrationHALL[0][i] = ((256.0 * responseBytes[offs + 288 + 2 * i]) + responseBytes[offs + 288 + 2 * i + 1]) / 32768.0;
                freqCalibrationHALL[1][i] = ((256.0 * responseBytes[offs + 308 + 2 * i]) + responseBytes[offs + 308 + 2 * i + 1]) / 32768.0;
                freqCalibrationHALL[2][i] = ((256.0 * responseBytes[offs + 328 + 2 * i]) + responseBytes[offs + 328 + 2 * i + 1]) / 32768.0;
            }

            // User offsets use the same 24-bit encoding at bytes 352 to 387, 12 bytes per axis;
            // the rest of the 516-byte block is not decoded.
            for (int i = 0; i < 4; i++)
            {
                userDCoffsX[i] = ((65536.0 * responseBytes[offs + 348 + 3 * i]) + (256.0 * responseBytes[offs + 348 + 3 * i + 1]) + responseBytes[offs + 348 + 3 * i + 2] - 8388608) / 100;
                userDCoffsY[i] = ((65536.0 * responseBytes[offs + 360 + 3 * i]) + (256.0 * responseBytes[offs + 360 + 3 * i + 1]) + responseBytes[offs + 360 + 3 * i + 2] - 8388608) / 100;
                userDCoffsZ[i] = ((65536.0 * responseBytes[offs + 372 + 3 * i]) + (256.0 * responseBytes[offs + 372 + 3 * i + 1]) + responseBytes[offs + 372 + 3 * i + 2] - 8388608) / 100;
            }

            return 0;
        }

        /// <summary>
        /// Lets the user pick a calibration file and fills the fields from its text sections.
        /// Returns 1 if the dialog is cancelled, 2 if the first non-empty line is not the expected
        /// header, and 0 otherwise. Lines are split on CR and LF with empty entries dropped, so
        /// blank lines never count as rows. Values are tab-separated and parsed with the invariant
        /// culture, so '.' is the decimal point whatever the system locale.
        /// </summary>
        public int getCalDataFromFile()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "EXPOM-ELF calibration file|*.ELFcal";
            openFileDialog1.Title = "Please choose a measurement file.";
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return 1;
            }
            StreamReader sr;
            sr = new StreamReader(openFileDialog1.FileName);
            string alltxt = sr.ReadToEnd();
            sr.Close();

            char[] lineChars = new[] { '\r', '\n' };
            char[] tabChar = new[] { '\t' };
            string[] lines = alltxt.Split(lineChars, StringSplitOptions.RemoveEmptyEntries);
            string[] items;

            if (lines[0] != "ExpoM-ELF Calibration File")
            {
                MessageBox.Show("Wrong File header");
                return 2;
            }
            int k = 1;
            // Each heading is searched forward from the last one found, so sections must appear in
            // this order, and a missing heading runs k past the end and throws
            // IndexOutOfRangeException; the three lines right after a heading are the X, Y and Z
            // rows.
            for (; lines[k] != "1. Linear Cal Factors"; k++) ;

            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            string[] itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            string[] itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            // Each row needs at least four values, one per band index; any further values are
            // ignored.
            for (int i = 0; i < 4; i++)
            {
                CalX[i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                CalY[i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                CalZ[i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            for (; lines[k] != "2. DC Offset"; k++) ;

            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 4; i++)
            {
                DCoffsX[i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                DCoffsY[i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                DCoffsZ[i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }
            for (; lines[k] != "3. Reference Temperature"; k++) ;
            // The reference temperature is a single value on the line after its heading.
            RefTemp = Convert.ToDouble(lines[k + 1], CultureInfo.InvariantCulture);

            for (; lines[k] != "4. Gain Drift"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 4; i++)
            {
                tempcoGainX[i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                tempcoGainY[i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                tempcoGainZ[i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            for (; lines[k] != "5. DC Offset Drift"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 4; i++)
            {
                tempcoOffsX[i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                tempcoOffsY[i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                tempcoOffsZ[i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            // This section holds the sub-headings LF:, MF:, HF: and HALL:, each followed by X, Y
            // and Z rows of at least ten values.
            for (; lines[k] != "6. FFT Correction"; k++) ;

            for (; lines[k] != "LF:"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 10; i++)
            {
                freqCalibrationLF[0][i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                freqCalibrationLF[1][i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                freqCalibrationLF[2][i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            for (; lines[k] != "MF:"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 10; i++)
            {
                freqCalibrationMF[0][i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                freqCalibrationMF[1][i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                freqCalibrationMF[2][i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            for (; lines[k] != "HF:"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 10; i++)
            {
                freqCalibrationHF[0][i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                freqCalibrationHF[1][i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                freqCalibrationHF[2][i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }

            for (; lines[k] != "HALL:"; k++) ;
            items = lines[k + 1].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsy = lines[k + 2].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);
            itemsz = lines[k + 3].Split(tabChar, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < 10; i++)
            {
                freqCalibrationHALL[0][i] = Convert.ToDouble(items[i], CultureInfo.InvariantCulture);
                freqCalibrationHALL[1][i] = Convert.ToDouble(itemsy[i], CultureInfo.InvariantCulture);
                freqCalibrationHALL[2][i] = Convert.ToDouble(itemsz[i], CultureInfo.InvariantCulture);
            }
            for (; lines[k] != "7. Cal Date"; k++) ;
            // An unreadable date shows a message and keeps the previous CalDate; every other parse
            // error above propagates as an exception.
            try
            {
                CalDate = Convert.ToDateTime(lines[k + 1], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                MessageBox.Show("invalid Date in CAL File");
            }

            return 0;
        }

        /// <summary>
        /// Writes one byte if the port is open and nothing otherwise; Convert.ToByte throws
        /// OverflowException for a char above 255.
        /// </summary>
        private void putSerialByte(SerialPort _serialPort, char b)
        {
            if (_serialPort.IsOpen)
            {
                byte[] writebytes = new byte[1];
                writebytes[0] = Convert.ToByte(b);
                _serialPort.Write(writebytes, 0, 1);
            }
        }
    }
}
