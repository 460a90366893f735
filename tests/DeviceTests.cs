using System;
using System.Collections;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MagnetometerViewer;
using Xunit;
using static TestSupport;

public class DeviceTests
{
    /// <summary>
    /// Going by the assertions in SamplesInEachBandShowTheFieldGivenToTheDevice, x gets 10 at 50 Hz
    /// (LF bin 50), y gets 3 at 2000 Hz (MF bin 200 at 10 Hz a bin) and z gets 1 at 30000 Hz (HF
    /// bin 300 at 100 Hz a bin). The DC values 20 and 40 come back as DCcomponentX and
    /// DCcomponentZ.
    /// </summary>
    const string Fields = "--field x:50:10 --field y:2000:3 --field z:30000:1 --dc 20,-5,40";

    internal static MainWindow Connected(DeviceStandIn dev)
    {
        NewWorkDir();
        MainWindow w = MainWindowTests.Start();
        // The DataSource is replaced, so the port list the window found itself is not used.
        Get<ComboBox>(w, "DropdownCOM").DataSource = new ArrayList { dev.Socket };
        Call(w, "CONNECTbutton_Click", w, EventArgs.Empty);
        return w;
    }

    /// <summary>
    /// Runs a named event handler on the test thread with the form as sender, just as a click
    /// would. The call returns only when the handler has finished, including any modal dialogs it
    /// shows.
    /// </summary>
    static void Click(object form, string handler)
    {
        Call(form, handler, form, EventArgs.Empty);
    }

    /// <summary>True once the download thread has ended and the timeline it started is plotted.</summary>
    internal static bool DownloadDone(MainWindow w)
    {
        // All three conditions must hold in the same poll, so PumpUntil keeps pumping messages
        // while the download thread and the timeline work finish.
        return Get<int>(w, "ExpomDownloading") == 0 && Get<int>(w, "TLProgress") == -1 && !w.batch_isBusy();
    }

    [Fact]
    public void ConnectReadsTheDeviceAndItsCalibrationThenDisconnects()
    {
        using (DeviceStandIn dev = new DeviceStandIn("--stored 2"))
        {
            MainWindow w = Connected(dev);
            Assert.Equal("Connected to Device EELF17042", Get<Label>(w, "SerialStatusLabel").Text);
            Assert.True(Get<Button>(w, "SampleButt").Enabled);
            Assert.Equal("2 samples stored on ExpoM-ELF", Get<Label>(w, "DownloadInfoLabel").Text);
            CalibrationClass cal = Get<CalibrationClass>(w, "DeviceCalData");
            Assert.Equal(15.2, cal.CalX[0], 6);
            Assert.Equal(-8, cal.DCoffsY[1], 6);
            Assert.Equal(0.31, cal.CalX[3], 6);
            Assert.Equal(0.001, cal.tempcoGainZ[2], 6);

            // The connect button toggles, so a second click on a connected window disconnects and
            // closes the port.
            Click(w, "CONNECTbutton_Click");
            Assert.Equal("disconnected", Get<Label>(w, "SerialStatusLabel").Text);
            Assert.False(Get<SerialPort>(w, "_serialPort").IsOpen);
            w.Close();
        }
    }

    [Fact]
    public void AClockOffByMoreThanTenMinutesIsSynchronised()
    {
        using (DeviceStandIn dev = new DeviceStandIn("--clock-offset 30"))
        using (DialogAnswerer yes = new DialogAnswerer("Yes"))
        {
            MainWindow w = Connected(dev);
            Assert.Equal(1, yes.Answered);
            Assert.True((DateTime.Now - w.ReadRTC()).Duration() < TimeSpan.FromSeconds(3));
            w.Close();
        }
    }

