using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program keeps its settings file in the working directory, so tests run one at a time,
// each in a fresh temporary directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSupport
{
    public static string NewWorkDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "elf-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        return dir;
    }

    public static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
    }

    public static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
    }

    public static object Call(object o, string method, params object[] args)
    {
        return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
    }

    /// <summary>Runs the action as on a system with the given culture, e.g. one that writes decimal commas.</summary>
    public static void InCulture(string name, Action action)
    {
        System.Globalization.CultureInfo before = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
        try { action(); }
        finally { Thread.CurrentThread.CurrentCulture = before; }
    }

    /// <summary>Pumps the window's messages until the condition holds or the time is up.</summary>
    public static bool PumpUntil(Func<bool> condition, int milliseconds = 20000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }
}

/// <summary>
/// Writes .mmm measurement files as the device stores them: a 388-byte calibration preamble
/// (gain 15 counts per uT, no offsets, flat frequency response) and 31232-byte records.
/// </summary>
static class MmmFile
{
    public const int RecordSize = 512 * 61;

    static void Put(byte[] b, int at, long value, int bytes)
    {
        for (int k = 0; k < bytes; k++) b[at + k] = (byte)(value >> (8 * (bytes - 1 - k)));
    }

    public static byte[] Preamble()
    {
        byte[] p = new byte[388];
        p[0] = 24; p[1] = 5; p[2] = 1; p[3] = 20;
        for (int i = 0; i < 4; i++)
            for (int axis = 0; axis < 3; axis++)
                Put(p, 4 + 8 * axis + 2 * i, i == 3 ? 600 : 30000, 2);
        for (int i = 0; i < 12; i++) Put(p, 28 + 3 * i, 0x800000, 3);
        for (int i = 0; i < 24; i++) Put(p, 64 + 2 * i, 0x8000, 2);
        for (int i = 0; i < 120; i++) Put(p, 112 + 2 * i, 0x8000, 2);
        for (int i = 0; i < 12; i++) Put(p, 352 + 3 * i, 0x800000, 3);
        return p;
    }

    /// <summary>One LF-style record: a sine of rmsX uT at freq Hz on X and a DC field of dcZ uT on Z.</summary>
    public static byte[] Record(int seq, DateTime t, int band, double rmsX, double freq, double dcZ, string gps = null, int marker = 0)
    {
        byte[] r = new byte[RecordSize];
        r[0] = (byte)'M'; r[1] = (byte)'M'; r[2] = (byte)'2'; r[3] = (byte)'S';
        Put(r, 4, 42, 4);
        Put(r, 8, seq, 3);
        r[11] = (byte)(t.Year - 2000); r[12] = (byte)t.Month; r[13] = (byte)t.Day;
        r[14] = (byte)t.Hour; r[15] = (byte)t.Minute; r[16] = (byte)t.Second;
        r[17] = 20;
        // gps: fix char, latitude ddmm.mmmmN, longitude dddmm.mmmmE, altitude, HDOP, e.g.
        // "2|4730.1234N|00830.5678E|00400|01.20"
        string[] g = (gps ?? "0|0000.0000N|00000.0000E|00000|99.99").Split('|');
        r[24] = (byte)g[0][0];
        for (int k = 0; k < 10; k++) r[25 + k] = (byte)g[1][k];
        for (int k = 0; k < 11; k++) r[35 + k] = (byte)g[2][k];
        for (int k = 0; k < 5; k++) r[46 + k] = (byte)g[3][k];
        for (int k = 0; k < 5; k++) r[51 + k] = (byte)g[4][k];
        r[56] = (byte)'0'; r[57] = (byte)'7';
        for (int k = 0; k < 5; k++) r[58 + k] = (byte)"000.0"[k];
        r[63] = (byte)marker;
        r[64] = 80;
        Put(r, 65, 3900, 2);
        r[69] = (byte)band;
        Put(r, 70, 4096, 2); Put(r, 72, 4096, 2); Put(r, 74, 4096, 2);
        double gain = band == 0 ? 0.3 : 15;
        double rate = band == 2 ? 40960 : band == 3 ? 307200 : 4096;
        for (int i = 0; i < 4096; i++)
        {
            Put(r, 76 + 2 * i, (short)Math.Round(gain * rmsX * Math.Sqrt(2) * Math.Sin(2 * Math.PI * freq * i / rate)), 2);
            Put(r, 76 + 8192 + 2 * i, 0, 2);
            Put(r, 76 + 16384 + 2 * i, (short)Math.Round(gain * dcZ), 2);
        }
        r[30800] = 1;
        return r;
    }

    public static string Write(string path, params byte[][] records)
    {
        using (FileStream f = File.Create(path))
        {
            f.Write(Preamble(), 0, 388);
            foreach (byte[] r in records) f.Write(r, 0, r.Length);
        }
        return path;
    }
}
