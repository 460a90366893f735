/*
 * Dialog that sends a lock code or a PUK typed by the user to a device over _serialPort, which the
 * caller sets before showing it. Continue sends a mode byte and then the value's bytes, most
 * significant first. It then reads one reply line, clears locked only when that line is "OK", and
 * closes the form whatever the reply. The menu item switches between six-digit code entry and
 * eight-hex-digit PUK entry.
 */
using System;







using System.Windows.Forms;

namespace MagnetometerViewer
{
    public partial class DeviceUnlockForm : Form
    {
        bool PUKmode = false;
        /// <summary>
        /// Read by the caller once the form closes.
        /// </summary>
        public bool locked = true;
        public long unlockCode = 0;
        public System.IO.Ports.SerialPort _serialPort;

        public DeviceUnlockForm()
        {
            InitializeComponent();
        }

        private void DeviceUnlockForm_Load(object sender, EventArgs e)
        {
            PUKmode = false;
            locked = true;
        }

        private void lockTextBox_TextChanged(object sender, EventArgs e)
        {


        }

        private void ConfirmButton_Click(object sender, EventArgs e)
        {
            // Earlier input is dropped so the final ReadLine sees the reply to this code.
            _serialPort.DiscardInBuffer();
            if (PUKmode)
            {

                // The PUK is read as hexadecimal, so up to 8 hex digits fill 32 bits. Other text
                // is refused and nothing is sent.
                if (!long.TryParse(lockTextBox.Text, System.Globalization.NumberStyles.HexNumber, null, out unlockCode))
                {
                    MessageBox.Show("Only hexadecimal digits (0-9, A-F) are allowed");
                    return;
                }

                // A 255 byte precedes a PUK; the other branch sends a 0 byte before a lock code.
                putSerialByte((char)255);
                SendPUKtoDevice(unlockCode);
            }
            else
            {
                // The code is a number of up to six digits; other text, or a negative number, is
                // refused and nothing is sent.
                int code;
                if (!int.TryParse(lockTextBox.Text, out code) || code < 0)
                {
                    MessageBox.Show("Only numbers are allowed");
                    return;
                }
                unlockCode = code;
                putSerialByte((char)0);
                EnterCodeToDevice(unlockCode);
            }

            if (_serialPort.ReadLine() == "OK")
                locked = false;
            else
                locked = true;
            this.Close();

        }

        void SendPUKtoDevice(long PUK)
        {
            
            // Sends the low 32 bits high byte first: 0x1A2B3C4D goes out as 1A, 2B, 3C, 4D.
            putSerialByte((char)((PUK >> 24) & 0xFF));
            putSerialByte((char)((PUK >> 16) & 0xFF));
            putSerialByte((char)((PUK >> 8) & 0xFF));
            putSerialByte((char)(PUK & 0xFF));
        }

        void EnterCodeToDevice(long code)
        {
            // 0xFFFFFF is sent as it is; any other value is first packed two decimal digits per
            // byte.
            if (code != 0xFFFFFF)
                code = lockCode2Bytes(code);

            putSerialByte((char)((code >> 16) & 0xFF));
            putSerialByte((char)((code >> 8) & 0xFF));
            putSerialByte((char)(code & 0xFF));
        }


        long lockCode2Bytes(long code)
        {
            // Padding to six digits puts each pair of digits into one byte as two nibbles: 4217
            // becomes "004217", then bytes 0x00, 0x42, 0x17, so 0x004217.
            string temp = code.ToString("D6");
            int byte1 = 16 * Convert.ToInt32(temp.Substring(0, 1)) + Convert.ToInt32(temp.Substring(1, 1));
            int byte2 = 16 * Convert.ToInt32(temp.Substring(2, 1)) + Convert.ToInt32(temp.Substring(3, 1));
            int byte3 = 16 * Convert.ToInt32(temp.Substring(4, 1)) + Convert.ToInt32(temp.Substring(5, 1));
            return byte3 + 256 * byte2 + 65536 * byte1;
        }

        void putSerialByte(char b)
        {
            if (_serialPort.IsOpen)
            {
                byte[] buffer = new byte[1];
                buffer[0] = Convert.ToByte(b);
                _serialPort.Write(buffer, 0, 1);
            }
        }

        /// <summary>
        /// Each switch resets the text to zeros and the length limit to six characters for a code
        /// or eight for a PUK.
        /// </summary>
        private void enterDevicePUKToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PUKmode)
            {
                label5.Text = "Enter unlock code:";
                PUKmode = false;
                lockTextBox.MaxLength = 6;
                lockTextBox.Text = "000000";
            }
            else
            {
                label5.Text = "Enter Device PUK:";
                PUKmode = true;
                lockTextBox.MaxLength = 8;
                lockTextBox.Text = "00000000";
            }
        }

    }
}
