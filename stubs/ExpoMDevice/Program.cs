// Stand-in for the ExpoM-ELF device, which these machines lack. It listens on a UNIX socket at
// the path given (e.g. /dev/ttyUSB0, where Mono lists it as a serial port; stubs/serialsock lets
// Mono's SerialPort open it) and serves one connection after another, keeping its state between
// them. It answers the serial protocol of the program (shared/DEVICE.md) from that state: EEPROM,
// clock, calibration table, lock code and PUK, stored measurements, flash pages. Every
// measurement is computed from the field, temperature, battery and GPS given on its command line,
// turned into raw counts with the same calibration that it reports.
//
//   dotnet ExpoMDevice.dll SOCKET [--id N] [--firmware a.b.c.d] [--lock NNNNNN] [--puk HEX8]
//     [--clock-offset MIN] [--field AXIS:HZ:RMS_uT]... [--dc X,Y,Z] [--temperature C]
//     [--battery PCT] [--gps LAT,LON,ALT,HDOP] [--gyro DPS] [--interval S]
//     [--stored N] [--stored-bands 1,2,3,0] [--marker K] [--corrupt K] [--bad-flash PAGE]
using System.Net.Sockets;
using System.Text;

class Device
{
    const int FrameSize = 30752, BlockSize = 512 * 61;
    static readonly double[] Rate = { 4096, 4096, 40960, 307200 };   // by band code: High-B, LF, MF, HF

    readonly byte[] eeprom = new byte[256];
    TimeSpan clockOffset;
    int id = 42, battery = 80, sequence, stored, readPtr = 0, marker = -1, corrupt = -1, badFlash = -1;
    uint puk;
    double temperature = 23, gyroDps = 1;
    string firmware = "1.2.0.0";
    string[] gps;                                  // lat, lon, alt, hdop
    readonly List<(int axis, double hz, double rms)> fields = new();
    double[] dc = { 20, -5, 40 };
    int[] storedBands = { 1 };
    DateTime storedStart;
    bool unlocked;
    readonly Dictionary<int, byte[]> flash = new();

    // Calibration per axis and band slot (LF, MF, HF, High-B), as reported by 'c'.
    readonly double[,] gain = { { 15.2, 15.2, 15.2, 0.31 }, { 14.8, 14.8, 14.8, 0.29 }, { 15.0, 15.0, 15.0, 0.30 } };
    readonly double[,] offset = { { 12, 12, 12, 3 }, { -8, -8, -8, -2 }, { 5, 5, 5, 1 } };
    readonly double[] tempcoGain = { 0.001, 0.001, 0.001 };
    const int RefTemp = 20;
    readonly DateTime calDate = DateTime.Today.AddDays(-200);

    static int Main(string[] args)
    {
        if (args.Length < 1) { Console.Error.WriteLine("usage: ExpoMDevice SOCKET [options]"); return 2; }
        Device d = new Device();
        d.Configure(args);
        if (File.Exists(args[0])) File.Delete(args[0]);
        using Socket listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        listener.Bind(new UnixDomainSocketEndPoint(args[0]));
        listener.Listen(4);
        Console.WriteLine("ExpoM-ELF stand-in EELF{0:D5} on {1}, PUK {2:X8}, {3} stored", 17000 + d.id, args[0], d.puk, d.stored);
        while (true)
        {
            using Socket s = listener.Accept();
            try { d.Serve(new NetworkStream(s)); } catch (IOException) { }
        }
    }

