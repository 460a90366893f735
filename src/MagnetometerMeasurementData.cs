using System;
using System.Collections.Generic;

namespace MagnetometerViewer
{
    /// <summary>
    /// Container for one logging session; samples are appended in order and NofMeasurements mirrors
    /// samples.Count only while addSample is the sole way to add.
    /// </summary>
    class MagnetometerMeasurementData
    {
        public string filename = "";					// If data is read from file
        public List<measurementSample> samples;			// Scaled samples in uT
        public bool isempty;							// True if no data in the structure
        public int NofMeasurements;						// Number of measurement samples in the structure
        public bool isFromFile;							// Tells if this structure contains data read from file
        public bool saved;								// Tells if the data struct is not modified after last save (when is_isFromFile == true)
        public int deviceID;							// Device identifier
        public string FFTwindow;						// name of the currently selected FFT windowfiunction
        public string TL_ScaleOrMask;					// name of the currently selected time line y scale transform or mask
        public int errorcode;							// 0 = no error

        /// <summary>
        /// A new container is empty and unsaved, with the rectangular window and a linear time-line
        /// scale preselected.
        /// </summary>
        public MagnetometerMeasurementData()
        {
            this.samples = new List<measurementSample>();		// Constructor
            this.NofMeasurements = 0;
            this.deviceID = 0;
            this.isempty = true;
            this.saved = false;
            this.FFTwindow = "None (rectangular)";
            this.TL_ScaleOrMask = "Linear";
        }
        #region methods
        /// <summary>
        /// Keeps isempty and NofMeasurements in step with the list; adding directly to samples
        /// would leave them stale.
        /// </summary>
        public void addSample(measurementSample m)					// Method to add samples to the end of the List
        {
            samples.Add(m);
            isempty = false;
            NofMeasurements++;
        }
        /// <summary>
        /// No range check; an index outside 0..NofMeasurements-1 throws ArgumentOutOfRangeException
        /// from the list.
        /// </summary>
        public measurementSample getSample(int n)                   // Method to get a sample from a certain index
        {
            return samples[n];
        }
        #endregion
    }
    #region measurementSample
    /// <summary>
    /// One recorded burst: raw axis counts, calibrated and compensated time data, a 1001-bin
    /// spectrum per axis, and GPS, battery and trigger details.
    /// </summary>
    public class measurementSample
    {
        #region member variables
        #region DataBlock fields
        public int sequenceNumber;
        public int DataResolutionBits;						// Data is 8-bit or 16-bit
        public int DataBurstSize;							// Burst size, (number of samples in one measurement)
        public int DataSizeX;								// Raw data size as read from file, X-axis
        public int DataSizeY;								// Raw data size as read from file, Y-axis
        public int DataSizeZ;								// Raw data size as read from file, Z-axis

        public Int16[] RawDataX;							// Raw data as read from file, values 0 - 255 or -32768 - 32767
        public Int16[] RawDataY;							// Raw data as read from file, values 0 - 255 or -32768 - 32767
        public Int16[] RawDataZ;							// Raw data as read from file, values 0 - 255 or -32768 - 32767
        #endregion
        #region IMUblock fields
        public Int16[] IMUdataX;							// read from file, values -32768 - 32767
        public Int16[] IMUdataY;							// read from file, values -32768 - 32767
        public Int16[] IMUdataZ;							// read from file, values -32768 - 32767
        public double IMU_MovementIndex;					// accelerometer computed parameter
        public bool IMU_MovementIndexComputed;				// Tells if IMU movement variable has already been computed
        #endregion

        public double[] CalibratedDataX;						// Calibrated data in uT, X-axis
        public double[] CalibratedDataY;						// Calibrated data in uT, Y-axis
        public double[] CalibratedDataZ;						// Calibrated data in uT, Z-axis
        public double[] CalibratedDataTotal;					// Root Sum sqres, all axis combined
        public double[] CalibratedDataCompX;					// Compensated data in uT, X-axis
        public double[] CalibratedDataCompY;					// Compensated data in uT, Y-axis
        public double[] CalibratedDataCompZ;					// Compensated data in uT, Z-axis
        public double[] CalibratedDataCompTotal;				// Root Sum sqres, all axis combined and compensated
        public double[] ActiveCalibratedDataX;					// Currently displayed CalibratedData, X-axis
        public double[] ActiveCalibratedDataY;					// Currently displayed CalibratedData, Y-axis
        public double[] ActiveCalibratedDataZ;					// Currently displayed CalibratedData, Z-axis
        public double[] ActiveCalibratedDataTotal;				// Currently displayed CalibratedData, sum of all axis

        public double[] FFTdataX;							// Calibrated FFT in uT, X-axis (with or without compensation)
        public double[] FFTdataY;							// Calibrated FFT in uT, Y-axis
        public double[] FFTdataZ;							// Calibrated FFT in uT, Z-axis
        public int[] FFTpeakBins;							// Bin nr of peaks

