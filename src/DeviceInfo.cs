/*
 * Holds the fields read from a device and builds its full identifier. getFullDeviceID overwrites
 * prodYR from the ID range: 23 gives "EELF17023", 75 gives "EELF19075" and 150 gives "EELF00150".
 */
using System;





namespace MagnetometerViewer
{
    public class DeviceInfo
    {
        public int ID;
        public int prodYR;
        public DateTime RTC_Time;
        public int WiFi_status;
        public int GPS_status;
        public double sampleIntervalSeconds;
        public int SD_Block_Address;
        public int BatteryLevel;
        public int BatteryVoltage;
        public int errorCode;

        public string getFullDeviceID(int deviceID_int)
        {
            if (deviceID_int <= 50)
                prodYR = 17;
            else if (deviceID_int > 50 && deviceID_int <= 100)
                prodYR = 19;
            else
                prodYR = 0;
            return "EELF" + (1000 * prodYR + deviceID_int).ToString("D5");
        }

    }
}