    void Configure(string[] a)
    {
        int lockCode = -1, interval = 5;
        double clockMinutes = 0;
        string pukText = null;
        for (int i = 1; i < a.Length - 1; i += 2)
        {
            string v = a[i + 1];
            switch (a[i])
            {
                case "--id": id = int.Parse(v); break;
                case "--firmware": firmware = v; break;
                case "--lock": lockCode = Convert.ToInt32(v, 16); break;     // the digits, packed two a byte
                case "--puk": pukText = v; break;
                case "--clock-offset": clockMinutes = double.Parse(v); break;
                case "--field":
                    string[] f = v.Split(':');
                    fields.Add(("xyz".IndexOf(char.ToLower(f[0][0])), double.Parse(f[1]), double.Parse(f[2])));
                    break;
                case "--dc": dc = v.Split(',').Select(double.Parse).ToArray(); break;
                case "--temperature": temperature = double.Parse(v); break;
                case "--battery": battery = int.Parse(v); break;
                case "--gps": gps = v.Split(','); break;
                case "--gyro": gyroDps = double.Parse(v); break;
                case "--interval": interval = int.Parse(v); break;
                case "--stored": stored = int.Parse(v); break;
                case "--stored-bands": storedBands = v.Split(',').Select(int.Parse).ToArray(); break;
                case "--marker": marker = int.Parse(v); break;
                case "--corrupt": corrupt = int.Parse(v); break;
                case "--bad-flash": badFlash = int.Parse(v); break;
                default: throw new ArgumentException("unknown option " + a[i]);
            }
        }
        if (fields.Count == 0) fields.Add((0, 50, 10));
        puk = pukText != null ? Convert.ToUInt32(pukText, 16) : (uint)id * 2654435761u;
        clockOffset = TimeSpan.FromMinutes(clockMinutes);
        eeprom[':'] = 1; eeprom[';'] = 0; eeprom['?'] = 1; eeprom['>'] = 0x0F;
        eeprom['<'] = (byte)(interval * 4); eeprom['='] = (byte)((interval * 4) >> 8);
        eeprom[36] = 17;
        SetLockCode(lockCode < 0 ? 0xFFFFFF : lockCode);
        storedStart = Now().AddSeconds(-interval * stored);
    }

    void SetLockCode(int code) { eeprom['B'] = (byte)(code >> 16); eeprom['C'] = (byte)(code >> 8); eeprom['D'] = (byte)code; }
    int LockCode => eeprom['B'] << 16 | eeprom['C'] << 8 | eeprom['D'];
    int IntervalQuarters => eeprom['<'] | eeprom['='] << 8;
    DateTime Now() => DateTime.Now + clockOffset;

