/*
 * Loads a ':'-record hex firmware file into a flash-sized byte image, then programs and verifies
 * that image on the device over the serial port. OpenFileButton_Click parses the records into
 * FirmwareBinary and BinarySize. It enables the update button only when every data record's
 * checksum matches. UpdateButton_Click opens the port if needed and checks for the reply 'B'. It
 * then sends the image page by page from the user program start, resending a page on a checksum
 * mismatch, reads every page back to compare, and ends with a '0' byte. _serialPort must be set
 * before an update runs.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;
using System.IO;

namespace MagnetometerViewer
{
    public partial class ELF_FirmwareForm : Form
    {
        /// <summary>
        /// Used by both handlers; UpdateButton_Click configures and opens it only when it is
        /// closed, and it stays open after a successful update.
        /// </summary>
        public SerialPort _serialPort;

        public string FirmwareData = "";
        public string PortName = "";

        /// <summary>
        /// Flash is 0x40000 bytes (256 KiB) in pages of 0x200 (512) bytes. The user program starts
        /// at 0x2000, which is page 8192 / 512 = 16, the first page the update writes.
        /// </summary>
        private const int AVR32_FLASHC_FLASH_SIZE = 0x40000;
        private const int AVR32_FLASHC_PAGE_SIZE = 0x200;
        private const int USER_PROGRAM_START_ADDR = 0x2000;

        /// <summary>
        /// Byte image indexed by address from 0 and zero-filled where the file gives no data.
        /// BinarySize is one past the last byte placed, so it includes any gap before the first
        /// record.
        /// </summary>
        private byte[] FirmwareBinary;
        private int BinarySize;
        private int BinarySizePages;

        public ELF_FirmwareForm()
        {
            InitializeComponent();
        }

        private void OpenFileButton_Click(object sender, EventArgs e)
        {

            FileInfoLabel.Text = "No file selected";
            UpdateButton.Enabled = false;
            progressBar1.Enabled = false;

            OpenFileDialog FD = new OpenFileDialog();

            FD.Filter = "ExpoM-ELF Firmware file|*.hex";
            FD.Title = "Please choose a firmware file.";

            string FirmwareData = "";

            if (FD.ShowDialog()==DialogResult.OK)
            {
                System.IO.StreamReader FirmwareFile = new System.IO.StreamReader(FD.FileName);
                FirmwareData  = FirmwareFile.ReadToEnd();
                FirmwareFile.Close();
            }
            else
            {
                // Cancelling the dialog also closes the port; the try absorbs the exception thrown
                // when _serialPort is null.
                try { _serialPort.Close(); }
                catch (Exception) { }
                return;
            }
            // Exceeding this limit of twice the flash size in characters only shows a message;
            // parsing carries on.
            if(FirmwareData.Length > 2 * AVR32_FLASHC_FLASH_SIZE)
                MessageBox.Show("The selected firmware file exceeds the maximum permissible file size");
            
            int i = 0;
            BinarySize = 0;
            uint ByteCount=0;
            uint Checksum=0;
            uint RecordAddress=0;
            uint RecordType = 0;

            char[] HexVal = { '0', '0' };

            FirmwareBinary = new byte[AVR32_FLASHC_FLASH_SIZE];
            Array.Clear(FirmwareBinary, 0, FirmwareBinary.Length);
            
            while(i < FirmwareData.Length)
            {
                // Characters outside records, such as line breaks, are passed over one at a time
                // until the next ':' starts a record.
                if (FirmwareData[i] == ':')             
                {
                    // Checksum sums every byte after the ':' (count, both address bytes, type and
                    // data); the checksum byte at the end of the record is tested against it.
                    Checksum = 0;
                    i++;

                    #region readByteCount
                    HexVal[0] = FirmwareData[i++];
                    HexVal[1] = FirmwareData[i];
                    ByteCount = hex2num(HexVal);
                    Checksum += ByteCount;
                    #endregion
                    #region readAddress
                    i++;
                    HexVal[0] = FirmwareData[i++];
                    HexVal[1] = FirmwareData[i];
                    // The address is big-endian: "20" then "10" gives 0x2010.
                    RecordAddress = (uint)256* hex2num(HexVal);
                    Checksum+= hex2num(HexVal);

                    i++;
                    HexVal[0] = FirmwareData[i++];
                    HexVal[1] = FirmwareData[i];
                    RecordAddress += hex2num(HexVal);
                    Checksum+= hex2num(HexVal);
                    
                    #endregion
                    #region readRecordType
                    i++;
                    HexVal[0] = FirmwareData[i++];
                    HexVal[1] = FirmwareData[i];
                    RecordType = hex2num(HexVal);
                    Checksum += hex2num(HexVal);
                    #endregion

                    // Only the type's second hex digit is tested, so the end-of-file type 01 stops
                    // parsing. Records of other non-data types, such as 02 or 04, are passed over
                    // by the ':' scan without a checksum test.
                    if (HexVal[1] == '1')
                        break;

                    if (RecordType == 0)
                    {
                        // BinarySize only moves forward, until its offset within the current 64
                        // KiB window equals the record's 16-bit address. From 0x2010, address
                        // 0x2040 moves it to 0x2040 and leaves zeros between; address 0x1000
                        // carries it on to 0x11000 in the next window.
                        if (BinarySize % 0x10000 != RecordAddress)
                        {
                            while (BinarySize % 0x10000 != RecordAddress)
                                BinarySize++;
                        }

                        for (int j = 0; j < ByteCount; j++)
                        {
                            i++;
                            HexVal[0] = FirmwareData[i++];
                            HexVal[1] = FirmwareData[i];
                            FirmwareBinary[BinarySize] = (byte)hex2num(HexVal);
                            Checksum += hex2num(HexVal);
                            BinarySize++;
                        }

                        i++;
                        HexVal[0] = FirmwareData[i++];
                        HexVal[1] = FirmwareData[i];

                        // The file's checksum byte is the two's complement of the sum's low byte,
                        // so a sum of 0x1A3 needs 0x5D. A mismatch shows the position and values,
                        // then returns with the update button still disabled.
                        if (hex2num(HexVal) != ((0 - Checksum) & 0xff))
                        {
                            FileInfoLabel.Text = ("Checksum error at B" + i.ToString() + "!\n" + " file: " + hex2num(HexVal).ToString() + " App: " + (Checksum & 0xff).ToString());
                            return;
                        }
                    }
                }
                i++;
            }
            
            // Sizes use integer division: a BinarySize of 36880 shows 36kB and 72 pages, though
            // the update rounds it up to 73.
            FileInfoLabel.Text = FD.SafeFileName + "\n" + "Size: " + (BinarySize / 1024).ToString() + "kB (" + (BinarySize / AVR32_FLASHC_PAGE_SIZE).ToString() + " Pages)";
            
            UpdateButton.Enabled = true;
            progressBar1.Enabled = true;
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // An already open port keeps its existing settings, read timeout included.
            if (_serialPort.IsOpen == false)
            {
                try
                {
                    _serialPort.BaudRate = 3000000;
                    _serialPort.Parity = Parity.None;
                    _serialPort.DataBits = 8;
                    _serialPort.StopBits = StopBits.One;
                    _serialPort.Handshake = Handshake.None;
                    _serialPort.ReadTimeout = 1000;
                    _serialPort.ReadBufferSize = 100000;
                    _serialPort.WriteBufferSize = 0x2000;
                    _serialPort.Open();
                }
                catch (Exception)
                {
                    MessageBox.Show("Connection problem! Please make sure the right COM port is selected and not used by other applications");
                    return;
                    
                }
            }

            // Old input is discarded so the byte read next is the reply to '?'. Any reply but 'B',
            // or none within the read timeout, closes the port and stops.
            _serialPort.DiscardInBuffer();
            putSerialByte('?');
            Thread.Sleep(10);
            try
            {
                if (_serialPort.ReadByte() != 'B')
                {
                    MessageBox.Show("Please put ExpoM into update mode:\nTurn on Expom while pressing the marker button until The LED starts to pulse slowly");
                    _serialPort.Close();
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please put ExpoM into update mode:\nTurn on Expom while pressing the marker button until The LED starts to pulse slowly");
                _serialPort.Close();
                return;
            }

            uint Checksum_Firm=0;
            int pageRetries = 0;
            int pDataStart = USER_PROGRAM_START_ADDR;
            int page = 16;


            string rstring = "";

            // Rounds up to whole pages using the zeros already in the buffer: 36880 is 16 bytes
            // past 72 pages, so 496 are added to make 37376, or 73 pages. The result stays inside
            // FirmwareBinary because the flash size is a whole number of pages.
            if(BinarySize % AVR32_FLASHC_PAGE_SIZE != 0)
                BinarySize+= AVR32_FLASHC_PAGE_SIZE-(BinarySize % AVR32_FLASHC_PAGE_SIZE);
            
            BinarySizePages = BinarySize / AVR32_FLASHC_PAGE_SIZE;

            progressBar1.Value = 0;
            progressBar1.Maximum = BinarySizePages;
            _serialPort.DiscardInBuffer();
            putSerialByte('F');
            Thread.Sleep(50);
            // ReadLine waits for a full line ending in the port's NewLine, so the reply must be
            // exactly this text; a timeout throws TimeoutException out of the handler.
            rstring = _serialPort.ReadLine();

            if (rstring != "READY TO FLASH")
            {
                MessageBox.Show("Device not ready, please retry");
                return;
            }


            // page and pDataStart advance together, and only after a page's checksum matches: page
            // 16 covers bytes 0x2000 to 0x21FF.
            while (pDataStart < BinarySize)
            {

                // The last page goes with 'x' instead of 'P'; with 73 pages that is page 72.
                if (page == BinarySizePages - 1)
                {
                    putSerialByte('x');
                }
                else
                {
                    putSerialByte('P');
                }
                // The page number follows as two bytes, high first: page 300 is sent as 0x01 then
                // 0x2C.
                putSerialByte((char)((page >> 8) & 0xff));
                putSerialByte((char)((page) & 0xff));

                Checksum_Firm = 0;
                // The local checksum is a plain sum of the page's 512 bytes. The device answers
                // with a 16-bit value, high byte first, followed by two status lines.
                for (int i = 0; i < AVR32_FLASHC_PAGE_SIZE; i++)
                {
                    Checksum_Firm += FirmwareBinary[pDataStart + i];
                }

                _serialPort.Write(FirmwareBinary, pDataStart, AVR32_FLASHC_PAGE_SIZE);

                uint rChkSum_High = (uint)_serialPort.ReadByte() * 256;
                uint rChkSum_Low  = (uint)_serialPort.ReadByte();
                uint rChkSum      = rChkSum_High + rChkSum_Low;

                rstring = _serialPort.ReadLine();
                // Unexpected status text is shown, but the loop still goes on to the checksum
                // test.
                if (rstring != "ERASE OK")
                {
                    MessageBox.Show(rstring);
                }
                rstring = _serialPort.ReadLine();
                if (rstring != "PAGE WRITE OK")
                {
                    MessageBox.Show(rstring);
                }

                // Only the low 8 bits of the checksum are compared. On a mismatch the same page is
                // sent again, up to five times in all; then the update ends.
                if ((rChkSum & 0xff) != (Checksum_Firm & 0xff))
                {
                    MessageBox.Show("checksum error, retrying\nExpom = " + (rChkSum & 0xffff).ToString() + "  C# = " + (Checksum_Firm & 0xffff).ToString());
                    if (++pageRetries == 5)
                    {
                        FWstatusLabel.Text = "Firmware Update Failed";
                        return;
                    }
                }
                else
                {
                    page++;
                    pDataStart+= AVR32_FLASHC_PAGE_SIZE;
                    pageRetries = 0;
                }
                 
                // Pages 0 to 15 lie below the user program and are never sent, so the bar starts
                // at 16. With 73 pages, page 37 shows 100 * 37 / 73 = 50 %.
                progressBar1.Value = page;
                FWstatusLabel.Text = (100 * page / BinarySizePages).ToString()+" %";
                FWstatusLabel.Invalidate();
                
                Thread.Sleep(5);

            }

            FWstatusLabel.Text = "Writing Done.";
            FWstatusLabel.Text = "Verifying...";

            Thread.Sleep(100);
            progressBar1.Value = 0;
            // Verification starts again at page 16 and reads back every page that was written.
            page = 16;
            pDataStart = USER_PROGRAM_START_ADDR;
            uint diff;
            byte[] FromDevice = new byte[AVR32_FLASHC_PAGE_SIZE];

            while (pDataStart < BinarySize)
            {
                // Clearing input first keeps leftover bytes from being counted as part of the
                // page.
                _serialPort.DiscardInBuffer();
                putSerialByte('V');
                putSerialByte((char)((page >> 8) & 0xff));
                putSerialByte((char)((page >> 0) & 0xff));

                // A page that does not arrive within the port's read timeout fails the verify.
                DateTime deadline = DateTime.Now.AddMilliseconds(_serialPort.ReadTimeout);
                while (_serialPort.BytesToRead < AVR32_FLASHC_PAGE_SIZE && DateTime.Now < deadline);
                if (_serialPort.BytesToRead < AVR32_FLASHC_PAGE_SIZE)
                {
                    MessageBox.Show("Verify Error at page #" + page.ToString());
                    return;
                }
                _serialPort.Read(FromDevice, 0, AVR32_FLASHC_PAGE_SIZE);
                
                diff = 0;
                for (int i = 0; i < AVR32_FLASHC_PAGE_SIZE; i++)
                {
                    // Each byte is compared, so diff counts the bytes that differ.
                    if (FirmwareBinary[pDataStart + i] != FromDevice[i]) diff++;
                }

                // Any differing byte stops verification at that page, leaving the port open.
                if (diff != 0)
                {
                    MessageBox.Show("Verify Error at page #" + page.ToString());
                    return;
                }
                page++;
                pDataStart += AVR32_FLASHC_PAGE_SIZE;
                progressBar1.Value = page;
                
            }

            Thread.Sleep(50);

            // Sent only after every page has been read back without a difference.
            putSerialByte('0');

            FWstatusLabel.Text = ("Firmware Update Successful!");
        }

        /// <summary>
        /// Writes one byte holding the character's code; when the port is closed nothing is sent
        /// and no error is raised. Convert.ToByte throws OverflowException above 255, a value the
        /// page bytes, masked with 0xff, never reach.
        /// </summary>
        private void putSerialByte(char c)
        {
            if (_serialPort.IsOpen == true)
            {
                byte[] data = new byte[1];
                data[0] = Convert.ToByte(c);
                _serialPort.Write(data, 0, 1);
            }
        }

        /// <summary>
        /// Converts two hex characters to 0 to 255, high digit first: "1F" gives 1 * 16 + 15 = 31.
        /// 'A' is code 65 and 'a' is 97, so subtracting 55 or 87 gives 10. A character that is not
        /// a hex digit is not rejected; its code is used as the nibble.
        /// </summary>
        private uint hex2num(char[] str)
        {
            uint i, val = 0;

            for (i = 0; i < 2; i++)
            {
                uint nibble = str[i];

                if (nibble >= '0' && nibble <= '9') nibble -= (uint)('0');
                else if (nibble >= 'A' && nibble <= 'F') nibble -= 55;
                else if (nibble >= 'a' && nibble <= 'f') nibble -= 87;

                val = 16 * val + nibble;
            }
            return val;
        }

        /// <summary>
        /// Closes the form without touching the serial port.
        /// </summary>
        private void CancelButt_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
