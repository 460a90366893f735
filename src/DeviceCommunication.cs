/*
 * Queries a device over an open serial port and fills a DeviceInfo from its reply. getDeviceInfo
 * sends one command byte and reads a fixed sequence of text lines. It cuts a fixed-length label
 * off each line by position and converts the rest, then sends a three-byte request and keeps the
 * single byte returned, with putSerialByte doing each write. errorCode stays 0 only when every
 * step succeeded, and each negative value marks the step that failed.
 */
using System;







using System.Threading;


using System.Globalization;

namespace MagnetometerViewer
{
    class DeviceCommunication
    {
        public DeviceInfo getDeviceInfo(System.IO.Ports.SerialPort s)
        {
            String temp = "";
            DeviceInfo info = new DeviceInfo();
                        
            System.Threading.Thread.Sleep(10);
       
            if (s == null)
            {
                info.errorCode = -100;
                return info;
            }
            // Each ReadLine and ReadByte below throws after five seconds without data, which ends
            // in the catch that sets the error code.
            s.ReadTimeout = 5000;
            if(!s.IsOpen)
            {
                info.errorCode = -1;
                return info;
            }

            s.DiscardInBuffer();
            putSerialByte(s, 'i');
            try
            {
                temp = s.ReadLine();
            }
            catch (Exception ex)
            {
               info.errorCode = -2;
               return info;
            }


            try
            {
                //try to parse Time
                info.RTC_Time = System.Convert.ToDateTime(temp, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                info.RTC_Time = new DateTime(2000, 1, 1, 00, 00, 00);
                info.errorCode = -3;
                return info;
            }


            try
            {
                temp = s.ReadLine();
                // Labels are cut by length alone, so the lines must arrive in this order; a line
                // shorter than its label makes Substring throw and gives error -4.
                info.ID = System.Convert.ToInt32(temp.Substring(5, temp.Length - 5));
                temp = s.ReadLine();
                // The value is scaled by 250/1000, so a reported 20 gives 5 seconds.
                info.sampleIntervalSeconds = System.Convert.ToDouble(temp.Substring(18, temp.Length - 18)) * 250 / 1000.0;
                temp = s.ReadLine();
                if (temp == "GPS ON")
                {
                    info.GPS_status = 1;
                }
                else
                {
                    info.GPS_status = 0;
                }
                
                temp = s.ReadLine();
                if (temp == "WiFi ON")
                {
                    info.WiFi_status = 1;
                }
                else
                {
                    info.WiFi_status = 0;
                }
                
                temp = s.ReadLine();
                info.SD_Block_Address = System.Convert.ToInt32(temp.Substring(14, temp.Length - 14));
                temp = s.ReadLine();
                // Both the first 6 and the last 4 characters are dropped, so a 12-character line
                // keeps only characters 6 and 7.
                info.BatteryLevel = System.Convert.ToInt32(temp.Substring(6, temp.Length - 10));
                temp = s.ReadLine();
                info.BatteryVoltage = System.Convert.ToInt32(temp.Substring(7, temp.Length - 7));


                System.Threading.Thread.Sleep(1);
                // Leftover input is dropped so ReadByte gets the byte sent back for this request.
                s.DiscardInBuffer();
                putSerialByte(s, 'e');
                System.Threading.Thread.Sleep(2);
                putSerialByte(s, (char)0);
                System.Threading.Thread.Sleep(2);
                putSerialByte(s, (char)36);
                System.Threading.Thread.Sleep(1);
                info.prodYR = s.ReadByte();
            }
            catch (Exception ex)
            {
                // Any failure from here on resets every field read in this block to a fixed
                // default, while RTC_Time keeps the parsed time.
                info.ID = 0;
                info.prodYR = 18;
                info.sampleIntervalSeconds = 5;
                info.GPS_status = 0;
                info.WiFi_status = 0;
                info.SD_Block_Address = 1;
                info.BatteryLevel = 0;
                info.BatteryVoltage = 0;
                info.errorCode = -4;
            }
       

            return info;
        }

        /// <summary>
        /// A closed port makes this write nothing without error; a char above 255 makes
        /// Convert.ToByte throw.
        /// </summary>
        private void putSerialByte(System.IO.Ports.SerialPort s,char b)
        {
            if (s.IsOpen)
            {
                byte[] buffer = new byte[1];
                buffer[0] = System.Convert.ToByte(b);
                s.Write(buffer, 0, 1);
            }
        }
    
    }
}
