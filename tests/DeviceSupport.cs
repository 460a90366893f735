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

/// <summary>
/// Answers the program's dialogs as a user would: clicks the named button of each message box
/// that opens, and types the given file names, one a dialog, into file dialogs. Listed keeps the
/// files that the last file dialog showed.
/// </summary>
sealed class DialogAnswerer : IDisposable
{
    readonly System.Threading.Timer timer;
    readonly string[] files;
    int nextFile;
    public int Answered;
    public string[] Listed;

    public DialogAnswerer(string button, params string[] fileNames)
    {
        files = fileNames;
        timer = new System.Threading.Timer(_ =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!f.Visible || f.Tag != null) continue;
                Control[] all = Descendants(f).ToArray();
                Button b = all.OfType<Button>().FirstOrDefault(c => c.Text == button);
                ComboBox name = all.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                Button save = all.OfType<Button>().FirstOrDefault(c => c.Text.Replace("&", "") == "Save" || c.Text.Replace("&", "") == "Open");
                if (f.Modal && b != null && f.GetType().Name != "DialogForm")
                    f.BeginInvoke((Action)(() => b.PerformClick()));
                else if (f.GetType().Name == "DialogForm" && name != null && save != null && nextFile < files.Length)
                {
                    string file = files[nextFile++];
                    Listed = all.OfType<ListView>().SelectMany(l => l.Items.Cast<ListViewItem>()).Select(i => i.Text).ToArray();
                    f.BeginInvoke((Action)(() => { name.Text = file; save.PerformClick(); }));
                }
                else continue;
                f.Tag = "answered";
                Interlocked.Increment(ref Answered);
            }
        }, null, 300, 300);
    }

    static System.Collections.Generic.IEnumerable<Control> Descendants(Control c)
    {
        foreach (Control child in c.Controls)
        {
            yield return child;
            foreach (Control d in Descendants(child)) yield return d;
        }
    }

    public void Dispose() { timer.Dispose(); }
}
