/*
 * Main form for a serial-connected measurement device. The constructor fills the FFT window
 * tables, and Form1_Load lists the COM ports and loads the settings. Connect opens the port at 1
 * Mbaud and runs the menu handshake, including unlock or password, the firmware check, an optional
 * clock sync and the calibration readout. Download starts DownloadProcess on a worker thread. It
 * pulls 61-sector blocks, verifies each one with a Fletcher-style checksum, parses it into a
 * measurementSample for MMdata, copies its raw bytes into RAWdata, and finally queues
 * CalcButton_Click on the UI thread. The UI thread and the worker share _serialPort, MMdata,
 * RAWdata and the ExpomDownloading and StopDLrequest flags.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Numerics;
using System.Collections;
using System.Diagnostics;
using System.Resources;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;

namespace MagnetometerViewer 
{
    public partial class MainWindow : Form 
    {
        // Member Variables

        private DeviceCommunication  devcom = new DeviceCommunication();
        private CalibrationClass DeviceCalData;
        private ELFUtilityApplicationSettings appSettings = new ELFUtilityApplicationSettings();
        private SWversionInfo SWvers = null;
        private DeviceInfo deviceinfos = null;
        private MagnetometerMeasurementData MMdata = new MagnetometerMeasurementData();
        /// <summary>
        /// Four-part version of this program, copied into SWvers and compared with the version
        /// fetched from the web in Form1_Shown.
        /// </summary>
        private int[] THIS_ELF_PCUTILITY_VERSION = { 1, 3, 5, 0 };
        
        /// <summary>
        /// Index of the sample to plot; a new download resets it to 0.
        /// </summary>
        private int PlottedSample;

        /// <summary>
        /// Working sample sized for 4096 points per axis; after a download it is replaced by the
        /// first downloaded sample.
        /// </summary>
        private measurementSample MS = new measurementSample(4096); 

        private byte[] RawBuf = new Byte[100000];
        /// <summary>
        /// Concatenated raw blocks of a download, 512*61 bytes per good sample; it is allocated for
        /// every block and shrunk when blocks are dropped.
        /// </summary>
        private LargeByteArray RAWdata = null;

        private double[][] TLdata = null;
        private DateTime[] TLdate = null;
        private int TLProgress = -1;
        private int[] MarkerData = null;

        /// <summary>
        /// Precomputed FFT window tables for 4096-point and 3072-point transforms, filled once in
        /// the constructor.
        /// </summary>
        double[] BoxcarWin = new double[4096];
        double[] FlattopWin = new double[4096];
        double[] FlattopWin3072 = new double[3072];
        double[] BlackmanHarrisWin = new double[4096];
        double[] BlackmanHarrisWin3072 = new double[3072];
        int selectedFFTWindow;


        /// <summary>
        /// Starts at BAND_LF (1); the constants below give the band codes.
        /// </summary>
        int selectedBand = BAND_LF;

        const int BAND_LF = 1;
        const int BAND_MF = 2;
        const int BAND_HF = 3;
        const int BAND_HALL = 0;

        private System.IO.Ports.SerialPort _serialPort;
        
        private ArrayList comports = new ArrayList();

        /// <summary>
        /// 1 while a device has passed the connect handshake, otherwise 0; DeviceDisconnect sends
        /// the 'u' byte only when it is 1.
        /// </summary>
        int ExpomConnected = 0;
        /// <summary>
        /// 1 while DownloadProcess runs; the download button uses it to decide between starting and
        /// stopping.
        /// </summary>
        int ExpomDownloading = 0;
        bool sampling = false;


        /// <summary>
        /// Set to 1 on the UI thread to ask the download worker to stop; the worker polls it in its
        /// wait loop and at each block and clears it when it exits.
        /// </summary>
        int StopDLrequest = 0;

        private Point? prevPosition;
        private DataPoint prevPoint;

        ToolTip tooltip = new ToolTip();
        ToolTip tooltip2 = new ToolTip();

        private IContainer components;
        private Button SearchButton;
        private ComboBox DropdownCOM;
        private Button CONNECTbutton;
        private Label SerialStatusLabel;
        private Chart TimeLinePlot;
        private Button SampleButt;
        private Chart MyFFTPlot;
        private Label DevInfoLabel;
        private ComboBox BandSelector;
        private Label label1;
        private Label sampleStatusLabel;
        private Label DCcomponentsLabel;
        private Label DcComponentsTXTLabel;
        private Button DowloadButton;
        private Button FormatButton;
        private HScrollBar MyScrollBar;
        private Label scrollInfo;
        private Label DownloadInfoLabel;
        private Button CalcButton;
        private Button SaveButton;
        private Button LoadButton;
        private Label DateTimeLabel;
        private Button ExportTimelineButton;
        private Button button3;
        private TabControl TimeFrequencyTab;
        private TabPage Spectrum;
        private TabPage TimeDomain;
        private Chart MyTimeDomainPlot;
        private CheckBox checkBoxX;
        private Label label8;
        private Label label9;
        private CheckBox checkBoxY;
        private CheckBox checkBoxZ;
        private CheckBox checkBoxTot;
        private Label label7;
        private TabControl TimeLineTab;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Chart ExposureIndexPlot;
        private PictureBox pictureBox1;
        private Button DeviceSettingsButton;
        private Label label11;
        private CheckBox DCoffsBox;
        private GroupBox AcqGroupBox;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private Button ApplicationSettingsButton;
        private Label label12;
        private Label BANDLabel;
        private PictureBox BatteryPictureBox;
        private Label BatPercentLabel;
        private Label BatVoltageLabel;
        private Label exposureIndexLabel;
        private Label GPSlabel;
        private Button ExportGPSButton;
        private System.Windows.Forms.Timer PlotWaitTimer;
        private ProgressBar TLProgressBar;
        private Label TLProgressNumbers;
        private Label TLProgressText;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem loadmmmFileToolStripMenuItem;
        private ToolStripMenuItem saveFilemmmToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem calibrationManagerToolStripMenuItem;
        private Label label3;
        private DateTimePicker StopTimePicker;
        private DateTimePicker StopDatePicker;
        private DateTimePicker StartTimePicker;
        private DateTimePicker StartDatePicker;
        private GroupBox groupBox1;
        private Button ResetDatePickersButton;
        private CheckBox checkBoxMarker;
        private Button TransientViewerButton;
        private ToolStripMenuItem transientVieverToolStripMenuItem;
        private System.Windows.Forms.Timer COM_monitor_timer;
        private CheckBox checkBoxExportSelection;
        private Label VersionLabel;
        private Button SetDateButton;
        private ComboBox FFTWindowSelector;
        private Label label4;
        private TabPage tabPage3;
        private Chart IMUPlot;
        private ComboBox MaskSelector;
        private Label label5;
        private Label label2;
        private Label label6;
        private CheckBox checkBoxPeak;
        private Label MovementIndexLabel;
        private CheckBox checkBoxLegend;
        private ToolStripMenuItem batchProcessorToolStripMenuItem;

        // Constructor
        /// <summary>
        /// initialize the form
        /// </summary>
 
        public MainWindow() 
            {
            InitializeComponent();
            BandSelector.SelectedIndex = 0;
            // The window formulas below are cosine sums with the constant term scaled to 1, so
            // values are not bounded by 1. For the flat-top table n = 0 gives 1 - 1.93 + 1.29 -
            // 0.388 + 0.028 = 0, and the middle gives 1 + 1.93 + 1.29 + 0.388 + 0.028 = 4.636. The
            // Blackman-Harris ends come to about -0.0001 and its middle to 2.787957.
            int N = 4096;
            int N3072 = 3072;
            double PI = Math.PI;
            for (int n = 0; n < N; n++)
            {
                 FlattopWin[n] = 1.0 - (1.93  * Math.Cos(2 * PI * n / (N - 1))) + (1.29 * Math.Cos(4 * PI * n / (N - 1))) - (0.388 * Math.Cos(6 * PI * n / (N - 1))) + (0.028 * Math.Cos(8 * PI * n / (N - 1)));
                 BlackmanHarrisWin[n] = 1.0 - (1.36147 * Math.Cos(2 * PI * n / (N - 1))) + (0.39392 * Math.Cos(4 * PI * n / (N - 1))) - (0.032567 * Math.Cos(6 * PI * n / (N - 1)));
                 
                BoxcarWin[n] = 1.0;
            }
            // The same two windows are computed again over N - 1 = 3071, so they taper fully
            // across a 3072-point frame instead of the 4096-point one.
            for (int n = 0; n < N3072; n++)
            {
                FlattopWin3072[n] = 1.0 - (1.93  * Math.Cos(2 * PI * n / (N3072 - 1))) + (1.29 * Math.Cos(4 * PI * n / (N3072 - 1))) - (0.388 * Math.Cos(6 * PI * n / (N3072 - 1))) + (0.028 * Math.Cos(8 * PI * n / (N3072 - 1)));
                BlackmanHarrisWin3072[n] = 1.0 - (1.36147 * Math.Cos(2 * PI * n / (N3072-1))) + (0.39392 * Math.Cos(4 * PI * n / (N3072 - 1))) - (0.032567 * Math.Cos(6 * PI * n / (N3072 - 1)));
            }

        }

        #region Form loading Methods

        private void Form1_Load(Object sender, EventArgs e)
        {
            // The port object is only created here; it is configured and opened later in
            // CONNECTbutton_Click.
            _serialPort = new System.IO.Ports.SerialPort();
            DeviceCalData = new CalibrationClass();
            foreach (string s in SerialPort.GetPortNames())
            {
                    comports.Add(s);
            }

            // Sorting is by string, so for example COM10 lists before COM3.
            comports.Sort();
            SearchButton.Enabled = true;
            DropdownCOM.Enabled = true;
            DropdownCOM.DataSource = comports;
            CONNECTbutton.Text = "Connect";
            SerialStatusLabel.ForeColor = System.Drawing.Color.Black;
            FFTWindowSelector.SelectedIndex = 0;
            MaskSelector.SelectedIndex = 0;

            // Settings are read before the plots are set up, because ApplyMainWinSettings applies
            // them to the window.
            appSettings.init_fromFile("LOCAL");
           

            setupTimeline();
            setupExposurePlot();
            ApplyMainWinSettings();
        }

        /// <summary>
        /// Runs the web version check after the window is visible, so that a slow request or the
        /// update dialog does not delay the first paint.
        /// </summary>
        private void Form1_Shown(Object sender, EventArgs e)
        {
            SWvers = new SWversionInfo();
            SWvers.THIS_ELF_PCUTILITY_VERSION = THIS_ELF_PCUTILITY_VERSION;
            VersionLabel.Text = "ExpoM-ELF Utility v"+SWvers.getAsString(SWvers.THIS_ELF_PCUTILITY_VERSION);
            int err = SWvers.getFromWeb();

            // Debug-only report of the check's error code, its validity flag, the comparison
            // result and the fetched version.
            if (Debugger.IsAttached)
            {
                string ver = "";
                ver = SWvers.WEBINFO_ELF_PCUTILITY_VERSION[0].ToString() + ".";
                ver+= SWvers.WEBINFO_ELF_PCUTILITY_VERSION[1].ToString() + ".";
                ver += SWvers.WEBINFO_ELF_PCUTILITY_VERSION[2].ToString() + ".";
                ver += SWvers.WEBINFO_ELF_PCUTILITY_VERSION[3].ToString();
                MessageBox.Show("Check finished\n\nError satus: "+
                    err.ToString()+"\nWebdatavalid = "+SWvers.WebDataValid.ToString()+"\nWebNewer = "+
                    SWvers.compareVersion(THIS_ELF_PCUTILITY_VERSION,SWvers.WEBINFO_ELF_PCUTILITY_VERSION).ToString()
                    + "\nWebVersion = " + ver);
            }
            // The dialog is shown only when the web data is valid and compareVersion reports the
            // fetched version as newer than this one.
            if (SWvers.WebDataValid &&
                SWvers.compareVersion(THIS_ELF_PCUTILITY_VERSION,SWvers.WEBINFO_ELF_PCUTILITY_VERSION))
            {
                string s1 = SWvers.getAsString(THIS_ELF_PCUTILITY_VERSION);
                string s2 = SWvers.getAsString(SWvers.WEBINFO_ELF_PCUTILITY_VERSION);
                SWupdateDialog dlg = new SWupdateDialog();
                dlg.LabelText = "A new version of this software is available.\n" +
                "\n"+
                "This version: "+s1+"\n"+
                "New version: "+s2+"\n\n"+
                " You can download it from our homepage.";
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Writes the current window state into appSettings before saving, so it is restored on the
        /// next start by ApplyMainWinSettings.
        /// </summary>
        private void Form1_Closing(object sender, EventArgs e)
        {
            StoreMainWinSettings(appSettings);
            appSettings.SaveToFile("LOCAL");
        }

        #endregion

        #region Methods

        #region Serial connection


        /// <summary>
        /// Rescans the ports only while no port is open. It disposes the old SerialPort and creates
        /// a fresh one, so any settings on the old object are lost. While a port is open, the combo
        /// box just shows that port's name.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            if (!_serialPort.IsOpen)
            {
                _serialPort.Dispose();
                _serialPort = new System.IO.Ports.SerialPort();
                comports.Clear();
                foreach (string s in SerialPort.GetPortNames())
                {
                        comports.Add(s);
                }

                comports.Sort();
                // The combo box does not see changes inside the ArrayList on its own, so unbinding
                // and rebinding forces it to reread the list. "none found" stays as the text only
                // when the list is empty.
                DropdownCOM.DataSource = null;
                DropdownCOM.Text = "none found";
                DropdownCOM.DataSource = comports;
                if(comports.Count > 0)
                    DropdownCOM.Text = (comports[0].ToString());
                DropdownCOM.Invalidate();
            }
            else
            {
                DropdownCOM.Text = _serialPort.PortName;
            }
        }

        /// <summary>
        /// Sends 'R' and six bytes: year minus 2000, then month, day, hour, minute and second. It
        /// then reads the clock back and reports success when the device time is within 3 seconds
        /// of the PC time. Each field reads DateTime.Now separately.
        /// </summary>
        public bool WriteRTC()
        {
            _serialPort.DiscardInBuffer();
            putSerialByte('R');
            putSerialByte(Convert.ToChar(DateTime.Now.Year-2000));
            putSerialByte(Convert.ToChar(DateTime.Now.Month));
            putSerialByte(Convert.ToChar(DateTime.Now.Day));
            putSerialByte(Convert.ToChar(DateTime.Now.Hour));
            putSerialByte(Convert.ToChar(DateTime.Now.Minute));
            putSerialByte(Convert.ToChar(DateTime.Now.Second));
            // Short pause before ReadRTC, which itself waits again before sending 'T'.
            Thread.Sleep(10);
            return (DateTime.Now - ReadRTC()).Duration() < TimeSpan.FromSeconds(3);
        }

        /// <summary>
        /// Sends 'T' and reads six raw bytes in the order year minus 2000, month, day, hour,
        /// minute, second. Each ReadByte blocks for up to the 2500 ms ReadTimeout and throws a
        /// TimeoutException after that. The DateTime constructor throws if the bytes do not form a
        /// valid date.
        /// </summary>
        public DateTime ReadRTC()
        {
            Thread.Sleep(10);
            int year;
            int month;
            int day;
            int hour;
            int min;
            int sec;
            // Any bytes left over from earlier traffic are discarded so that the six bytes read
            // next answer this request.
            _serialPort.DiscardInBuffer();
            putSerialByte('T');
            Thread.Sleep(10);
            year = _serialPort.ReadByte();
            year += 2000;
            month = _serialPort.ReadByte();
            day = _serialPort.ReadByte();
            hour = _serialPort.ReadByte();
            min = _serialPort.ReadByte();
            sec = _serialPort.ReadByte();
            return new DateTime(year, month, day, hour, min, sec);

        }

        private void CONNECTbutton_Click(object sender, EventArgs e)
        {
            int err = 0;
            // A SelectedValue of null covers an empty port list even when the text has been
            // edited.
            if(DropdownCOM.Text == "none found" || DropdownCOM.SelectedValue == null)
            {
                MessageBox.Show("Unable to connect:\nNo Ports found.");
                return;
            }

            if (ExpomConnected != 0) // CONNECT button works also as disconnect button
            {
                // 'u' is sent before closing, as DeviceDisconnect does. Writing to a device that
                // has been unplugged throws, and the port is closed anyway.
                try { _serialPort.DiscardInBuffer(); putSerialByte('u'); }
                catch (Exception)
                {
                    MessageBox.Show("Device has already been plugged out but was still connected.\nPlease restart it to begin a new measurement.");
                }
                _serialPort.Close();
                DropdownCOM.Enabled = true;
                SearchButton.Enabled = true;
                SerialStatusLabel.Text = "disconnected";
                SerialStatusLabel.ForeColor = System.Drawing.Color.Black;
                CONNECTbutton.Text = "Connect";
                BatteryPictureBox.Visible = false;
                BatPercentLabel.Visible = false;
                BatVoltageLabel.Visible = false;

                ExpomConnected = 0;
                DownloadInfoLabel.Text = "No data";
            }
            else // user wishes to connect to the device
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                CONNECTbutton.Enabled = false;
                SerialStatusLabel.Text = "Connecting...";
                SerialStatusLabel.Refresh();
                // 1 Mbaud, 8N1, no handshake. The 500000-byte read buffer lets a whole 31232-byte
                // download block (512*61) wait in the driver, and the 2.5 s timeout bounds every
                // ReadByte and ReadLine.
                _serialPort.PortName = DropdownCOM.SelectedValue.ToString();
                _serialPort.BaudRate = 1000000;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.ReadTimeout = 2500;
                _serialPort.ReadBufferSize = 500000;
                
                try
                {
                    _serialPort.Open();
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "Connection Error! \n\n1. Choose the right interface \n2. Make sure no other program is using it.");
                    SerialStatusLabel.Text = "no connection";
                    SerialStatusLabel.ForeColor = System.Drawing.Color.Black;
                    ExpomConnected = 0;
                    CONNECTbutton.Text = "Connect";
                    if (_serialPort.IsOpen)
                    {
                        _serialPort.DiscardInBuffer();
                        _serialPort.Close();
                    }
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    CONNECTbutton.Enabled = true;
                    BatteryPictureBox.Visible = false;
                    BatPercentLabel.Visible = false;
                    BatVoltageLabel.Visible = false;
                    return;
                }
                Thread.Sleep(10);
                _serialPort.DiscardInBuffer();
                bool locked = false;
                int count = 0;
                try
                {
                    // The two strings hold the last two lines read and start with values that
                    // match neither menu line. Each pass drains all pending lines, so str1 is the
                    // second-to-last line and str2 the last.
                    string str1;
                    string str2;
                    str1 = "nüt";
                    str2 = "au nüt";
                    // At most ten passes. A menu header followed by the unlock line (or by
                    // anything else, which leads to the password dialog) ends the loop. A
                    // disconnect banner gets an unlock byte. Any other state reopens the port,
                    // sends 'u' and waits 700 ms before the next pass.
                    while (count < 10)
                    {
                        while (_serialPort.BytesToRead != 0)
                        {
                            str1 = str2;
                            str2 = _serialPort.ReadLine();
                        }
                        if (str1 == "**** MM MENU ****")
                        {
                            if (str2 == "DEVICE IS UNLOCKED")
                            {
                                locked = false;
                            }
                            else
                            {
                                locked = true;
                                // The dialog uses the open port itself, and its locked field tells
                                // whether the code was accepted.
                                DeviceUnlockForm dlg = new DeviceUnlockForm();
                                dlg._serialPort = _serialPort;
                                dlg.ShowDialog();
                                locked = dlg.locked;
                            }
                            break;
                        }
                        else if(str2 == "**** MM DISCONNECTED ****")
                        {
                            putSerialByte('u'); // unlock
                        }
                        else
                        {
                            // Closing and reopening the port before sending 'u', then waiting 700
                            // ms, gives the device time to reset and print its menu before the
                            // next pass.
                            Thread.Sleep(50);
                            _serialPort.Close();
                            _serialPort.Open();
                            Thread.Sleep(10);
                            putSerialByte('u'); // unlock
                            Thread.Sleep(700); // wait for reset
                        }
                        count++;
                    }
                }
                catch (Exception)
                {
                    SerialStatusLabel.Text = "Com ERROR.";
                    DeviceDisconnect();
                    return;
                }
                // The connection is aborted here only when the unlock dialog reported the device
                // still locked.
                if (locked == true)
                {
                    MessageBox.Show("The entered code is incorrect.\nThe device is now disconnected");
                    SerialStatusLabel.Text = "Wrong password";
                    SerialStatusLabel.Refresh();
                    DeviceDisconnect();
                    return;
                }
                Thread.Sleep(100);
                // Device info is read before the firmware and error checks below, which use it or
                // the same open port.
                deviceinfos = updateDevInfo();

                err = SWvers.getFromDevice(_serialPort);
                if(err != 0)
                {
                    MessageBox.Show("Error getting firmware version information\n"+
                        " This device may be incompatible to this version of ExpoM-Utility (error code "+err.ToString()+")");
                }else{
                    // As in the web check, a true result is taken to mean the second version is
                    // newer, that is, the device firmware is older than 1.1.1.0. In that case the
                    // device is disconnected.
                    if(SWvers.compareVersion(SWvers.THIS_ELF_FW_VERSION, new int[] { 1, 1, 1, 0 }))
                    {
                        MessageBox.Show("WARNING: The firmware version on this device is not compatible "+
                        "to this ExpoM-ELF Utility version!\n\nPlease download and delete all data from the device and update "+
                        "its firmware to version 1.1.1.0 or newer");
                        SerialStatusLabel.Text = "FW update required";
                        DeviceDisconnect();
                        return;
                    }
                }

                if (deviceinfos.errorCode != 0)
                {
                    SerialStatusLabel.Text = "Com ERROR.";
                    DeviceDisconnect();
                    return;
                }

                // The clock is only offered for syncing when it is off by more than 10 minutes in
                // either direction. Duration() makes the difference positive.
                if ((DateTime.Now - ReadRTC()).Duration() > TimeSpan.FromMinutes(10))
                {
                    if (MessageBox.Show("The time on the device deviates from your PC's time by more than 10 minutes. Do you wish to synchronize the device time?", "Deviation of the device time", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        DialogResult dialoutput = DialogResult.None;
                        // The write is repeated as long as it fails and the user answers Yes. A
                        // successful write leaves dialoutput at None and ends the loop.
                        do
                        {
                            dialoutput = DialogResult.None;
                            if (!WriteRTC())
                            {
                                dialoutput = MessageBox.Show("An Error occurred while setting the time. Do you wish to try again?", "Setting device time failed", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                            }
                        }
                        while (dialoutput == DialogResult.Yes);
                    }
                }



                // The connected state is set only after every check has passed, so the Download
                // button's ExpomConnected test relies on this point.
                SerialStatusLabel.Text = "Connected to Device " + deviceinfos.getFullDeviceID(deviceinfos.ID);
                MMdata.deviceID = deviceinfos.ID;
                CONNECTbutton.Text = "Disconnect";
                CONNECTbutton.Enabled = true;
                ExpomConnected = 1;
                DeviceSettingsButton.Enabled = true;
                SampleButt.Enabled = true;

                DeviceCalData.DeviceID = deviceinfos.ID;
                // Return codes -1 and -2 both fall back to default calibration values. The FFT
                // coefficients are built from whichever values are in place.
                err = DeviceCalData.getCalDataFromDevice(_serialPort);
                if (err == -1) MessageBox.Show("Old Firmware (no cal readout); using default calibration values");
                if (err == -2) MessageBox.Show("Unknown cal readout error; using default calibration values");
                DeviceCalData.build_FFTcoefficients();
                COM_monitor_timer.Start();
            }
        }

        /// <summary>
        /// Used on failed connects as well as real disconnects. The unlock byte is sent only if the
        /// device had been marked connected, and the COM monitor timer is stopped even when the
        /// port was already closed.
        /// </summary>
        private void DeviceDisconnect()
        {
            CONNECTbutton.Enabled = true;
            if (_serialPort.IsOpen)
            {
                if (ExpomConnected == 1)
                {
                    putSerialByte('u');
                }
                _serialPort.Close();
                ExpomConnected = 0;
            }
            COM_monitor_timer.Stop();
        }

        /// <summary>
        /// Bytes are silently dropped while the port is closed. Convert.ToByte throws for chars
        /// above 255, which the callers here never pass.
        /// </summary>
        private void putSerialByte(char b)
        {
            if (_serialPort.IsOpen)
            {
                Byte[] c = new Byte[1];
                c[0] = Convert.ToByte(b);
                _serialPort.Write(c, 0, 1);
            }
        }

	    #endregion
         /// <summary>
         /// Beeps when no port is open and otherwise does nothing.
         /// </summary>
         private void LiveView_Button_Click (Object sender, EventArgs e)
        {
            if(!_serialPort.IsOpen)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }
        }

        private void DowloadButton_Click(object sender, EventArgs e)
        {
            if (ExpomConnected == 0) return;


            // Pressing the button during a download only raises the stop flag. The worker notices
            // it, cleans up and restores the button text itself.
            if (ExpomDownloading == 1)
            {
                StopDLrequest = 1;
                DowloadButton.Text = "Download Data";
            }
            else
            {
                // The worker thread gets the progress callback as its start argument and casts it
                // back in DownloadProcess.
                ObjectDelegate updateinfosDelegate = new ObjectDelegate(this.UpdateDownloadInfoLabel);
                Thread t = new Thread(this.DownloadProcess);
                t.Start(updateinfosDelegate);
                PlottedSample = 0;
                ExpomDownloading = 1;
                StopDLrequest = 0;
                DowloadButton.Text = "Stop Download";    
            }
        }
        /// <summary>
        /// Runs on a worker thread. Button updates go through BeginInvoke, while the progress
        /// delegate is called directly. The number of SD blocks from the device sets how many
        /// 61-sector blocks are requested, and each good block is parsed and stored. Defective
        /// blocks are skipped and later blocks are packed down in RAWdata.
        /// </summary>
        public void DownloadProcess(Object obj)
        {
            
            ObjectDelegate reportProgress = (ObjectDelegate)obj;

            if (!_serialPort.IsOpen)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            };
            

            DeviceInfo di = devcom.getDeviceInfo(_serialPort);
            int numSD = di.SD_Block_Address;
            // Fewer than 10 used blocks counts as no stored data.
            if (numSD < 10)
            {
                MessageBox.Show("There is no data stored on the device");
                DowloadButton.BeginInvoke(new Action(() => DowloadButton.Text = "Download Data"));
                ExpomDownloading = 0;                
                return;
            }


            appSettings.init_fromFile("LOCAL");
            // 'm' is sent once before the loop, and each block is then requested with 'M'.
            putSerialByte('m');

            MMdata = new MagnetometerMeasurementData();
            MMdata.deviceID = di.ID;
            // loop thru all samples
            byte[] SD_BufferFrag = new byte[512 * 61 + 10];
            // Expected raw size in bytes. For numSD = 123 it is 512 * 122 = 62464. The buffer is
            // allocated at full size up front and trimmed at the end if any blocks are dropped.
            long fileindex = 512 * ((long)numSD - 1);

            RAWdata = new LargeByteArray((ulong)fileindex);
            GC.Collect();

            int sector = 1;
            int checksumOk = 0;
            int tries=0;
            int S1 = 0;
            int S2 = 0;
            int ndefectsamples = 0;
            String defectnum = "";
            // Block addresses advance by 61 sectors of 512 bytes per measurement, starting at
            // sector 1. For example numSD = 123 gives two iterations, sector = 1 and 62.
            for (; sector < numSD; sector+=61)
            {
                if (this.StopDLrequest == 1)
                {

                    // Stopping ends the download early but keeps what has arrived. The buffer is
                    // trimmed to the bytes copied before this block, the first sample is shown and
                    // the calculation is queued on the UI thread.
                    reportProgress.Invoke("Download Stopped.", MMdata.NofMeasurements - 1, true);
                    MS = MMdata.samples[0];
                    StopDLrequest = 0;
                    // Each defective block left a 61*512 gap out of RAWdata, so the copied size is
                    // 512*(sector - 1) less those gaps. For example, sector 123 with one defect
                    // gives 512*(123 - 61 - 1) = 31232 bytes, one block.
                    long ressize = 512 * ((long)sector  - (long)61 * ndefectsamples - 1);
                    RAWdata.resize((ulong)ressize);
                    ExpomDownloading = 0;
                    DowloadButton.BeginInvoke(new Action(() => DowloadButton.Text = "Download Data"));
                    CalcButton.BeginInvoke(new Action(() => CalcButton_Click(new object(), new EventArgs())));
                    
                    return;
                }
                // Leftover bytes would shift the block boundary, so the input buffer is cleared
                // before each request.
                _serialPort.DiscardInBuffer();
                checksumOk = 0; tries = 0;
                // Each block is requested up to five times; after a checksum mismatch 'N' is sent
                // and the loop re-sends 'M'. If all five tries fail, checksumOk stays 0 and the
                // block is handled as defective below.
                while (checksumOk == 0 && tries < 5)
                {
                    putSerialByte('M');
                    // Busy-waits until a full block of 512*61 bytes has arrived or Stop Download is
                    // pressed, which ends the tries and leaves the stop to the next pass; the read
                    // buffer was sized to 500000 bytes on connect so one block always fits.
                    while (_serialPort.BytesToRead < 512 * 61 && StopDLrequest == 0) { }
                    if (StopDLrequest == 1)
                        break;

                    _serialPort.Read(SD_BufferFrag, 0, 512 * 61); // 31232=512*61
                    S1 = 0;
                    S2 = 0;
                    // Fletcher-style checksum over every byte except the last four, taken as
                    // 16-bit words with the low byte first. S1 is kept below 65535, and S2 is
                    // reduced only when it reaches 2^28 and once more at the end.
                    for (int pec = 0; pec < (512 * 61) - 4; pec += 2)
                    {
                        S1 = S1 + SD_BufferFrag[pec] + 256 * SD_BufferFrag[pec + 1];
                        if (S1 >= 65535) S1 = S1 - 65535;
                        S2 = S1 + S2;
                        if (S2 >= 268435456) S2 = S2 % 65535;
                    }
                    S2 = S2 % 65535;
                    // The device sends both sums big-endian in the last four bytes of the block,
                    // S1 first.
                    int S1IN = SD_BufferFrag[(512 * 61) - 4] * 256 + SD_BufferFrag[(512 * 61) - 3];
                    int S2IN = SD_BufferFrag[(512 * 61) - 2] * 256 + SD_BufferFrag[(512 * 61) - 1];
                    if (S1IN == S1 && S2IN == S2)
                    {
                        checksumOk = 1;
                        tries = 0;
                    }
                    else
                    {
                        checksumOk = 0;
                        tries++;
                        putSerialByte('N'); // no
                    }
                }
                // A block is accepted only if it starts with the 'MM2S' marker and passed the
                // checksum. Otherwise it is counted as defective.
                if (SD_BufferFrag[0] == 'M' && SD_BufferFrag[1] == 'M' && SD_BufferFrag[2] == '2' && SD_BufferFrag[3] == 'S' && checksumOk == 1)
                {
                    // The position accounts for the dropped blocks. For example, sector 62 after
                    // one defect maps to 512*61 - 1*512*61 = 0, so the block takes the place of
                    // the dropped one.
                    ulong curuIndex = 512 * ((ulong)sector - 1) - (ulong)ndefectsamples * 512 * 61;

                    RAWdata.copyInto(SD_BufferFrag, curuIndex, 512 * 61);
                    measurementSample MD = new measurementSample(4096);
                    MD.DataResolutionBits = 16;
                    int n = MD.DataResolutionBits / 8;
                    // Header fields, all big-endian: the device ID in bytes 4-7, a 3-byte sequence
                    // number in 8-10, the date and time in 11-16 (year offset 2000), the
                    // temperature in 17, then the GPS text fields in 24-62, the marker flag in 63,
                    // the battery in 64-66, the band in 69 and the axis sample counts in 70-75.
                    MD.DeviceID = 16777216 * SD_BufferFrag[4] + 65536 * SD_BufferFrag[5] + 256 * SD_BufferFrag[6] + SD_BufferFrag[7];
                    MD.sequenceNumber = 65536 * SD_BufferFrag[8] + 256 * SD_BufferFrag[9] + SD_BufferFrag[10];
                    MD.dateTime = new DateTime(2000 + SD_BufferFrag[11],
                                                    SD_BufferFrag[12],
                                                    SD_BufferFrag[13],
                                                    SD_BufferFrag[14],
                                                    SD_BufferFrag[15],
                                                    SD_BufferFrag[16]);
                    MD.temperature = SD_BufferFrag[17];
                    MD.GPS_Fixtype = (char)SD_BufferFrag[24];
                    for (int t = 0; t < 10; t++) MD.GPS_Lat[t] = (char)SD_BufferFrag[25 + t];
                    for (int t = 0; t < 11; t++) MD.GPS_Lon[t] = (char)SD_BufferFrag[35 + t];
                    for (int t = 0; t < 5; t++) MD.GPS_Alt[t] = (char)SD_BufferFrag[46 + t];
                    for (int t = 0; t < 5; t++) MD.GPS_HDOP[t] = (char)SD_BufferFrag[51 + t];
                    MD.GPS_Nsat[0] = (char)SD_BufferFrag[56];
                    MD.GPS_Nsat[1] = (char)SD_BufferFrag[57];
                    for (int t = 0; t < 5; t++) MD.GPS_Speed[t] = (char)SD_BufferFrag[58 + t];
                    MD.MarkerFlag = SD_BufferFrag[63];
                    MD.Bat_SOC = SD_BufferFrag[64];
                    MD.Bat_mV = 256 * SD_BufferFrag[65] + SD_BufferFrag[66];
                    MD.BAND = SD_BufferFrag[69];
                    MD.DataSizeX = 256 * SD_BufferFrag[70] + SD_BufferFrag[71];
                    MD.DataSizeY = 256 * SD_BufferFrag[72] + SD_BufferFrag[73];
                    MD.DataSizeZ = 256 * SD_BufferFrag[74] + SD_BufferFrag[75];
                    // The axes follow each other from byte 76, two big-endian bytes per value.
                    // With 4096 values per axis, Y starts at 76 + 8192 and Z at 76 + 16384. The
                    // loop runs DataSizeX times for all three axes.
                    int posZ = 0;
                    for (int t = 0; t < MD.DataSizeX; t++)
                    {
                        int posX;
                        int posY;

                        posX = 2 * t + 76;
                        posY = posX + n * MD.DataSizeX;
                        posZ = posY + n * MD.DataSizeY;
                        MD.RawDataX[t] = (short)((SD_BufferFrag[posX] << 8) | SD_BufferFrag[posX + 1]);
                        MD.RawDataY[t] = (short)((SD_BufferFrag[posY] << 8) | SD_BufferFrag[posY + 1]);
                        MD.RawDataZ[t] = (short)((SD_BufferFrag[posZ] << 8) | SD_BufferFrag[posZ + 1]);
                    }
                    // The motion-sensor data starts at 76 + 24576, just past three axes of 4096
                    // 16-bit values, and has 1024 values per axis in 2048-byte groups. It ends at
                    // byte 30795.
                    int Nimu = 1024;
                    int IMUaxisBytes = 2048;
                    int IMUoffset = 0;
                    for (int t = 0; t < Nimu; t++)
                    {

                        IMUoffset = 2 * t + 76 + 24576;
                        MD.IMUdataX[t] = (short)((SD_BufferFrag[IMUoffset] << 8) | SD_BufferFrag[IMUoffset + 1]);
                        MD.IMUdataY[t] = (short)((SD_BufferFrag[IMUoffset + IMUaxisBytes] << 8) | SD_BufferFrag[IMUoffset + IMUaxisBytes + 1]);
                        MD.IMUdataZ[t] = (short)((SD_BufferFrag[IMUoffset + 2 * IMUaxisBytes] << 8) | SD_BufferFrag[IMUoffset + 2 * IMUaxisBytes + 1]);
                    }
                    // A single byte at 30800, placed before the four checksum bytes that end the
                    // block.
                    MD.TriggerSource = SD_BufferFrag[30800];
                    MMdata.addSample(MD);


                    // For numSD = 123 and sector = 62, progress is 100*62/123 = 50.4% and (123 -
                    // 62)/61 = 1 block remains.
                    double progress = 100.0 * sector / numSD;
                    int blocks_remaining = (numSD - sector) / 61;
                    
                    reportProgress.Invoke(blocks_remaining.ToString() + " remaining (" + progress.ToString("F1") + "% done)", 0, false);
                }
                else // loop repeat for next sample after a time out once...
                {
                    // Handles a block that failed all five tries or had a bad header. The code
                    // sends one more 'M', waits for a full block or a stop request, discards the
                    // input, counts the defect and adds the current sample count to the defect
                    // list.
                    putSerialByte('M');
                    while (_serialPort.BytesToRead < 512 * 61 && StopDLrequest == 0) { }
                    _serialPort.DiscardInBuffer();
                    ndefectsamples++;
                    defectnum = defectnum + MMdata.NofMeasurements.ToString() + "; ";

                }

            }

            // finished with loop
            MS = MMdata.samples[0];
            // The final index passed is the number of samples minus one. The flags are cleared so
            // that the button starts a new download next time.
            reportProgress.Invoke("Done.", MMdata.NofMeasurements - 1, true);
            StopDLrequest = 0;
            ExpomDownloading = 0;
            if (ndefectsamples > 0)
            {
                MessageBox.Show("Corrupted samples (incorrect checksum) have been detected and were discarded from this measurement.\n (number of affected samples: "+ndefectsamples.ToString()+")");
                // Every dropped block shortens the raw data by 61*512 bytes. For two defects the
                // size becomes fileindex - 62464.
                int Dsize = 61*512*ndefectsamples;
                RAWdata.resize((ulong)fileindex - (ulong)Dsize);
            }
                // These UI updates are queued on the UI thread. The calculation then runs there on
                // the new MMdata, as it does after a stop.
                DowloadButton.BeginInvoke(new Action(() => DowloadButton.Text = "Download Data"));
                CalcButton.BeginInvoke(new Action(() => CalcButton_Click(new object(), new EventArgs())));
        }

        #endregion

} //mainwindow
}