        public double[] scaledFFTdataX;						// Calibrated FFT in uT, X-axis (with or without compensation), scaled if needed
        public double[] scaledFFTdataY;						// Calibrated FFT in uT, Y-axis, scaled if needed
        public double[] scaledFFTdataZ;						// Calibrated FFT in uT, Z-axis, scaled if needed

        public double[] ActiveFFTdataX;						// Currently displayed FFT data, X-axis
        public double[] ActiveFFTdataY;						// Currently displayed FFT data, Y-axis
        public double[] ActiveFFTdataZ;						// Currently displayed FFT data, Z-axis

        public double DCcomponentX;							// DC component, X-axis
        public double DCcomponentY;							// DC component, Y-axis
        public double DCcomponentZ;							// DC component, Z-axis
        public double DCcomponentABS;						// DC component amplitude
        public double temperature = -100;					// On Board Sensor temperature
        public double exposureIndex = double.NaN;					// maskIndex
        public double exportExposureIndex = double.NaN;				// max 20 micro second averaging, expressed in % of limit, as a function of time
        // used if not NaN
        public string scale_scaledFFTdata = "";					// "Logarithmic" or the name of a limit mask
        public string scale_activeFFTdata = "Linear";			// "Linear", "Logarithmic" or the name of a limit mask
        public string FFTwindow = "";							// "None (rectangular)", "Hann", "Hamming", "Flat new"
        // GPS GPRMC sentence fields---------------------------
        public DateTime dateTime;							// GPS UTC time ddmmyyhhmmss
        public char GPS_Fixtype;							// Free = V, valid = A
        public char[] GPS_Lat = { '0', '0', '0', '0', '.', '0', '0', '0', '0', 'X' };					// Latitude as such or ddmm.mmmm
        public char[] GPS_Lon = { '0', '0', '0', '0', '0', '.', '0', '0', '0', '0', 'Y' };				// Longditude, as such or as dddmm.mmmm
        public char[] GPS_Alt = new char[5];				// Altitude
        public char[] GPS_HDOP = new char[5];
        public char[] GPS_Nsat = new char[2];				// GPS sat's visible
        public char[] GPS_Speed = new char[5];				// Horizontal GPS speed
        // ------------------------------------------------------
        public int DeviceID;								// First ID byte
        public int MarkerFlag;
        public int Bat_SOC;									// Battery State of charge
        public int Bat_mV;									// On Board Sensor Battery mV
        public int BAND;
        public int TriggerSource;							// 0 = manual, 1 = key-press, 2 = batt level, 3 = interval, 4 = Timer 5 = bootup
        #endregion
        
        #region constructor
        /// <summary>
        /// length sets the raw and calibrated time arrays; the IMU arrays are fixed at 1024 and
        /// every spectrum array at 1001 bins, whatever length is.
        /// </summary>
        public measurementSample(int length)                //Constructor
        {
            #region DataBlock variables
            this.DataBurstSize = length;
            this.RawDataX = new Int16[length];
            this.RawDataY = new Int16[length];
            this.RawDataZ = new Int16[length];
            #endregion
            #region IMUblock variables
            this.IMUdataX = new Int16[1024];
            this.IMUdataY = new Int16[1024];
            this.IMUdataZ = new Int16[1024];
            this.IMU_MovementIndex = -1;
            this.IMU_MovementIndexComputed = false;
            #endregion

            this.CalibratedDataX = new double[length];
            this.CalibratedDataY = new double[length];
            this.CalibratedDataZ = new double[length];
            this.CalibratedDataTotal = new double[length];
            this.CalibratedDataCompX = new double[length];
            this.CalibratedDataCompY = new double[length];
            this.CalibratedDataCompZ = new double[length];
            this.CalibratedDataCompTotal = new double[length];
            // The Active arrays are aliases, not copies: they start pointing at the uncompensated
            // data, so writes to either show through both.
            this.ActiveCalibratedDataX = this.CalibratedDataX;
            this.ActiveCalibratedDataY = this.CalibratedDataY;
            this.ActiveCalibratedDataZ = this.CalibratedDataZ;
            this.ActiveCalibratedDataTotal = this.CalibratedDataTotal;
            this.FFTdataX = new double[1001];
            this.FFTdataY = new double[1001];
            this.FFTdataZ = new double[1001];
            this.scaledFFTdataX = new double[1001];
            this.scaledFFTdataY = new double[1001];
            this.scaledFFTdataZ = new double[1001];
            // Starts with the linear spectrum active, matching scale_activeFFTdata = "Linear".
            this.ActiveFFTdataX = this.FFTdataX;
            this.ActiveFFTdataY = this.FFTdataY;
            this.ActiveFFTdataZ = this.FFTdataZ;
            this.DCcomponentX = 0;
            this.DCcomponentY = 0;
            this.DCcomponentZ = 0;
        }
        #endregion
        #region methods