    void Serve(Stream s)
    {
        int Read() { int b = s.ReadByte(); if (b < 0) throw new IOException("closed"); return b; }
        byte[] ReadN(int n) { byte[] b = new byte[n]; for (int k = 0; k < n; k++) b[k] = (byte)Read(); return b; }
        void Send(byte[] b) { s.Write(b, 0, b.Length); s.Flush(); }
        void Line(string t) => Send(Encoding.ASCII.GetBytes(t + "\n"));

        while (true)
        {
            int c = Read();
            if (!unlocked && c != 'u' && c != 0x00 && c != 0xFF) continue;
            switch (c)
            {
                case 'u':
                    unlocked = LockCode == 0xFFFFFF;
                    readPtr = 0;
                    Send(Encoding.ASCII.GetBytes("**** MM MENU ****\n" + (unlocked ? "DEVICE IS UNLOCKED\n" : "DEVICE IS LOCKED\n")));
                    break;
                case 0x00:
                    byte[] code = ReadN(3);
                    unlocked = (code[0] << 16 | code[1] << 8 | code[2]) == LockCode;
                    Line(unlocked ? "OK" : "WRONG CODE");
                    break;
                case 0xFF:
                    byte[] p = ReadN(4);
                    unlocked = (uint)(p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]) == puk;
                    Line(unlocked ? "OK" : "WRONG PUK");
                    break;
                case 'i':
                    int mV = 3300 + 9 * battery;
                    Send(Encoding.ASCII.GetBytes(string.Join("\n",
                        Now().ToString("yyyy-MM-dd HH:mm:ss"), "ID:  " + id, "Meas. interval:   " + IntervalQuarters,
                        eeprom[':'] == 1 ? "GPS ON" : "GPS OFF", eeprom[';'] == 1 ? "WiFi ON" : "WiFi OFF",
                        "SD block:     " + (1 + 61 * stored), "Batt: " + battery + " [%]", "Vbatt: " + mV,
                        "Firmware version: " + firmware) + "\n"));
                    break;
                case 'e':
                    Send(new[] { eeprom[ReadN(2)[1]] });
                    break;
                case 'E':
                    byte[] w = ReadN(3);
                    eeprom[w[1]] = w[2];
                    Send(new byte[] { 0 });
                    break;
                case 'T':
                    Send(Clock(Now()));
                    break;
                case 'R':
                    byte[] t = ReadN(6);
                    clockOffset = new DateTime(2000 + t[0], t[1], t[2], t[3], t[4], t[5]) - DateTime.Now;
                    break;
                case 'c':
                    Read();
                    Line("CAL MENU");
                    Thread.Sleep(100);      // the program drops its input after the menu line
                    Send(CalibrationTable());
                    break;
                case 't':
                    Send(Frame(Read() - '0'));
                    break;
                case 'm':
                    readPtr = 0;
                    break;
                case 'M':
                    Send(Record(readPtr));
                    readPtr++;
                    break;
                case 'N':
                    readPtr = Math.Max(0, readPtr - 1);
                    break;
                case 'f':
                    if (Read() == 'y') { stored = 0; readPtr = 0; }
                    break;
                case 'o':
                    byte[] bias = new byte[6];
                    for (int axis = 0; axis < 3; axis++) Put(bias, 2 * axis, GyroCounts(axis, 0), 2);
                    Send(bias);
                    break;
                case '?':
                    Send(new[] { (byte)'B' });
                    break;
                case 'F':
                    Line("READY TO FLASH");
                    break;
                case 'P':
                case 'x':
                    byte[] ph = ReadN(2);
                    byte[] page = ReadN(512);
                    flash[ph[0] << 8 | ph[1]] = page;
                    int sum = page.Sum(b => b) & 0xFFFF;
                    // a defective page keeps its first two bytes swapped, which the checksum does not see
                    if ((ph[0] << 8 | ph[1]) == badFlash) (page[0], page[1]) = (page[1], page[0]);
                    Send(new[] { (byte)(sum >> 8), (byte)sum }.Concat(Encoding.ASCII.GetBytes("ERASE OK\nPAGE WRITE OK\n")).ToArray());
                    break;
                case 'V':
                    byte[] vh = ReadN(2);
                    Send(flash.TryGetValue(vh[0] << 8 | vh[1], out byte[] stored512) ? stored512 : Enumerable.Repeat((byte)0xFF, 512).ToArray());
                    break;
            }
        }
    }

    static void Put(byte[] b, int at, long value, int bytes)
    {
        for (int k = 0; k < bytes; k++) b[at + k] = (byte)(value >> (8 * (bytes - 1 - k)));
    }

    static byte[] Clock(DateTime t) => new[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second };

    static int Slot(int band) => band == 0 ? 3 : band - 1;

    byte[] CalibrationTable()
    {
        byte[] r = new byte[516];
        r[0] = (byte)(calDate.Year - 2000); r[1] = (byte)calDate.Month; r[2] = (byte)calDate.Day; r[3] = RefTemp;
        const int o = 4;
        for (int axis = 0; axis < 3; axis++)
        {
            for (int b = 0; b < 4; b++)
            {
                Put(r, o + 8 * axis + 2 * b, (long)Math.Round(gain[axis, b] * 2000), 2);
                Put(r, o + 24 + 12 * axis + 3 * b, (long)Math.Round(offset[axis, b] * 100) + 8388608, 3);
                Put(r, o + 60 + 8 * axis + 2 * b, (long)Math.Round(tempcoGain[axis] * 100000) + 32768, 2);
                Put(r, o + 84 + 8 * axis + 2 * b, 32768, 2);
                Put(r, o + 348 + 12 * axis + 3 * b, 8388608, 3);
            }
            for (int band = 0; band < 4; band++)
                for (int i = 0; i < 10; i++)
                    Put(r, o + 108 + 60 * band + 20 * axis + 2 * i, 32768, 2);     // flat response
        }
        return r;
    }

    /// <summary>Raw counts of one axis: the field in uT times the gain at this temperature, plus the offset.</summary>
    short[] Samples(int axis, int band, int n)
    {
        int slot = Slot(band);
        double g = gain[axis, slot] + (temperature - RefTemp) * tempcoGain[axis];
        short[] raw = new short[n];
        for (int i = 0; i < n; i++)
        {
            double t = i / Rate[band], b = dc[axis];
            foreach (var f in fields)
                if (f.axis == axis) b += f.rms * Math.Sqrt(2) * Math.Sin(2 * Math.PI * f.hz * t);
            raw[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(b * g + offset[axis, slot])));
        }
        return raw;
    }

    /// <summary>Gyro counts (1000 deg/s full scale): a slow turn of the given rate, plus a small bias.</summary>
    int GyroCounts(int axis, int i) => (int)Math.Round((0.5 * (axis + 1) + gyroDps * Math.Sin(2 * Math.PI * 1.5 * i / 1024.0 + axis)) * 32768 / 1000);

    void PutMeasurement(byte[] b, int at, int gyroAt, int band)
    {
        for (int axis = 0; axis < 3; axis++)
        {
            short[] raw = Samples(axis, band, 4096);
            for (int i = 0; i < 4096; i++) Put(b, at + 8192 * axis + 2 * i, raw[i], 2);
            for (int i = 0; i < 1024; i++) Put(b, gyroAt + 2048 * axis + 2 * i, GyroCounts(axis, i), 2);
        }
    }

    byte[] Frame(int band)
    {
        byte[] f = new byte[FrameSize];
        Put(f, 8, ++sequence, 3);
        Clock(Now()).CopyTo(f, 11);
        f[17] = (byte)(sbyte)Math.Round(temperature);
        f[18] = (byte)battery;
        Put(f, 19, 3300 + 9 * battery, 2);
        PutMeasurement(f, 28, 28 + 3 * 8192, band);
        return f;
    }

    /// <summary>Stored measurement k, as the logger wrote it, with the two running sums the download checks.</summary>
    byte[] Record(int k)
    {
        byte[] r = new byte[BlockSize];
        int band = storedBands[k % storedBands.Length];
        Encoding.ASCII.GetBytes("MM2S").CopyTo(r, 0);
        Put(r, 4, id, 4);
        Put(r, 8, k + 1, 3);
        Clock(storedStart.AddSeconds(k * IntervalQuarters / 4.0)).CopyTo(r, 11);
        r[17] = (byte)(sbyte)Math.Round(temperature);
        string fix = "0", lat = "          ", lon = "           ", alt = "     ", hdop = "     ";
        if (gps != null)
        {
            // the logger moves north by 0.01 minutes (about 18 m) between measurements
            fix = "2";
            double minutes = double.Parse(gps[0].Substring(2, 7), System.Globalization.CultureInfo.InvariantCulture) + 0.01 * k;
            lat = gps[0].Substring(0, 2) + minutes.ToString("00.0000", System.Globalization.CultureInfo.InvariantCulture) + gps[0][9];
            lon = gps[1]; alt = gps[2]; hdop = gps[3];
        }
        Encoding.ASCII.GetBytes(fix + lat + lon + alt + hdop + "07000.0").CopyTo(r, 24);
        r[63] = (byte)(k == marker ? 1 : 0);
        r[64] = (byte)battery;
        Put(r, 65, 3300 + 9 * battery, 2);
        r[69] = (byte)band;
        Put(r, 70, 4096, 2); Put(r, 72, 4096, 2); Put(r, 74, 4096, 2);
        PutMeasurement(r, 76, 24652, band);
        r[30800] = 1;
        int s1 = 0, s2 = 0;
        for (int i = 0; i < BlockSize - 4; i += 2)
        {
            s1 += r[i] + 256 * r[i + 1];
            if (s1 >= 65535) s1 -= 65535;
            s2 = (s1 + s2) % 65535;
        }
        if (k == corrupt) s2 ^= 1;
        Put(r, BlockSize - 4, s1, 2);
        Put(r, BlockSize - 2, s2, 2);
        return r;
    }
}