    [Fact]
    public void FirmwareOlderThan1110IsRefused()
    {
        // The OK answer dismisses the update notice. Connect then leaves the port closed and the
        // status label set to "FW update required".
        using (DeviceStandIn dev = new DeviceStandIn("--firmware 1.0.9.0"))
        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            MainWindow w = Connected(dev);
            Assert.Equal("FW update required", Get<Label>(w, "SerialStatusLabel").Text);
            Assert.False(Get<SerialPort>(w, "_serialPort").IsOpen);
            w.Close();
        }
    }

    [Fact]
    public void ALockedDeviceOpensOnlyForItsCodeOrItsPuk()
    {
        using (DeviceStandIn dev = new DeviceStandIn("--lock 123456 --puk 1A2B3C4D"))
        using (SerialPort port = dev.Open())
        {
            // After "u" the first line is the menu header and the second line states whether the
            // device is locked.
            port.Write("u");
            port.ReadLine();
            Assert.Equal("DEVICE IS LOCKED", port.ReadLine());
            using (DialogAnswerer ok = new DialogAnswerer("OK"))
            {
                // Each of the two malformed codes raises one message box, which is why Answered is
                // 2, and the device stays locked.
                Assert.True(Unlock(port, "12a456", false));         // refused, nothing sent
                Assert.True(Unlock(port, "1A2G", true));
                Assert.Equal(2, ok.Answered);
            }
            // These calls run outside the answerer. Only the exact lock code, or the exact PUK,
            // returns false, and one character off in either stays locked.
            Assert.True(Unlock(port, "111111", false));
            Assert.False(Unlock(port, "123456", false));
            Assert.True(Unlock(port, "1A2B3C4C", true));
            Assert.False(Unlock(port, "1A2B3C4D", true));
        }
    }

    /// <summary>
    /// Returns form.locked, so true means the device is still locked after the attempt. With puk
    /// set, the form is first switched to PUK entry through its menu handler.
    /// </summary>
    static bool Unlock(SerialPort port, string code, bool puk)
    {
        using (DeviceUnlockForm form = new DeviceUnlockForm())
        {
            form._serialPort = port;
            if (puk) Click(form, "enterDevicePUKToolStripMenuItem_Click");
            Get<TextBox>(form, "lockTextBox").Text = code;
            Click(form, "ConfirmButton_Click");
            return form.locked;
        }
    }

    [Fact]
    public void DeviceInfoAndFirmwareVersionAreReadFromTheInfoLines()
    {
        using (DeviceStandIn dev = new DeviceStandIn("--stored 3 --interval 10 --battery 55"))
        using (SerialPort port = dev.OpenMenu())
        {
            // The port must already be at the menu, which OpenMenu has done.
            DeviceInfo info = new DeviceCommunication().getDeviceInfo(port);
            Assert.Equal(0, info.errorCode);
            Assert.Equal(42, info.ID);
            // Three stored measurements of 61 blocks each, after a start address of 1, gives 184.
            // 61 blocks of 512 bytes is 31232, the raw bytes per measurement that the download
            // tests assert.
            Assert.Equal(1 + 61 * 3, info.SD_Block_Address);
            Assert.Equal(10.0, info.sampleIntervalSeconds);
            Assert.Equal(1, info.GPS_status);
            Assert.Equal(0, info.WiFi_status);
            Assert.Equal(55, info.BatteryLevel);
            Assert.Equal(3795, info.BatteryVoltage);
            Assert.Equal(17, info.prodYR);
            Assert.True((DateTime.Now - info.RTC_Time).Duration() < TimeSpan.FromMinutes(1));

            SWversionInfo version = new SWversionInfo();
            Assert.Equal(0, version.getFromDevice(port));
            Assert.Equal(new[] { 1, 2, 0, 0 }, version.THIS_ELF_FW_VERSION);
        }
    }

    [Fact]
    public void ADeviceThatDoesNotAnswerOrAClosedPortIsReported()
    {
        // a locked device ignores every request but the unlock
        using (DeviceStandIn dev = new DeviceStandIn("--lock 123456"))
        using (SerialPort port = dev.OpenMenu())
        {
            // A locked device ignores these requests, and each call reports the missing answer as
            // -2.
            Assert.Equal(-2, new DeviceCommunication().getDeviceInfo(port).errorCode);
            Assert.Equal(-2, new SWversionInfo().getFromDevice(port));
            Assert.Equal(-2, new CalibrationClass().getCalDataFromDevice(port));
            port.Close();
            // Once the port is closed, the same calls return -1 instead of -2.
            Assert.Equal(-1, new DeviceCommunication().getDeviceInfo(port).errorCode);
            Assert.Equal(-1, new SWversionInfo().getFromDevice(port));
        }
    }

    [Fact]
    public void SamplesInEachBandShowTheFieldGivenToTheDevice()
    {
        using (DeviceStandIn dev = new DeviceStandIn(Fields))
        {
            MainWindow w = Connected(dev);
            ComboBox band = Get<ComboBox>(w, "BandSelector");
            // Takes one sample through the Sample button and returns the sample the window now
            // plots, which is the one it just added.
            Func<measurementSample> sample = () =>
            {
                Click(w, "SampleButton_Click");
                return Get<MagnetometerMeasurementData>(w, "MMdata").samples[Get<int>(w, "PlottedSample")];
            };

            // The selector index is not the BAND value. Index 0 gives BAND 1, index 2 gives BAND 3
            // and index 3 (High B-field) gives BAND 0.
            band.SelectedIndex = 0;     // LF
            measurementSample lf = sample();
            Assert.Equal(1, lf.BAND);
            Assert.Equal(10.0, lf.FFTdataX[50], 1);
            Assert.Equal(20.0, lf.DCcomponentX, 1);
            Assert.Equal(40.0, lf.DCcomponentZ, 1);
            Assert.Equal("LF (DC - 1 kHz)", Get<Label>(w, "BANDLabel").Text);
            Assert.True(lf.IMU_MovementIndex > 0);
            Assert.Equal(1023, Get<Chart>(w, "IMUPlot").Series[0].Points.Count);
            // Timeline series 1 holds each sample's 50 Hz value, here the 10 from the x field.
            Assert.Equal(10.0, Get<Chart>(w, "TimeLinePlot").Series[1].Points[0].YValues[0], 1);

            band.SelectedIndex = 1;     // MF: 10 Hz a bin
            Assert.Equal(3.0, sample().FFTdataY[200], 1);
            band.SelectedIndex = 2;     // HF: 100 Hz a bin, 3072 points
            measurementSample hf = sample();
            Assert.Equal(3, hf.BAND);
            Assert.Equal(1.0, hf.FFTdataZ[300], 1);
            band.SelectedIndex = 3;     // High B-field: coarse gain
            measurementSample hb = sample();
            Assert.Equal(0, hb.BAND);
            // With the coarse gain the 50 Hz value is only checked to lie between 9 and 11, not to
            // one decimal.
            Assert.InRange(hb.FFTdataX[50], 9.0, 11.0);
            Assert.Equal("High B-Field (DC - 1kHz)", Get<Label>(w, "BANDLabel").Text);
            // One sample was taken per band, which makes four.
            Assert.Equal(4, Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements);

            // the scroll bar reaches one past the last sample, which is not taken
            HScrollBar bar = Get<HScrollBar>(w, "MyScrollBar");
            // Setting Value does not raise Scroll, so the handler is called by hand with the new
            // value.
            bar.Value = bar.Maximum;
            Call(w, "MyScrollBar_Scroll", bar, new ScrollEventArgs(ScrollEventType.SmallIncrement, bar.Value));
            Click(w, "CalcButton_Click");
            Assert.True(PumpUntil(() => !w.batch_isBusy()));
            // At one past the last sample the label still reads "4/4", and the batch calculation
            // has ended.
            Assert.Equal("4/4", Get<Label>(w, "scrollInfo").Text);

            // a device that stops answering (locked by a code set before) ends the acquisition
            // after the read timeout, with nothing added and the button free again
            SerialPort port = Get<SerialPort>(w, "_serialPort");
            // The device keeps the new code, and the reset with "u" locks it, so from then on it
            // ignores sample requests.
            SetLockCode(port, "111111");
            port.Write("u");
            // This one-shot timer closes the port after 30 s in case the click does not return by
            // itself. If Click returns first, disposing the timer cancels it.
            using (new System.Threading.Timer(_ => port.Close(), null, 30000, -1))
                Click(w, "SampleButton_Click");
            Assert.Equal("No answer from ExpoM-ELF.", Get<Label>(w, "sampleStatusLabel").Text);
            Assert.True(Get<Button>(w, "SampleButt").Enabled);
            Assert.Equal(4, Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements);
            w.Close();
        }
    }

    [Fact]
    public void DownloadReadsTheStoredMeasurementsAndComputesTheTimeline()
    {
        // The sample bands alternate LF and MF, the marker is on sample 1, and each sample carries
        // a GPS fix. Sample 1's latitude, 4730.1334N, shows that the value is read per sample.
        using (DeviceStandIn dev = new DeviceStandIn("--stored 3 --stored-bands 1,2 --marker 1 --gps 4730.1234N,00830.5678E,00400,01.20"))
        {
            MainWindow w = Connected(dev);
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => DownloadDone(w)));
            // DownloadDone can hold before all three timeline points are drawn, so the test also
            // waits for the point count.
            Assert.True(PumpUntil(() => Get<Chart>(w, "TimeLinePlot").Series[0].Points.Count == 3));

            MagnetometerMeasurementData data = Get<MagnetometerMeasurementData>(w, "MMdata");
            Assert.Equal(3, data.NofMeasurements);
            // 3 × 31232 = 93696 raw bytes, one 61-block record per measurement.
            Assert.Equal((ulong)3 * 31232, Get<LargeByteArray>(w, "RAWdata").Length);
            Assert.Equal(2, data.samples[1].BAND);
            Assert.Equal('2', data.samples[0].GPS_Fixtype);
            Assert.Equal("4730.1334N", new string(data.samples[1].GPS_Lat));
            Chart timeline = Get<Chart>(w, "TimeLinePlot");
            Assert.Equal(10.0, timeline.Series[1].Points[0].YValues[0], 1);
            Assert.True(timeline.Series[1].Points[1].IsEmpty);      // an MF sample has no 50 Hz value
            Assert.False(timeline.Series["TimeLineSeries_MARKER"].Points[1].IsEmpty);
            Assert.True(timeline.Series["TimeLineSeries_MARKER"].Points[0].IsEmpty);
            w.Close();
        }
    }

    [Fact]
    public void ABlockThatKeepsFailingItsChecksumIsReportedAndDropped()
    {
        // "--corrupt 1" spoils the second measurement, which the remaining sequence numbers 1 and
        // 3 bear out.
        using (DeviceStandIn dev = new DeviceStandIn("--stored 3 --corrupt 1"))
        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            MainWindow w = Connected(dev);
            Click(w, "DowloadButton_Click");
            // The wait ends only after the checksum message is answered, the download has ended
            // and the button text is back to "Download Data".
            Assert.True(PumpUntil(() => ok.Answered == 1 && DownloadDone(w) && Get<Button>(w, "DowloadButton").Text == "Download Data"));

            MagnetometerMeasurementData data = Get<MagnetometerMeasurementData>(w, "MMdata");
            Assert.Equal(2, data.NofMeasurements);
            Assert.Equal(new[] { 1, 3 }, new[] { data.samples[0].sequenceNumber, data.samples[1].sequenceNumber });
            LargeByteArray raw = Get<LargeByteArray>(w, "RAWdata");
            Assert.Equal((ulong)2 * 31232, raw.Length);
            // The internal array also shrinks to 62464 bytes, so the bad block's bytes are removed
            // from the store and not only from Length.
            Assert.Equal(2 * 31232, Get<System.Collections.Generic.List<byte[]>>(raw, "arrays")[0].Length);
            w.Close();
        }
    }

    [Fact]
    public void StopDownloadKeepsTheBlocksReadSoFar()
    {
        // With 60 stored samples the download runs long enough to be stopped partway.
        using (DeviceStandIn dev = new DeviceStandIn("--stored 60"))
        {
            MainWindow w = Connected(dev);
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements >= 2));
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => DownloadDone(w)));

            int kept = Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements;
            // Between 2 and 59 proves the stop came before the end. The raw length must match
            // whatever number of measurements was kept.
            Assert.InRange(kept, 2, 59);
            Assert.Equal((ulong)kept * 31232, Get<LargeByteArray>(w, "RAWdata").Length);

            // a device that stops sending mid-download (locked by a code set before) is still
            // stopped by Stop Download
            SerialPort port = Get<SerialPort>(w, "_serialPort");
            SetLockCode(port, "111111");
            object before = Get<MagnetometerMeasurementData>(w, "MMdata");
            // The new download replaces MMdata, so comparing it with the earlier instance tells
            // this download apart from the one before.
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => Get<MagnetometerMeasurementData>(w, "MMdata") != before && Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements >= 2));
            // Locking the device in the middle of the download stops it from sending blocks.
            port.Write("u");
            PumpUntil(() => false, 1500);           // the download goes on to wait for the next block
            // The Stop click must end a download that is waiting for a block that never comes.
            Click(w, "DowloadButton_Click");
            Assert.True(PumpUntil(() => DownloadDone(w)));
            kept = Get<MagnetometerMeasurementData>(w, "MMdata").NofMeasurements;
            Assert.Equal((ulong)kept * 31232, Get<LargeByteArray>(w, "RAWdata").Length);
            w.Close();
        }
    }

    [Fact]
    public void FormatErasesTheStoredMeasurements()
    {
        // The "Yes" answer confirms the format question, and the label then reads zero samples.
        using (DeviceStandIn dev = new DeviceStandIn("--stored 4"))
        using (DialogAnswerer yes = new DialogAnswerer("Yes"))
        {
            MainWindow w = Connected(dev);
            Click(w, "FormatButton_Click");
            Assert.Equal("0 samples stored on ExpoM-ELF", Get<Label>(w, "DownloadInfoLabel").Text);
            w.Close();
        }
    }

    /// <summary>Sets the device's lock code through the program's lock code form.</summary>
    static void SetLockCode(SerialPort port, string code)
    {
        using (SetLockCodeForm set = new SetLockCodeForm())
        {
            set._serialPort = port;
            Get<TextBox>(set, "lockTextBox").Text = code;
            Click(set, "SetCodeButton_Click");
        }
    }

    /// <summary>
    /// Fills a settings form with the window's port, device info and calibration, then pumps
    /// pending messages once before the test reads its controls. The caller closes the form.
    /// </summary>
    static DeviceSettingsForm OpenSettings(MainWindow w)
    {
        DeviceSettingsForm f = new DeviceSettingsForm(w);
        f._serialPort = Get<SerialPort>(w, "_serialPort");
        f.devInf = Get<DeviceInfo>(w, "deviceinfos");
        f.CalDataInfo = Get<CalibrationClass>(w, "DeviceCalData");
        f.Show();
        Application.DoEvents();
        return f;
    }

    [Fact]
    public void DeviceSettingsAreAppliedAndReadBack()
    {
        using (DeviceStandIn dev = new DeviceStandIn("--interval 5"))
        {
            MainWindow w = Connected(dev);
            DeviceSettingsForm f = OpenSettings(w);
            Assert.True(Get<CheckBox>(f, "checkGPS").Checked);
            Assert.False(Get<CheckBox>(f, "checkWiFi").Checked);
            Assert.Equal("5", Get<ComboBox>(f, "IntervalSelector").Text);
            Assert.Equal("Firmware Version: 1.2.0.0", Get<Label>(f, "FWinfoLabel").Text);
            Assert.Equal("Calibration Date: " + DateTime.Today.AddDays(-200).ToString("yyyy-MM"), Get<Label>(f, "CaldataInfoLabel").Text);
            Assert.Equal("Device unlocked", Get<Label>(f, "LockInfoLabel").Text);
            Assert.InRange(DateTime.Parse(Get<Label>(f, "RTClabel").Text), DateTime.Now.AddMinutes(-1), DateTime.Now);

            Get<CheckBox>(f, "checkWiFi").Checked = true;
            Get<CheckBox>(f, "CheckHF").Checked = false;
            using (DialogAnswerer ok = new DialogAnswerer("OK"))
            {
                // The form asks for a number and writes nothing, which is why the one OK answer is
                // counted here.
                Get<ComboBox>(f, "IntervalSelector").Text = "other...";   // asks for a number, writes nothing
                Click(f, "SaveSettings_Click");
                Assert.Equal(1, ok.Answered);
            }
            Get<ComboBox>(f, "IntervalSelector").Text = "2.5";
            Click(f, "SaveSettings_Click");

            // A second form reads the settings back from the device, showing that the save reached
            // the device.
            DeviceSettingsForm again = OpenSettings(w);
            Assert.True(Get<CheckBox>(again, "checkWiFi").Checked);
            Assert.False(Get<CheckBox>(again, "CheckHF").Checked);
            Assert.True(Get<CheckBox>(again, "CheckMF").Checked);
            Assert.Equal("2.5", Get<ComboBox>(again, "IntervalSelector").Text);

            // a settings file exported on a system with decimal commas loads the same interval here
            string file = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "device.eelf");
            // The export runs with German culture, so "2,5" is written. The answerer types the
            // file name into the save dialog and clicks OK on any message box.
            InCulture("de-DE", () =>
            {
                Get<ComboBox>(again, "IntervalSelector").Text = "2,5";
                using (new DialogAnswerer("OK", file))
                    Click(again, "saveConfigButton_Click");
            });
            // The interval is set to 10 first, so the load must visibly change it back to 2.5.
            Get<ComboBox>(again, "IntervalSelector").Text = "10";
            using (new DialogAnswerer("OK", file))
                Click(again, "LoadConfigButton_Click");
            Assert.Equal("2.5", Get<ComboBox>(again, "IntervalSelector").Text);
            again.Close();
            w.Close();
        }
    }

    [Fact]
    public void ALockCodeSetInTheSettingsIsAskedForAtTheNextConnect()
    {
        using (DeviceStandIn dev = new DeviceStandIn())
        {
            MainWindow w = Connected(dev);
            SerialPort port = Get<SerialPort>(w, "_serialPort");
            using (DialogAnswerer ok = new DialogAnswerer("OK"))
            {
                // "12ab" raises one warning as it is typed and another when Set Code refuses it,
                // which makes two answers.
                SetLockCode(port, "12ab");          // warned as typed, refused at Set Code
                Assert.Equal(2, ok.Answered);
            }
            SetLockCode(port, "654321");
            DeviceSettingsForm f = OpenSettings(w);
            Assert.Equal("Device is password protected", Get<Label>(f, "LockInfoLabel").Text);
            f.Close();
            // This click disconnects, which releases the socket so that dev.Open can connect
            // again.
            Click(w, "CONNECTbutton_Click");

            using (SerialPort again = dev.Open())
            {
                again.Write("u");
                again.ReadLine();
                Assert.Equal("DEVICE IS LOCKED", again.ReadLine());
                // Unlock returns false here, so the new code opened the device.
                Assert.False(Unlock(again, "654321", false));
                using (SetLockCodeForm remove = new SetLockCodeForm())
                {
                    remove._serialPort = again;
                    Click(remove, "RemoveCodeButton_Click");
                }
                again.Write("u");
                again.ReadLine();
                Assert.Equal("DEVICE IS UNLOCKED", again.ReadLine());
            }
            w.Close();
        }
    }

    [Fact]
    public void ImuCalibrationReadsTheOffsetsAfterConfirmation()
    {
        using (DeviceStandIn dev = new DeviceStandIn())
        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            MainWindow w = Connected(dev);
            DeviceSettingsForm f = OpenSettings(w);
            // Two OK answers are needed before the offsets are read.
            Click(f, "ImuCalButton_Click");
            Assert.Equal(2, ok.Answered);
            // No bytes are left unread, so the reply was consumed in full.
            Assert.Equal(0, Get<SerialPort>(w, "_serialPort").BytesToRead);
            f.Close();
            w.Close();
        }
    }

    [Fact]
    public void FirmwarePagesAreWrittenAndVerified()
    {
        // Builds a 256 KiB image that is zero except for 1100 bytes from 0x2000. With 512-byte
        // pages these bytes cover pages 16 to 18. The fixed seed 3 makes the bytes the same on
        // every run.
        byte[] image = new byte[0x40000];
        Random random = new Random(3);
        for (int i = 0x2000; i < 0x2000 + 1100; i++) image[i] = (byte)random.Next(256);
        image[0x2200] = 1;                  // page 17 starts with two different bytes
        image[0x2201] = 2;
        // Loads the image and its size, 0x2000 + 1100 = 9292 bytes, into the firmware form, runs
        // the update and returns the status text it ends with.
        Func<SerialPort, string> update = port =>
        {
            using (ELF_FirmwareForm form = new ELF_FirmwareForm())
            {
                form._serialPort = port;
                Set(form, "FirmwareBinary", image);
                Set(form, "BinarySize", 0x2000 + 1100);
                form.Show();
                Click(form, "UpdateButton_Click");
                return Get<Label>(form, "FWstatusLabel").Text;
            }
        };

        // a defective page keeps two bytes swapped, which its checksum does not see
        using (DeviceStandIn bad = new DeviceStandIn("--bad-flash 17"))
        using (SerialPort port = bad.OpenMenu())
        using (DialogAnswerer ok = new DialogAnswerer("OK"))
        {
            // On the defective flash the status stays at "Verifying..." and one error box opens.
            Assert.Equal("Verifying...", update(port));
            Assert.Equal(1, ok.Answered);       // "Verify Error at page #17"
        }

        using (DeviceStandIn dev = new DeviceStandIn())
        using (SerialPort port = dev.OpenMenu())
        {
            Assert.Equal("Firmware Update Successful!", update(port));

            // the device holds what was written
            port.Write(new byte[] { (byte)'V', 0, 18 }, 0, 3);
            // The read request names page 18 as the bytes 0 and 18, and the device answers with
            // the page's 512 bytes.
            byte[] page = new byte[512];
            for (int n = 0; n < 512; n++) page[n] = (byte)port.ReadByte();
            // Page 18 starts at 18 × 512 = 0x2400 in the image.
            Assert.Equal(image[0x2400 + 7], page[7]);
        }
    }
}
