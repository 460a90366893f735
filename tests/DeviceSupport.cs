using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Starts the ExpoM-ELF stand-in (stubs/ExpoMDevice) on a temporary socket; the test run loads
/// stubs/serialsock so that SerialPort can open that socket.
/// </summary>
sealed class DeviceStandIn : IDisposable
{
    public readonly string Socket = Path.Combine(Path.GetTempPath(), "elf-" + Guid.NewGuid().ToString("N").Substring(0, 8));
    readonly Process process;

    public DeviceStandIn(string options = "")
    {
        string dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/ExpoMDevice/bin/Debug/net10.0/ExpoMDevice.dll"));
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Socket + " " + options) { UseShellExecute = false, RedirectStandardOutput = true };
        psi.EnvironmentVariables.Remove("LD_PRELOAD");
        process = Process.Start(psi);
        process.StandardOutput.ReadLine();
    }

    public SerialPort Open()
    {
        SerialPort port = new SerialPort(Socket, 1000000) { ReadTimeout = 2500, NewLine = "\n" };
        port.Open();
        return port;
    }

    /// <summary>Opens the port and resets the device to its menu, as the program's connect does.</summary>
    public SerialPort OpenMenu()
    {
        SerialPort port = Open();
        port.Write("u");
        Xunit.Assert.Equal("**** MM MENU ****", port.ReadLine());
        port.ReadLine();
        return port;
    }

    public void Dispose()
    {
        try { process.Kill(); } catch (InvalidOperationException) { }
        File.Delete(Socket);
    }
}

/// <summary>Answers the program's message boxes: clicks the named button of each one that opens.</summary>
sealed class DialogAnswerer : IDisposable
{
    readonly System.Threading.Timer timer;
    public int Answered;

    public DialogAnswerer(string button)
    {
        timer = new System.Threading.Timer(_ =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
                Button b = f.Controls.OfType<Button>().FirstOrDefault(c => c.Text == button);
                if (b == null) continue;
                f.BeginInvoke((Action)(() => b.PerformClick()));
                Interlocked.Increment(ref Answered);
            }
        }, null, 300, 300);
    }

    public void Dispose() { timer.Dispose(); }
}