        /// <summary>
        /// Switching is done by swapping references; the check on X alone assumes all four Active
        /// arrays were always switched together.
        /// </summary>
        public void setActiveDataTo_Uncomp()
        {
            if (ActiveCalibratedDataX == CalibratedDataX) return;
            this.ActiveCalibratedDataX = this.CalibratedDataX;
            this.ActiveCalibratedDataY = this.CalibratedDataY;
            this.ActiveCalibratedDataZ = this.CalibratedDataZ;
            this.ActiveCalibratedDataTotal = this.CalibratedDataTotal;
        }
        public void setActiveDataTo_Comp()
        {
            if (ActiveCalibratedDataX == CalibratedDataCompX) return;
            this.ActiveCalibratedDataX = this.CalibratedDataCompX;
            this.ActiveCalibratedDataY = this.CalibratedDataCompY;
            this.ActiveCalibratedDataZ = this.CalibratedDataCompZ;
            this.ActiveCalibratedDataTotal = this.CalibratedDataCompTotal;
        }
        /// <summary>
        /// The scale label is reset even when the arrays were already active, so the label never
        /// stays on a stale mask name.
        /// </summary>
        public void setActiveFFTto_Unscaled()
        {
            if (ActiveFFTdataX != FFTdataX)
            {
                this.ActiveFFTdataX = FFTdataX;
                this.ActiveFFTdataY = FFTdataY;
                this.ActiveFFTdataZ = FFTdataZ;
            }
            this.scale_activeFFTdata = "Linear";
        }
        /// <summary>
        /// The active label is copied from scale_scaledFFTdata, so that field must already describe
        /// what the scaled arrays hold.
        /// </summary>
        public void setActiveFFTto_Scaled()
        {
            if (ActiveFFTdataX != scaledFFTdataX)
            {
                this.ActiveFFTdataX = scaledFFTdataX;
                this.ActiveFFTdataY = scaledFFTdataY;
                this.ActiveFFTdataZ = scaledFFTdataZ;
            }
            this.scale_activeFFTdata = this.scale_scaledFFTdata;
        }
        /// <summary>
        /// The index only has meaning when the active spectrum is a limit mask in percent; for the
        /// linear and dB views it reads NaN.
        /// </summary>
        public double getExposureIndex()
        {
            if (this.scale_activeFFTdata == "Linear" || this.scale_activeFFTdata == "Logarithmic") return double.NaN;
            return this.exposureIndex;
        }
        /// <summary>
        /// Returns the vector magnitude of one bin across X, Y and Z in the active scale. With
        /// forceLinAsSoure set, the result is always in uT regardless of the active scale.
        /// </summary>
        public double getFFTtotal(int index, bool forceLinAsSoure = false)
        {
            // Bin 0 is the DC bin; its linear value comes from DCcomponentABS, not from the
            // spectrum arrays.
            if (index == 0)
            {
                if (forceLinAsSoure || this.scale_activeFFTdata == "Linear")
                {
                    return DCcomponentABS;
                }
                else if (this.scale_activeFFTdata == "Logarithmic")
                {
                    // With DCcomponentABS = 10 uT this gives 20 dBuT; a zero value gives negative
                    // infinity.
                    return (20 * Math.Log10(DCcomponentABS));
                }
                else
                {
                    // For a mask scale the per-axis percentages are combined as a vector, e.g. 30
                    // % and 40 % give 50 %.
                    return Math.Sqrt(ActiveFFTdataX[0] * ActiveFFTdataX[0] + ActiveFFTdataY[0] * ActiveFFTdataY[0] + ActiveFFTdataZ[0] * ActiveFFTdataZ[0]);
                }
            }
            else
            {
                if (forceLinAsSoure || this.scale_activeFFTdata == "Linear")
                {
                    return Math.Sqrt(FFTdataX[index] * FFTdataX[index] + FFTdataY[index] * FFTdataY[index] + FFTdataZ[index] * FFTdataZ[index]);
                }
                else if (this.scale_activeFFTdata == "Logarithmic")
                {
                    // The dB value is taken of the combined magnitude, not summed from the
                    // per-axis dB arrays; e.g. axes 3, 4, 0 uT give 5 uT, about 14 dBuT.
                    return (20 * Math.Log10(Math.Sqrt(FFTdataX[index] * FFTdataX[index] + FFTdataY[index] * FFTdataY[index] + FFTdataZ[index] * FFTdataZ[index])));
                }
                else
                {
                    return Math.Sqrt(ActiveFFTdataX[index] * ActiveFFTdataX[index] + ActiveFFTdataY[index] * ActiveFFTdataY[index] + ActiveFFTdataZ[index] * ActiveFFTdataZ[index]);
                }
            }
        }

        #endregion
    }
    #endregion
}
