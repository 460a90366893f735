/*
 * Provides a settings dialog for an ExpoM-ELF logger, talking to it over the serial port that the
 * caller assigns to _serialPort before showing the form. On load, if the port is open and devInf
 * has a positive ID, the dialog enables its controls and fills them from EEPROM reads, the
 * lock-code bytes, the firmware version line and CalDataInfo; otherwise the controls stay
 * disabled. Each EEPROM access is a three-byte command: 'e' or 'E', a zero byte, then an address
 * character. A read returns one byte, and a write sends a value byte and waits for a zero
 * acknowledge. Apply writes the control values back and closes the form, while export and import
 * move the same values through an ELFDeviceSettings file without touching the device.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    public class DeviceSettingsForm : Form
    {
        /// <summary>
        /// Public and set by the caller, not by the constructor, so it must be assigned before the
        /// form loads; it is also handed to the firmware and lock-code dialogs.
        /// </summary>
        public System.IO.Ports.SerialPort _serialPort;
        /// <summary>
        /// Only CalDate is read here, during Load when a device is connected.
        /// </summary>
        public CalibrationClass CalDataInfo;
        /// <summary>
        /// Load treats an ID greater than zero as a connected device.
        /// </summary>
        public DeviceInfo devInf;
        private MainWindow mainWindow;
        public int newLockcode = 0x0ffffff; // default lock code (all ff)

        /// <summary>
        /// The parent window supplies the clock read and write used by the RTC buttons.
        /// </summary>
        public DeviceSettingsForm(MainWindow parent)
        {
            InitializeComponent();
            mainWindow = parent;
        }

        private void DeviceSettingsForm_Load(object sender, EventArgs e)
        {
            // The && short-circuits, so devInf is only dereferenced when the port is open;
            // _serialPort itself must not be null.
            if (_serialPort.IsOpen && devInf.ID > 0)
            {
                // device connected
                SaveSettingsButton.Enabled = true;
                RTCbutton.Enabled = true;
                RTCsetButton.Enabled = true;
                IntervalSelector.Enabled = true;
                IntervalLabel.Enabled = true;
                checkGPS.Enabled = true;
                checkWiFi.Enabled = true;
                checkIMU.Enabled = true;
                ImuCalButton.Enabled = true;
                CheckLF.Enabled = true;
                CheckMF.Enabled = true;
                CheckHF.Enabled = true;
                CheckHALL.Enabled = true;
                SetPWButton.Enabled = true;

                SaveConfigButton.Enabled = true;
                LoadConfigButton.Enabled = true;

                
                connectionstatusLabel.Text = "Connected to ExpoM-ELF (device ID = " + devInf.getFullDeviceID(devInf.ID)+")";
                connectionstatusLabel.ForeColor = System.Drawing.Color.DarkGreen;

                // read EEPROM settings
                ReadEEPROMsettings();

                // The device clock is read after the EEPROM settings, so every exchange on the
                // port finishes before the next one starts.
                RTClabel.Text = mainWindow.ReadRTC().ToString();

                //read firmware version
                FWinfoLabel.Text = getFWversion();

                // calibration date
                CaldataInfoLabel.ForeColor = System.Drawing.Color.Black;
                // Dates up to 2017-01-01, including the DateTime default, are shown as n.a.
                if (CalDataInfo.CalDate > (new DateTime(2017,1,1)))
                {
                    CaldataInfoLabel.Text = "Calibration Date: " + CalDataInfo.CalDate.ToString("yyyy-MM");
                    // More than 730 days old turns the label dark red; for example, a calibration
                    // in 2020-03 shown in 2022-04 is about 760 days old.
                    if ((DateTime.Now - CalDataInfo.CalDate)> TimeSpan.FromDays(2*365))
                    {
                        CaldataInfoLabel.ForeColor = System.Drawing.Color.DarkRed;
                    }
                }
                else {
                    CaldataInfoLabel.Text = "Calibration Date: n.a.";
                }

            }
            else
            {
                // The controls stay disabled as set in InitializeComponent, so only Cancel and
                // Firmware Update can be used.
                RTClabel.Text = "";
                connectionstatusLabel.Text = "No device connected";
                connectionstatusLabel.ForeColor = System.Drawing.Color.DarkRed;
            }
        }

        private void RTCbutton_Click(object sender, EventArgs e)
        {
            DateTime devDt = mainWindow.ReadRTC();
            RTClabel.Text = devDt.ToString();
        }

        private void RTCsetButton_Click(object sender, EventArgs e)
        {
            // WriteRTC reports success as a bool; on failure the label keeps its previous text.
            if (mainWindow.WriteRTC())
            {
                RTClabel.Text = "Sync Successful";
            }
            else
            {
                MessageBox.Show("Error setting time");
            }
        }

       /// <summary>
       /// Reads six EEPROM bytes in a fixed order and applies them to the controls, then refreshes
       /// the lock label, which issues three more reads.
       /// </summary>
       private void ReadEEPROMsettings()
        {
            System.Threading.Thread.Sleep(10);
            // The short pause and the discard clear leftover input, so each ReadByte that follows
            // is the reply to the read command just sent.
            _serialPort.DiscardInBuffer();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte(':');
            // ReadByte blocks until a byte arrives or the port's read timeout expires.
            int GPSon = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte(';');
            int WiFion = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('?');
            int IMUon = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('>');
            int mFbands = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('<');
            int measInterval = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('=');
            // The interval is stored in quarter seconds as a low byte and a high byte, for example
            // 144 and 1 give 144 + 256 = 400.
            measInterval += 256 * _serialPort.ReadByte();

            // Boxes are only set, never cleared, which relies on their unchecked default from
            // InitializeComponent.
            if (GPSon == 1) checkGPS.Checked = true;
            if (WiFion == 1) checkWiFi.Checked = true;
            if (IMUon == 1) checkIMU.Checked = true;
            // Bit 0 is High-B, bit 1 LF, bit 2 MF and bit 3 HF; for example 0x0A checks LF and HF.
            if ((mFbands & 0x01) != 0) CheckHALL.Checked = true;
            if ((mFbands & 0x02) != 0) CheckLF.Checked = true;
            if ((mFbands & 0x04) != 0) CheckMF.Checked = true;
            if ((mFbands & 0x08) != 0) CheckHF.Checked = true;
            // Assigning SelectedText writes into the editable text rather than picking a list
            // item, so values not in the list still show; 400 quarter seconds shows as 100.
            IntervalSelector.SelectedText = (measInterval / 4.0).ToString();
            checkLockCode();
        }

        /// <summary>
        /// Sends 'i' and scans up to 15 reply lines for the one starting with "Firmware version".
        /// If none matches, the version is shown as n.a. Each ReadLine blocks up to the port
        /// timeout.
        /// </summary>
        private String getFWversion()
        {
            // The same pause and discard as the EEPROM read keep old input from being taken as a
            // reply line.
            System.Threading.Thread.Sleep(10);
            _serialPort.DiscardInBuffer();
            string serialResponse = "";
            string FWver = "";
            putSerialByte('i');

            // wait for firmware version line
            for (int i = 0; i < 15; i++)
            {
                serialResponse = _serialPort.ReadLine();
                if (serialResponse.StartsWith("Firmware version")) break;
            }

            // extract firmware version
            if (!serialResponse.StartsWith("Firmware version")) return "Firmware Version: n.a.";
            // Drops the first 18 characters, which are the 16-character prefix plus the two
            // characters after it.
            FWver = serialResponse.Substring(18, serialResponse.Length - 18);

            return "Firmware Version: " + FWver;
        }

        /// <summary>
        /// Sends one character as one byte; when the port is closed nothing is sent and no
        /// exception is raised here.
        /// </summary>
        private void putSerialByte(char b)
        {
            if (_serialPort.IsOpen)
            {
                byte[] buff = new byte[1];
                // Convert.ToByte throws OverflowException above 255, which is why callers mask
                // multi-byte values to their low eight bits.
                buff[0] = Convert.ToByte(b);
                _serialPort.Write(buff, 0, 1);
            }
        }

        private void FirmwareUpdateButton_Click(object sender, EventArgs e)
        {
            // The firmware dialog gets the same port object and runs modally, so this form waits
            // until it closes.
            ELF_FirmwareForm UpdateWindow = new ELF_FirmwareForm();
            UpdateWindow._serialPort = _serialPort;
            UpdateWindow.ShowDialog();
        }
        private void button2_Click(object sender, EventArgs e)
        {
            // Closing here writes nothing to the device; changes in the controls are lost.
            Close();
        }

        private void SaveSettings_Click(object sender, EventArgs e)
        {
            int GPSon = 0;
            int WiFion = 0;
            int IMUon = 0;
            int mFbands = 0;
            int measInterval = 0;

            if (checkGPS.Checked == true) GPSon = 1;
            if (checkWiFi.Checked == true) WiFion = 1;
            if (checkIMU.Checked == true) IMUon = 1;
            // Builds the same bit mask that ReadEEPROMsettings decodes.
            if (CheckHALL.Checked == true) mFbands += 1;
            if (CheckLF.Checked == true) mFbands += 2;
            if (CheckMF.Checked == true) mFbands += 4;
            if (CheckHF.Checked == true) mFbands += 8;
            // The interval box also offers "other...", in whose place the user types a number.
            double seconds;
            // Validation happens before any byte is sent, so a bad entry leaves the device
            // unchanged.
            if (!double.TryParse(IntervalSelector.Text, out seconds))
            {
                MessageBox.Show("Please enter the measurement interval in seconds");
                return;
            }
            // Converts seconds to quarter seconds, for example 15 s gives 60 and 100 s gives 400;
            // ToInt32 rounds halves to even, so 2.625 s gives 10.
            measInterval = System.Convert.ToInt32(4.0*seconds);

            // write each EEPROM value and wait for the acknowledge byte
            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte(':');
            putSerialByte((char)GPSon);
            while (_serialPort.ReadByte() != 0) ;

            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte(';');
            putSerialByte((char)WiFion);
            while (_serialPort.ReadByte() != 0) ;

            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte('?');
            putSerialByte((char)IMUon);
            while (_serialPort.ReadByte() != 0) ;

            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte('>');
            putSerialByte((char)mFbands);
            while (_serialPort.ReadByte() != 0) ;

            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte('<');
            // The low byte goes to '<' and the high byte to '=', for example 400 gives 144 and 1.
            putSerialByte((char)(measInterval & 0xff));
            while (_serialPort.ReadByte() != 0) ;

            putSerialByte('E');
            putSerialByte('\0');
            putSerialByte('=');
            putSerialByte((char)((measInterval>>8) &0xff));
            while (_serialPort.ReadByte() != 0) ;

            // The form closes only after all six writes have been acknowledged.
            Close();
        }
        private void CheckLF_CheckedChanged(object sender, EventArgs e)
        {
            CheckNoOfEnabledBands();
        }

        private void CheckMF_CheckedChanged(object sender, EventArgs e)
        {
            CheckNoOfEnabledBands();
        }

        private void CheckHF_CheckedChanged(object sender, EventArgs e)
        {
            CheckNoOfEnabledBands();
        }

        private void CheckHALL_CheckedChanged(object sender, EventArgs e)
        {
            CheckNoOfEnabledBands();
        }

        private void CheckNoOfEnabledBands()
        {
            int interval = 100; // default interval
            double seconds;
            if (double.TryParse(IntervalSelector.Text, out seconds)) interval = Convert.ToInt32(seconds);
            
            int nBands = Convert.ToInt32(CheckLF.Checked) + Convert.ToInt32(CheckMF.Checked) + Convert.ToInt32(CheckHF.Checked) + Convert.ToInt32(CheckHALL.Checked);
        }

        private void SetPWButton_Click(object sender, EventArgs e)
        {
            // The dialog shares the port and runs modally.
            SetLockCodeForm PWwindow = new SetLockCodeForm();
            PWwindow._serialPort = _serialPort;
            PWwindow.ShowDialog();
            // Re-reads the lock bytes after the dialog closes, so the label shows the device's
            // current state.
            checkLockCode();
        }

        private int lockCode2Bytes(int code)
        {
            // Packs the six decimal digits into three bytes with one digit per nibble, for example
            // 123456 becomes "123456", then 0x12, 0x34, 0x56 and 0x123456.
            string codestring = code.ToString("D6");
            int b1 = 16 * Convert.ToInt32(codestring.Substring(0, 1)) + Convert.ToInt32(codestring.Substring(1, 1));
            int b2 = 16 * Convert.ToInt32(codestring.Substring(2, 1)) + Convert.ToInt32(codestring.Substring(3, 1));
            int b3 = 16 * Convert.ToInt32(codestring.Substring(4, 1)) + Convert.ToInt32(codestring.Substring(5, 1));

            return b3 + (b2 << 8) + (b1 << 16);
        }

        private int getLockCode()
        {
            // Reads the lock code from three addresses, highest byte first; unlike the other
            // reads, it does not pause or discard input first.
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('B');
            int highByte = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('C');
            int middleByte = _serialPort.ReadByte();
            putSerialByte('e');
            putSerialByte('\0');
            putSerialByte('D');
            int lowByte = _serialPort.ReadByte();
            return lowByte + (middleByte << 8) + (highByte << 16);
        }
        
        private void checkLockCode()
        {
            // The device counts as unlocked only when all three lock bytes are 0xFF.
            if (getLockCode() != 0x00ffffff)
            {
                LockInfoLabel.Text = "Device is password protected";
                LockInfoLabel.ForeColor = System.Drawing.Color.DarkRed;
            }
            else
            {
                LockInfoLabel.Text = "Device unlocked";
                LockInfoLabel.ForeColor = System.Drawing.Color.DarkGreen;
            }
        }

        private void ImuCalButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Please put your ExpoM-ELF on a even and stable surface and do not move the device during calibration.", "IMU calibration", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                putSerialByte('G');         

                // The input buffer is cleared after the 'G' command, so the six bytes counted
                // below belong to the reply to 'o'.
                Thread.Sleep(10);
                _serialPort.DiscardInBuffer();
                putSerialByte('o');

                // wait for 6 byte response
                while (_serialPort.BytesToRead < 6) ;

                // get IMU calibration bytes
                int x = _serialPort.ReadByte(); 
                int xx = _serialPort.ReadByte();
                int y = _serialPort.ReadByte(); 
                int yy = _serialPort.ReadByte(); 
                int z = _serialPort.ReadByte(); 
                int zz= _serialPort.ReadByte();

                MessageBox.Show("IMU calibration successful!");
            }
        }

        private void saveConfigButton_Click(object sender, EventArgs e)
        {
            // Copies the control states into a settings object, then writes it out only if the
            // interval text is a number.
            ELFDeviceSettings dev = new ELFDeviceSettings();
            dev.LF_Band_Enabled = CheckLF.Checked;
            dev.MF_Band_Enabled = CheckMF.Checked;
            dev.HF_Band_Enabled = CheckHF.Checked;
            dev.HB_Band_Enabled = CheckHALL.Checked;

            dev.GPS_Enabled = checkGPS.Checked;
            dev.WiFi_Enabled = checkWiFi.Checked;
            dev.IMU_Enabled = checkIMU.Checked;

            // The export takes the interval from the combo box text, which must be a number.
            if (!double.TryParse(IntervalSelector.Text, out dev.meas_interval))
            {
                MessageBox.Show("Please enter the measurement interval in seconds");
                return;
            }

            dev.saveToFile();

        }

        private void LoadConfigButton_Click(object sender, EventArgs e)
        {
            ELFDeviceSettings dev = new ELFDeviceSettings();
            // A result of -1 means the user cancelled, below -1 means an error, and any other
            // value means the fields were loaded.
            int res = dev.LoadFromFile();

            if (res == -1) // canceled
            {
                MessageBox.Show("no changes were made");
            } else if (res < -1) {
                MessageBox.Show("Error loading settings file (error " + res.ToString() + ")");
            }
            else {
                // Only the controls change here; the device keeps its settings until Apply is
                // pressed.
                CheckLF.Checked = dev.LF_Band_Enabled;
                CheckMF.Checked = dev.MF_Band_Enabled;
                CheckHF.Checked = dev.HF_Band_Enabled;
                CheckHALL.Checked = dev.HB_Band_Enabled;

                checkGPS.Checked  = dev.GPS_Enabled;
                checkWiFi.Checked = dev.WiFi_Enabled;
                checkIMU.Checked  = dev.IMU_Enabled;

                // One decimal place keeps fractional intervals, for example 2.5 becomes "2.5", and
                // SaveSettings parses it back with the same culture.
                IntervalSelector.Text = dev.meas_interval.ToString("F1");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless a designer container is created, so only the base
            // disposal runs in that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires their events; the device-related controls
        /// start disabled until Load enables them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSettingsForm));
            this.RTCbutton = new System.Windows.Forms.Button();
            this.RTCsetButton = new System.Windows.Forms.Button();
            this.RTClabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.IntervalSelector = new System.Windows.Forms.ComboBox();
            this.IntervalLabel = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.FirmwareUpdateButton = new System.Windows.Forms.Button();
            this.connectionstatusLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SaveSettingsButton = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.checkGPS = new System.Windows.Forms.CheckBox();
            this.checkWiFi = new System.Windows.Forms.CheckBox();
            this.CheckMF = new System.Windows.Forms.CheckBox();
            this.CheckLF = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.CheckHF = new System.Windows.Forms.CheckBox();
            this.CheckHALL = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.FWinfoLabel = new System.Windows.Forms.Label();
            this.checkIMU = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SetPWButton = new System.Windows.Forms.Button();
            this.LockInfoLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.CaldataInfoLabel = new System.Windows.Forms.Label();
            this.ImuCalButton = new System.Windows.Forms.Button();
            this.SaveConfigButton = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.LoadConfigButton = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // RTCbutton
            // 
            this.RTCbutton.Enabled = false;
            this.RTCbutton.Location = new System.Drawing.Point(16, 129);
            this.RTCbutton.Name = "RTCbutton";
            this.RTCbutton.Size = new System.Drawing.Size(116, 23);
            this.RTCbutton.TabIndex = 0;
            this.RTCbutton.Text = "Get Device Time";
            this.RTCbutton.UseVisualStyleBackColor = true;
            this.RTCbutton.Click += new System.EventHandler(this.RTCbutton_Click);
            // 
            // RTCsetButton
            // 
            this.RTCsetButton.Enabled = false;
            this.RTCsetButton.Location = new System.Drawing.Point(16, 159);
            this.RTCsetButton.Name = "RTCsetButton";
            this.RTCsetButton.Size = new System.Drawing.Size(116, 23);
            this.RTCsetButton.TabIndex = 1;
            this.RTCsetButton.Text = "Sync with PC";
            this.RTCsetButton.UseVisualStyleBackColor = true;
            this.RTCsetButton.Click += new System.EventHandler(this.RTCsetButton_Click);
            // 
            // RTClabel
            // 
            this.RTClabel.AutoSize = true;
            this.RTClabel.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RTClabel.Location = new System.Drawing.Point(15, 102);
            this.RTClabel.Name = "RTClabel";
            this.RTClabel.Size = new System.Drawing.Size(89, 18);
            this.RTClabel.TabIndex = 2;
            this.RTClabel.Text = "Current Time";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(12, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 23);
            this.label4.TabIndex = 24;
            this.label4.Text = "Date and Time";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Calibri", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label1.Size = new System.Drawing.Size(410, 33);
            this.label1.TabIndex = 29;
            this.label1.Text = "ExpoM-ELF Settings";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // IntervalSelector
            // 
            this.IntervalSelector.BackColor = System.Drawing.Color.WhiteSmoke;
            this.IntervalSelector.Cursor = System.Windows.Forms.Cursors.Default;
            this.IntervalSelector.Enabled = false;
            this.IntervalSelector.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IntervalSelector.FormattingEnabled = true;
            this.IntervalSelector.Items.AddRange(new object[] {
            "4",
            "5",
            "10",
            "15",
            "20",
            "30",
            "60",
            "other..."});
            this.IntervalSelector.Location = new System.Drawing.Point(252, 272);
            this.IntervalSelector.Name = "IntervalSelector";
            this.IntervalSelector.Size = new System.Drawing.Size(63, 21);
            this.IntervalSelector.TabIndex = 36;
            // 
            // IntervalLabel
            // 
            this.IntervalLabel.Enabled = false;
            this.IntervalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IntervalLabel.Location = new System.Drawing.Point(321, 272);
            this.IntervalLabel.Name = "IntervalLabel";
            this.IntervalLabel.Size = new System.Drawing.Size(72, 20);
            this.IntervalLabel.TabIndex = 35;
            this.IntervalLabel.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(248, 78);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(102, 23);
            this.label5.TabIndex = 34;
            this.label5.Text = "Data Logger";
            // 
            // FirmwareUpdateButton
            // 
            this.FirmwareUpdateButton.Location = new System.Drawing.Point(253, 399);
            this.FirmwareUpdateButton.Name = "FirmwareUpdateButton";
            this.FirmwareUpdateButton.Size = new System.Drawing.Size(116, 23);
            this.FirmwareUpdateButton.TabIndex = 37;
            this.FirmwareUpdateButton.Text = "Firmware Update...";
            this.FirmwareUpdateButton.UseVisualStyleBackColor = true;
            this.FirmwareUpdateButton.Click += new System.EventHandler(this.FirmwareUpdateButton_Click);
            // 
            // connectionstatusLabel
            // 
            this.connectionstatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionstatusLabel.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectionstatusLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.connectionstatusLabel.Location = new System.Drawing.Point(1, 42);
            this.connectionstatusLabel.Name = "connectionstatusLabel";
            this.connectionstatusLabel.Size = new System.Drawing.Size(433, 23);
            this.connectionstatusLabel.TabIndex = 38;
            this.connectionstatusLabel.Text = "No device connected";
            this.connectionstatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(14, 221);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 23);
            this.label2.TabIndex = 39;
            this.label2.Text = "Connectivity";
            // 
            // SaveSettingsButton
            // 
            this.SaveSettingsButton.Enabled = false;
            this.SaveSettingsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveSettingsButton.Location = new System.Drawing.Point(16, 482);
            this.SaveSettingsButton.Name = "SaveSettingsButton";
            this.SaveSettingsButton.Size = new System.Drawing.Size(141, 23);
            this.SaveSettingsButton.TabIndex = 40;
            this.SaveSettingsButton.Text = "Apply to ExpoM-ELF";
            this.SaveSettingsButton.UseVisualStyleBackColor = true;
            this.SaveSettingsButton.Click += new System.EventHandler(this.SaveSettings_Click);
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.Location = new System.Drawing.Point(16, 511);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(141, 23);
            this.button2.TabIndex = 41;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // checkGPS
            // 
            this.checkGPS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkGPS.AutoSize = true;
            this.checkGPS.Enabled = false;
            this.checkGPS.Location = new System.Drawing.Point(25, 251);
            this.checkGPS.Name = "checkGPS";
            this.checkGPS.Size = new System.Drawing.Size(48, 17);
            this.checkGPS.TabIndex = 54;
            this.checkGPS.Text = "GPS";
            this.checkGPS.UseVisualStyleBackColor = true;
            // 
            // checkWiFi
            // 
            this.checkWiFi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkWiFi.AutoSize = true;
            this.checkWiFi.Enabled = false;
            this.checkWiFi.Location = new System.Drawing.Point(25, 274);
            this.checkWiFi.Name = "checkWiFi";
            this.checkWiFi.Size = new System.Drawing.Size(50, 17);
            this.checkWiFi.TabIndex = 55;
            this.checkWiFi.Text = "Wi-Fi";
            this.checkWiFi.UseVisualStyleBackColor = true;
            // 
            // CheckMF
            // 
            this.CheckMF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckMF.AutoSize = true;
            this.CheckMF.Enabled = false;
            this.CheckMF.Location = new System.Drawing.Point(257, 129);
            this.CheckMF.Name = "CheckMF";
            this.CheckMF.Size = new System.Drawing.Size(99, 17);
            this.CheckMF.TabIndex = 57;
            this.CheckMF.Text = "MF: DC-10 kHz";
            this.CheckMF.UseVisualStyleBackColor = true;
            this.CheckMF.CheckedChanged += new System.EventHandler(this.CheckMF_CheckedChanged);
            // 
            // CheckLF
            // 
            this.CheckLF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckLF.AutoSize = true;
            this.CheckLF.Enabled = false;
            this.CheckLF.Location = new System.Drawing.Point(257, 106);
            this.CheckLF.Name = "CheckLF";
            this.CheckLF.Size = new System.Drawing.Size(90, 17);
            this.CheckLF.TabIndex = 56;
            this.CheckLF.Text = "LF: DC-1 kHz";
            this.CheckLF.UseVisualStyleBackColor = true;
            this.CheckLF.CheckedChanged += new System.EventHandler(this.CheckLF_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(248, 221);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(182, 23);
            this.label3.TabIndex = 58;
            this.label3.Text = "Measurement Interval";
            // 
            // CheckHF
            // 
            this.CheckHF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckHF.AutoSize = true;
            this.CheckHF.Enabled = false;
            this.CheckHF.Location = new System.Drawing.Point(257, 152);
            this.CheckHF.Name = "CheckHF";
            this.CheckHF.Size = new System.Drawing.Size(104, 17);
            this.CheckHF.TabIndex = 59;
            this.CheckHF.Text = "HF: DC-100 kHz";
            this.CheckHF.UseVisualStyleBackColor = true;
            this.CheckHF.CheckedChanged += new System.EventHandler(this.CheckHF_CheckedChanged);
            // 
            // CheckHALL
            // 
            this.CheckHALL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CheckHALL.AutoSize = true;
            this.CheckHALL.Enabled = false;
            this.CheckHALL.Location = new System.Drawing.Point(257, 175);
            this.CheckHALL.Name = "CheckHALL";
            this.CheckHALL.Size = new System.Drawing.Size(110, 17);
            this.CheckHALL.TabIndex = 60;
            this.CheckHALL.Text = "High-B: DC-1 kHz";
            this.CheckHALL.UseVisualStyleBackColor = true;
            this.CheckHALL.CheckedChanged += new System.EventHandler(this.CheckHALL_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(250, 244);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(74, 18);
            this.label6.TabIndex = 61;
            this.label6.Text = "in Seconds";
            // 
            // FWinfoLabel
            // 
            this.FWinfoLabel.AutoSize = true;
            this.FWinfoLabel.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FWinfoLabel.Location = new System.Drawing.Point(250, 381);
            this.FWinfoLabel.Name = "FWinfoLabel";
            this.FWinfoLabel.Size = new System.Drawing.Size(128, 14);
            this.FWinfoLabel.TabIndex = 62;
            this.FWinfoLabel.Text = "Firmware Version: n.a.";
            // 
            // checkIMU
            // 
            this.checkIMU.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkIMU.AutoSize = true;
            this.checkIMU.Enabled = false;
            this.checkIMU.Location = new System.Drawing.Point(25, 297);
            this.checkIMU.Name = "checkIMU";
            this.checkIMU.Size = new System.Drawing.Size(46, 17);
            this.checkIMU.TabIndex = 63;
            this.checkIMU.Text = "IMU";
            this.checkIMU.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(14, 339);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(143, 23);
            this.label7.TabIndex = 64;
            this.label7.Text = "Device Lock Code";
            // 
            // SetPWButton
            // 
            this.SetPWButton.Enabled = false;
            this.SetPWButton.Location = new System.Drawing.Point(16, 399);
            this.SetPWButton.Name = "SetPWButton";
            this.SetPWButton.Size = new System.Drawing.Size(141, 23);
            this.SetPWButton.TabIndex = 66;
            this.SetPWButton.Text = "Set / Remove Password...";
            this.SetPWButton.UseVisualStyleBackColor = true;
            this.SetPWButton.Click += new System.EventHandler(this.SetPWButton_Click);
            // 
            // LockInfoLabel
            // 
            this.LockInfoLabel.AutoSize = true;
            this.LockInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.LockInfoLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.LockInfoLabel.Location = new System.Drawing.Point(19, 371);
            this.LockInfoLabel.Name = "LockInfoLabel";
            this.LockInfoLabel.Size = new System.Drawing.Size(25, 13);
            this.LockInfoLabel.TabIndex = 67;
            this.LockInfoLabel.Text = "n.a.";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(248, 339);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(159, 23);
            this.label8.TabIndex = 69;
            this.label8.Text = "Device Information";
            // 
            // CaldataInfoLabel
            // 
            this.CaldataInfoLabel.AutoSize = true;
            this.CaldataInfoLabel.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaldataInfoLabel.Location = new System.Drawing.Point(250, 365);
            this.CaldataInfoLabel.Name = "CaldataInfoLabel";
            this.CaldataInfoLabel.Size = new System.Drawing.Size(122, 14);
            this.CaldataInfoLabel.TabIndex = 70;
            this.CaldataInfoLabel.Text = "Calibration Date: n.a.";
            // 
            // ImuCalButton
            // 
            this.ImuCalButton.Enabled = false;
            this.ImuCalButton.Location = new System.Drawing.Point(79, 295);
            this.ImuCalButton.Name = "ImuCalButton";
            this.ImuCalButton.Size = new System.Drawing.Size(82, 20);
            this.ImuCalButton.TabIndex = 71;
            this.ImuCalButton.Text = "Calibrate IMU";
            this.ImuCalButton.UseVisualStyleBackColor = true;
            this.ImuCalButton.Click += new System.EventHandler(this.ImuCalButton_Click);
            // 
            // SaveConfigButton
            // 
            this.SaveConfigButton.Enabled = false;
            this.SaveConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveConfigButton.Location = new System.Drawing.Point(253, 482);
            this.SaveConfigButton.Name = "SaveConfigButton";
            this.SaveConfigButton.Size = new System.Drawing.Size(155, 23);
            this.SaveConfigButton.TabIndex = 72;
            this.SaveConfigButton.Text = "Export Device Config";
            this.SaveConfigButton.UseVisualStyleBackColor = true;
            this.SaveConfigButton.Click += new System.EventHandler(this.saveConfigButton_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(14, 454);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(111, 23);
            this.label9.TabIndex = 73;
            this.label9.Text = "Save Settings";
            // 
            // LoadConfigButton
            // 
            this.LoadConfigButton.Enabled = false;
            this.LoadConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LoadConfigButton.Location = new System.Drawing.Point(253, 511);
            this.LoadConfigButton.Name = "LoadConfigButton";
            this.LoadConfigButton.Size = new System.Drawing.Size(155, 23);
            this.LoadConfigButton.TabIndex = 74;
            this.LoadConfigButton.Text = "Import Device Config";
            this.LoadConfigButton.UseVisualStyleBackColor = true;
            this.LoadConfigButton.Click += new System.EventHandler(this.LoadConfigButton_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(254, 458);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(146, 18);
            this.label10.TabIndex = 75;
            this.label10.Text = "Load / Save Config File";
            // 
            // DeviceSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(434, 551);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.LoadConfigButton);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.SaveConfigButton);
            this.Controls.Add(this.ImuCalButton);
            this.Controls.Add(this.CaldataInfoLabel);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.LockInfoLabel);
            this.Controls.Add(this.SetPWButton);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.checkIMU);
            this.Controls.Add(this.FWinfoLabel);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.CheckHALL);
            this.Controls.Add(this.CheckHF);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.CheckMF);
            this.Controls.Add(this.CheckLF);
            this.Controls.Add(this.checkWiFi);
            this.Controls.Add(this.checkGPS);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.SaveSettingsButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.connectionstatusLabel);
            this.Controls.Add(this.FirmwareUpdateButton);
            this.Controls.Add(this.IntervalSelector);
            this.Controls.Add(this.IntervalLabel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.RTClabel);
            this.Controls.Add(this.RTCsetButton);
            this.Controls.Add(this.RTCbutton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(450, 590);
            this.MinimumSize = new System.Drawing.Size(450, 590);
            this.Name = "DeviceSettingsForm";
            this.Text = "ExpoM-ELF Device Settings";
            this.Load += new System.EventHandler(this.DeviceSettingsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Never assigned in InitializeComponent, so Dispose's null check skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button RTCbutton;
        private System.Windows.Forms.Button RTCsetButton;
        private System.Windows.Forms.Label RTClabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox IntervalSelector;
        /// <summary>
        /// Despite its name this is a hidden TextBox; Load enables it, but it stays invisible.
        /// </summary>
        private System.Windows.Forms.TextBox IntervalLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button FirmwareUpdateButton;
        private System.Windows.Forms.Label connectionstatusLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button SaveSettingsButton;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox checkGPS;
        private System.Windows.Forms.CheckBox checkWiFi;
        private System.Windows.Forms.CheckBox CheckMF;
        private System.Windows.Forms.CheckBox CheckLF;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox CheckHF;
        private System.Windows.Forms.CheckBox CheckHALL;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label FWinfoLabel;
        private System.Windows.Forms.CheckBox checkIMU;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button SetPWButton;
        private System.Windows.Forms.Label LockInfoLabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label CaldataInfoLabel;
        private System.Windows.Forms.Button ImuCalButton;
        private System.Windows.Forms.Button SaveConfigButton;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button LoadConfigButton;
        private System.Windows.Forms.Label label10;
    }
}
