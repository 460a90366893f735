namespace MagnetometerViewer
{
    partial class MainWindow
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea4 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend4 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea5 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend5 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.AcqGroupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DropdownCOM = new System.Windows.Forms.ComboBox();
            this.SearchButton = new System.Windows.Forms.Button();
            this.CONNECTbutton = new System.Windows.Forms.Button();
            this.SerialStatusLabel = new System.Windows.Forms.Label();
            this.BatteryPictureBox = new System.Windows.Forms.PictureBox();
            this.BatPercentLabel = new System.Windows.Forms.Label();
            this.BatVoltageLabel = new System.Windows.Forms.Label();
            this.DeviceSettingsButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.BandSelector = new System.Windows.Forms.ComboBox();
            this.SampleButt = new System.Windows.Forms.Button();
            this.sampleStatusLabel = new System.Windows.Forms.Label();
            this.DowloadButton = new System.Windows.Forms.Button();
            this.FormatButton = new System.Windows.Forms.Button();
            this.DownloadInfoLabel = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.LoadButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.ExportTimelineButton = new System.Windows.Forms.Button();
            this.ExportGPSButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxExportSelection = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.StartDatePicker = new System.Windows.Forms.DateTimePicker();
            this.StartTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label11 = new System.Windows.Forms.Label();
            this.StopDatePicker = new System.Windows.Forms.DateTimePicker();
            this.StopTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ResetDatePickersButton = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxX = new System.Windows.Forms.CheckBox();
            this.checkBoxY = new System.Windows.Forms.CheckBox();
            this.checkBoxZ = new System.Windows.Forms.CheckBox();
            this.checkBoxTot = new System.Windows.Forms.CheckBox();
            this.checkBoxPeak = new System.Windows.Forms.CheckBox();
            this.DCoffsBox = new System.Windows.Forms.CheckBox();
            this.checkBoxLegend = new System.Windows.Forms.CheckBox();
            this.checkBoxMarker = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.FFTWindowSelector = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.MaskSelector = new System.Windows.Forms.ComboBox();
            this.ApplicationSettingsButton = new System.Windows.Forms.Button();
            this.VersionLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.BANDLabel = new System.Windows.Forms.Label();
            this.DcComponentsTXTLabel = new System.Windows.Forms.Label();
            this.DCcomponentsLabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.GPSlabel = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.exposureIndexLabel = new System.Windows.Forms.Label();
            this.MovementIndexLabel = new System.Windows.Forms.Label();
            this.DateTimeLabel = new System.Windows.Forms.Label();
            this.TimeFrequencyTab = new System.Windows.Forms.TabControl();
            this.TimeDomain = new System.Windows.Forms.TabPage();
            this.Spectrum = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.MyTimeDomainPlot = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.MyFFTPlot = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.IMUPlot = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.label3 = new System.Windows.Forms.Label();
            this.MyScrollBar = new System.Windows.Forms.HScrollBar();
            this.scrollInfo = new System.Windows.Forms.Label();
            this.CalcButton = new System.Windows.Forms.Button();
            this.TLProgressText = new System.Windows.Forms.Label();
            this.TLProgressBar = new System.Windows.Forms.ProgressBar();
            this.TLProgressNumbers = new System.Windows.Forms.Label();
            this.TimeLineTab = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.TimeLinePlot = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.ExposureIndexPlot = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadmmmFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFilemmmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchProcessorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PlotWaitTimer = new System.Windows.Forms.Timer(this.components);
            this.COM_monitor_timer = new System.Windows.Forms.Timer(this.components);
            this.AcqGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.TimeFrequencyTab.SuspendLayout();
            this.TimeDomain.SuspendLayout();
            this.Spectrum.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.TimeLineTab.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            // 
            // AcqGroupBox
            // 
            this.AcqGroupBox.Location = new System.Drawing.Point(8, 30);
            this.AcqGroupBox.Size = new System.Drawing.Size(280, 175);
            this.AcqGroupBox.Controls.Add(this.DeviceSettingsButton);
            this.AcqGroupBox.Controls.Add(this.BatVoltageLabel);
            this.AcqGroupBox.Controls.Add(this.BatPercentLabel);
            this.AcqGroupBox.Controls.Add(this.BatteryPictureBox);
            this.AcqGroupBox.Controls.Add(this.SerialStatusLabel);
            this.AcqGroupBox.Controls.Add(this.CONNECTbutton);
            this.AcqGroupBox.Controls.Add(this.SearchButton);
            this.AcqGroupBox.Controls.Add(this.DropdownCOM);
            this.AcqGroupBox.Controls.Add(this.label1);
            this.AcqGroupBox.Name = "AcqGroupBox";
            this.AcqGroupBox.Text = "ExpoM-ELF Device";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 22);
            this.label1.Size = new System.Drawing.Size(40, 20);
            this.label1.Name = "label1";
            this.label1.Text = "Port:";
            // 
            // DropdownCOM
            // 
            this.DropdownCOM.Location = new System.Drawing.Point(50, 19);
            this.DropdownCOM.Size = new System.Drawing.Size(120, 21);
            this.DropdownCOM.Name = "DropdownCOM";
            this.DropdownCOM.TabIndex = 0;
            // 
            // SearchButton
            // 
            this.SearchButton.Location = new System.Drawing.Point(178, 18);
            this.SearchButton.Size = new System.Drawing.Size(90, 23);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.TabIndex = 1;
            this.SearchButton.Text = "Search";
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            this.SearchButton.UseVisualStyleBackColor = true;
            // 
            // CONNECTbutton
            // 
            this.CONNECTbutton.Location = new System.Drawing.Point(10, 48);
            this.CONNECTbutton.Size = new System.Drawing.Size(258, 26);
            this.CONNECTbutton.Name = "CONNECTbutton";
            this.CONNECTbutton.TabIndex = 2;
            this.CONNECTbutton.Text = "Connect";
            this.CONNECTbutton.Click += new System.EventHandler(this.CONNECTbutton_Click);
            this.CONNECTbutton.UseVisualStyleBackColor = true;
            // 
            // SerialStatusLabel
            // 
            this.SerialStatusLabel.Location = new System.Drawing.Point(10, 80);
            this.SerialStatusLabel.Size = new System.Drawing.Size(258, 18);
            this.SerialStatusLabel.Name = "SerialStatusLabel";
            this.SerialStatusLabel.Text = "disconnected";
            // 
            // BatteryPictureBox
            // 
            this.BatteryPictureBox.Location = new System.Drawing.Point(10, 120);
            this.BatteryPictureBox.Size = new System.Drawing.Size(32, 16);
            this.BatteryPictureBox.Name = "BatteryPictureBox";
            this.BatteryPictureBox.TabIndex = 3;
            this.BatteryPictureBox.Visible = false;
            this.BatteryPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BatteryPictureBox.MouseHover += new System.EventHandler(this.BatteryPictureBox_hover);
            this.BatteryPictureBox.MouseLeave += new System.EventHandler(this.BatteryPictureBox_unhover);
            // 
            // BatPercentLabel
            // 
            this.BatPercentLabel.Location = new System.Drawing.Point(48, 120);
            this.BatPercentLabel.Size = new System.Drawing.Size(80, 18);
            this.BatPercentLabel.Name = "BatPercentLabel";
            this.BatPercentLabel.Visible = false;
            // 
            // BatVoltageLabel
            // 
            this.BatVoltageLabel.Location = new System.Drawing.Point(48, 120);
            this.BatVoltageLabel.Size = new System.Drawing.Size(80, 18);
            this.BatVoltageLabel.Name = "BatVoltageLabel";
            this.BatVoltageLabel.Visible = false;
            // 
            // DeviceSettingsButton
            // 
            this.DeviceSettingsButton.Location = new System.Drawing.Point(10, 142);
            this.DeviceSettingsButton.Size = new System.Drawing.Size(258, 26);
            this.DeviceSettingsButton.Name = "DeviceSettingsButton";
            this.DeviceSettingsButton.TabIndex = 4;
            this.DeviceSettingsButton.Text = "Device Settings";
            this.DeviceSettingsButton.Enabled = false;
            this.DeviceSettingsButton.Click += new System.EventHandler(this.DeviceSettingsButton_Click);
            this.DeviceSettingsButton.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Location = new System.Drawing.Point(8, 210);
            this.groupBox2.Size = new System.Drawing.Size(280, 160);
            this.groupBox2.Controls.Add(this.DownloadInfoLabel);
            this.groupBox2.Controls.Add(this.FormatButton);
            this.groupBox2.Controls.Add(this.DowloadButton);
            this.groupBox2.Controls.Add(this.sampleStatusLabel);
            this.groupBox2.Controls.Add(this.SampleButt);
            this.groupBox2.Controls.Add(this.BandSelector);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Text = "Measurement";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 22);
            this.label2.Size = new System.Drawing.Size(45, 20);
            this.label2.Name = "label2";
            this.label2.Text = "Band:";
            // 
            // BandSelector
            // 
            this.BandSelector.Location = new System.Drawing.Point(60, 19);
            this.BandSelector.Size = new System.Drawing.Size(208, 21);
            this.BandSelector.Name = "BandSelector";
            this.BandSelector.TabIndex = 5;
            this.BandSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BandSelector.Items.AddRange(new object[] {
            "LF (DC - 1 kHz)",
            "MF (DC - 10 kHz)",
            "HF (DC - 100 kHz)",
            "High B-Field (DC - 1kHz)"});
            this.BandSelector.SelectedIndexChanged += new System.EventHandler(this.BandSelector_SelectedIndexChanged);
            // 
            // SampleButt
            // 
            this.SampleButt.Location = new System.Drawing.Point(10, 48);
            this.SampleButt.Size = new System.Drawing.Size(258, 26);
            this.SampleButt.Name = "SampleButt";
            this.SampleButt.TabIndex = 6;
            this.SampleButt.Text = "Sample";
            this.SampleButt.Enabled = false;
            this.SampleButt.Click += new System.EventHandler(this.SampleButton_Click);
            this.SampleButt.UseVisualStyleBackColor = true;
            // 
            // sampleStatusLabel
            // 
            this.sampleStatusLabel.Location = new System.Drawing.Point(10, 77);
            this.sampleStatusLabel.Size = new System.Drawing.Size(258, 18);
            this.sampleStatusLabel.Name = "sampleStatusLabel";
            this.sampleStatusLabel.Text = "";
            // 
            // DowloadButton
            // 
            this.DowloadButton.Location = new System.Drawing.Point(10, 97);
            this.DowloadButton.Size = new System.Drawing.Size(125, 26);
            this.DowloadButton.Name = "DowloadButton";
            this.DowloadButton.TabIndex = 7;
            this.DowloadButton.Text = "Download Data";
            this.DowloadButton.Click += new System.EventHandler(this.DowloadButton_Click);
            this.DowloadButton.UseVisualStyleBackColor = true;
            // 
            // FormatButton
            // 
            this.FormatButton.Location = new System.Drawing.Point(143, 97);
            this.FormatButton.Size = new System.Drawing.Size(125, 26);
            this.FormatButton.Name = "FormatButton";
            this.FormatButton.TabIndex = 8;
            this.FormatButton.Text = "Delete Data";
            this.FormatButton.Click += new System.EventHandler(this.FormatButton_Click);
            this.FormatButton.UseVisualStyleBackColor = true;
            // 
            // DownloadInfoLabel
            // 
            this.DownloadInfoLabel.Location = new System.Drawing.Point(10, 128);
            this.DownloadInfoLabel.Size = new System.Drawing.Size(258, 18);
            this.DownloadInfoLabel.Name = "DownloadInfoLabel";
            this.DownloadInfoLabel.Text = "No data";
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(8, 375);
            this.groupBox3.Size = new System.Drawing.Size(280, 250);
            this.groupBox3.Controls.Add(this.groupBox1);
            this.groupBox3.Controls.Add(this.ExportGPSButton);
            this.groupBox3.Controls.Add(this.ExportTimelineButton);
            this.groupBox3.Controls.Add(this.button3);
            this.groupBox3.Controls.Add(this.SaveButton);
            this.groupBox3.Controls.Add(this.LoadButton);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Text = "Files and Export";
            // 
            // LoadButton
            // 
            this.LoadButton.Location = new System.Drawing.Point(10, 20);
            this.LoadButton.Size = new System.Drawing.Size(125, 26);
            this.LoadButton.Name = "LoadButton";
            this.LoadButton.TabIndex = 9;
            this.LoadButton.Text = "Load .mmm File";
            this.LoadButton.Click += new System.EventHandler(this.LoadButton_Click);
            this.LoadButton.UseVisualStyleBackColor = true;
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(143, 20);
            this.SaveButton.Size = new System.Drawing.Size(125, 26);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.TabIndex = 10;
            this.SaveButton.Text = "Save .mmm File";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            this.SaveButton.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(10, 50);
            this.button3.Size = new System.Drawing.Size(125, 26);
            this.button3.Name = "button3";
            this.button3.TabIndex = 11;
            this.button3.Text = "Export Plot";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            this.button3.UseVisualStyleBackColor = true;
            // 
            // ExportTimelineButton
            // 
            this.ExportTimelineButton.Location = new System.Drawing.Point(143, 50);
            this.ExportTimelineButton.Size = new System.Drawing.Size(125, 26);
            this.ExportTimelineButton.Name = "ExportTimelineButton";
            this.ExportTimelineButton.TabIndex = 12;
            this.ExportTimelineButton.Text = "Export Timeline";
            this.ExportTimelineButton.Click += new System.EventHandler(this.ExportTimelineButton_Click);
            this.ExportTimelineButton.UseVisualStyleBackColor = true;
            // 
            // ExportGPSButton
            // 
            this.ExportGPSButton.Location = new System.Drawing.Point(10, 80);
            this.ExportGPSButton.Size = new System.Drawing.Size(258, 26);
            this.ExportGPSButton.Name = "ExportGPSButton";
            this.ExportGPSButton.TabIndex = 13;
            this.ExportGPSButton.Text = "Export GPS (KML)";
            this.ExportGPSButton.Click += new System.EventHandler(this.ExportGPSButton_Click);
            this.ExportGPSButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(6, 110);
            this.groupBox1.Size = new System.Drawing.Size(268, 132);
            this.groupBox1.Controls.Add(this.ResetDatePickersButton);
            this.groupBox1.Controls.Add(this.StopTimePicker);
            this.groupBox1.Controls.Add(this.StopDatePicker);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.StartTimePicker);
            this.groupBox1.Controls.Add(this.StartDatePicker);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.checkBoxExportSelection);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Text = "Export Range";
            // 
            // checkBoxExportSelection
            // 
            this.checkBoxExportSelection.Location = new System.Drawing.Point(8, 18);
            this.checkBoxExportSelection.Size = new System.Drawing.Size(250, 20);
            this.checkBoxExportSelection.Name = "checkBoxExportSelection";
            this.checkBoxExportSelection.TabIndex = 14;
            this.checkBoxExportSelection.Text = "Export selected range only";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 44);
            this.label6.Size = new System.Drawing.Size(40, 20);
            this.label6.Name = "label6";
            this.label6.Text = "From:";
            // 
            // StartDatePicker
            // 
            this.StartDatePicker.Location = new System.Drawing.Point(50, 40);
            this.StartDatePicker.Size = new System.Drawing.Size(110, 20);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.TabIndex = 15;
            this.StartDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            // 
            // StartTimePicker
            // 
            this.StartTimePicker.Location = new System.Drawing.Point(165, 40);
            this.StartTimePicker.Size = new System.Drawing.Size(95, 20);
            this.StartTimePicker.Name = "StartTimePicker";
            this.StartTimePicker.TabIndex = 16;
            this.StartTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.StartTimePicker.ShowUpDown = true;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 72);
            this.label11.Size = new System.Drawing.Size(40, 20);
            this.label11.Name = "label11";
            this.label11.Text = "To:";
            // 
            // StopDatePicker
            // 
            this.StopDatePicker.Location = new System.Drawing.Point(50, 68);
            this.StopDatePicker.Size = new System.Drawing.Size(110, 20);
            this.StopDatePicker.Name = "StopDatePicker";
            this.StopDatePicker.TabIndex = 17;
            this.StopDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            // 
            // StopTimePicker
            // 
            this.StopTimePicker.Location = new System.Drawing.Point(165, 68);
            this.StopTimePicker.Size = new System.Drawing.Size(95, 20);
            this.StopTimePicker.Name = "StopTimePicker";
            this.StopTimePicker.TabIndex = 18;
            this.StopTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.StopTimePicker.ShowUpDown = true;
            // 
            // ResetDatePickersButton
            // 
            this.ResetDatePickersButton.Location = new System.Drawing.Point(8, 98);
            this.ResetDatePickersButton.Size = new System.Drawing.Size(252, 26);
            this.ResetDatePickersButton.Name = "ResetDatePickersButton";
            this.ResetDatePickersButton.TabIndex = 19;
            this.ResetDatePickersButton.Text = "Reset to first and last sample";
            this.ResetDatePickersButton.Click += new System.EventHandler(this.ResetDatePickersButton_Click);
            this.ResetDatePickersButton.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Location = new System.Drawing.Point(8, 630);
            this.groupBox4.Size = new System.Drawing.Size(280, 215);
            this.groupBox4.Controls.Add(this.ApplicationSettingsButton);
            this.groupBox4.Controls.Add(this.MaskSelector);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.FFTWindowSelector);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.checkBoxMarker);
            this.groupBox4.Controls.Add(this.checkBoxLegend);
            this.groupBox4.Controls.Add(this.DCoffsBox);
            this.groupBox4.Controls.Add(this.checkBoxPeak);
            this.groupBox4.Controls.Add(this.checkBoxTot);
            this.groupBox4.Controls.Add(this.checkBoxZ);
            this.groupBox4.Controls.Add(this.checkBoxY);
            this.groupBox4.Controls.Add(this.checkBoxX);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Text = "Display";
            // 
            // checkBoxX
            // 
            this.checkBoxX.Location = new System.Drawing.Point(10, 20);
            this.checkBoxX.Size = new System.Drawing.Size(48, 20);
            this.checkBoxX.Name = "checkBoxX";
            this.checkBoxX.TabIndex = 20;
            this.checkBoxX.Text = "X";
            this.checkBoxX.Checked = true;
            this.checkBoxX.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // checkBoxY
            // 
            this.checkBoxY.Location = new System.Drawing.Point(60, 20);
            this.checkBoxY.Size = new System.Drawing.Size(48, 20);
            this.checkBoxY.Name = "checkBoxY";
            this.checkBoxY.TabIndex = 21;
            this.checkBoxY.Text = "Y";
            this.checkBoxY.Checked = true;
            this.checkBoxY.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // checkBoxZ
            // 
            this.checkBoxZ.Location = new System.Drawing.Point(110, 20);
            this.checkBoxZ.Size = new System.Drawing.Size(48, 20);
            this.checkBoxZ.Name = "checkBoxZ";
            this.checkBoxZ.TabIndex = 22;
            this.checkBoxZ.Text = "Z";
            this.checkBoxZ.Checked = true;
            this.checkBoxZ.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // checkBoxTot
            // 
            this.checkBoxTot.Location = new System.Drawing.Point(160, 20);
            this.checkBoxTot.Size = new System.Drawing.Size(100, 20);
            this.checkBoxTot.Name = "checkBoxTot";
            this.checkBoxTot.TabIndex = 23;
            this.checkBoxTot.Text = "Total";
            this.checkBoxTot.Checked = true;
            this.checkBoxTot.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // checkBoxPeak
            // 
            this.checkBoxPeak.Location = new System.Drawing.Point(10, 44);
            this.checkBoxPeak.Size = new System.Drawing.Size(85, 20);
            this.checkBoxPeak.Name = "checkBoxPeak";
            this.checkBoxPeak.TabIndex = 24;
            this.checkBoxPeak.Text = "Peaks";
            this.checkBoxPeak.Checked = true;
            this.checkBoxPeak.Visible = false;
            this.checkBoxPeak.Enabled = false;
            this.checkBoxPeak.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // DCoffsBox
            // 
            this.DCoffsBox.Location = new System.Drawing.Point(100, 44);
            this.DCoffsBox.Size = new System.Drawing.Size(170, 20);
            this.DCoffsBox.Name = "DCoffsBox";
            this.DCoffsBox.TabIndex = 25;
            this.DCoffsBox.Text = "Remove DC offset";
            this.DCoffsBox.CheckedChanged += new System.EventHandler(this.DisplayOptions_CheckedChanged);
            // 
            // checkBoxLegend
            // 
            this.checkBoxLegend.Location = new System.Drawing.Point(10, 68);
            this.checkBoxLegend.Size = new System.Drawing.Size(85, 20);
            this.checkBoxLegend.Name = "checkBoxLegend";
            this.checkBoxLegend.TabIndex = 26;
            this.checkBoxLegend.Text = "Legend";
            this.checkBoxLegend.Checked = true;
            this.checkBoxLegend.CheckedChanged += new System.EventHandler(this.checkBoxLegend_CheckedChanged);
            // 
            // checkBoxMarker
            // 
            this.checkBoxMarker.Location = new System.Drawing.Point(100, 68);
            this.checkBoxMarker.Size = new System.Drawing.Size(170, 20);
            this.checkBoxMarker.Name = "checkBoxMarker";
            this.checkBoxMarker.TabIndex = 27;
            this.checkBoxMarker.Text = "Timeline markers";
            this.checkBoxMarker.Checked = true;
            this.checkBoxMarker.CheckedChanged += new System.EventHandler(this.checkBoxMarker_CheckedChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 98);
            this.label4.Size = new System.Drawing.Size(88, 20);
            this.label4.Name = "label4";
            this.label4.Text = "FFT Window:";
            // 
            // FFTWindowSelector
            // 
            this.FFTWindowSelector.Location = new System.Drawing.Point(100, 95);
            this.FFTWindowSelector.Size = new System.Drawing.Size(168, 21);
            this.FFTWindowSelector.Name = "FFTWindowSelector";
            this.FFTWindowSelector.TabIndex = 28;
            this.FFTWindowSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FFTWindowSelector.Items.AddRange(new object[] {
            "None (rectangular)",
            "Flat Top",
            "Blackman-Harris"});
            this.FFTWindowSelector.SelectedIndexChanged += new System.EventHandler(this.FFTWindowSelector_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(10, 126);
            this.label5.Size = new System.Drawing.Size(88, 20);
            this.label5.Name = "label5";
            this.label5.Text = "Scale / Mask:";
            // 
            // MaskSelector
            // 
            this.MaskSelector.Location = new System.Drawing.Point(100, 123);
            this.MaskSelector.Size = new System.Drawing.Size(168, 21);
            this.MaskSelector.Name = "MaskSelector";
            this.MaskSelector.TabIndex = 29;
            this.MaskSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MaskSelector.Items.AddRange(new object[] {
            "Linear",
            "Logarithmic",
            "ICNIRP General Public",
            "ICNIRP Occupational",
            "Mask CH",
            "Mask D Low ALs",
            "Mask D High ALs",
            "Mask D Limb ALs",
            "Mask EU Low ALs",
            "Mask EU High ALs",
            "Mask EU Limb ALs"});
            this.MaskSelector.SelectedIndexChanged += new System.EventHandler(this.MaskSelector_SelectedIndexChanged);
            this.MaskSelector.MouseHover += new System.EventHandler(this.MaskSelector_MouseHover);
            // 
            // ApplicationSettingsButton
            // 
            this.ApplicationSettingsButton.Location = new System.Drawing.Point(10, 155);
            this.ApplicationSettingsButton.Size = new System.Drawing.Size(258, 26);
            this.ApplicationSettingsButton.Name = "ApplicationSettingsButton";
            this.ApplicationSettingsButton.TabIndex = 30;
            this.ApplicationSettingsButton.Text = "Application Settings";
            this.ApplicationSettingsButton.Click += new System.EventHandler(this.ApplicationSettingsButton_Click);
            this.ApplicationSettingsButton.UseVisualStyleBackColor = true;
            // 
            // VersionLabel
            // 
            this.VersionLabel.Location = new System.Drawing.Point(8, 860);
            this.VersionLabel.Size = new System.Drawing.Size(280, 18);
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Text = "";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(300, 32);
            this.label7.Size = new System.Drawing.Size(55, 18);
            this.label7.Name = "label7";
            this.label7.Text = "Band:";
            // 
            // BANDLabel
            // 
            this.BANDLabel.Location = new System.Drawing.Point(355, 32);
            this.BANDLabel.Size = new System.Drawing.Size(200, 18);
            this.BANDLabel.Name = "BANDLabel";
            this.BANDLabel.Text = "";
            // 
            // DcComponentsTXTLabel
            // 
            this.DcComponentsTXTLabel.Location = new System.Drawing.Point(300, 54);
            this.DcComponentsTXTLabel.Size = new System.Drawing.Size(100, 18);
            this.DcComponentsTXTLabel.Name = "DcComponentsTXTLabel";
            this.DcComponentsTXTLabel.Text = "DC components:";
            // 
            // DCcomponentsLabel
            // 
            this.DCcomponentsLabel.Location = new System.Drawing.Point(400, 54);
            this.DCcomponentsLabel.Size = new System.Drawing.Size(430, 18);
            this.DCcomponentsLabel.Name = "DCcomponentsLabel";
            this.DCcomponentsLabel.Text = "";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(570, 32);
            this.label9.Size = new System.Drawing.Size(40, 18);
            this.label9.Name = "label9";
            this.label9.Text = "GPS:";
            // 
            // GPSlabel
            // 
            this.GPSlabel.Location = new System.Drawing.Point(610, 32);
            this.GPSlabel.Size = new System.Drawing.Size(170, 18);
            this.GPSlabel.Name = "GPSlabel";
            this.GPSlabel.Text = "";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(790, 32);
            this.label12.Size = new System.Drawing.Size(100, 18);
            this.label12.Name = "label12";
            this.label12.Text = "Exposure index:";
            // 
            // exposureIndexLabel
            // 
            this.exposureIndexLabel.Location = new System.Drawing.Point(890, 32);
            this.exposureIndexLabel.Size = new System.Drawing.Size(90, 18);
            this.exposureIndexLabel.Name = "exposureIndexLabel";
            this.exposureIndexLabel.Text = "";
            // 
            // MovementIndexLabel
            // 
            this.MovementIndexLabel.Location = new System.Drawing.Point(840, 54);
            this.MovementIndexLabel.Size = new System.Drawing.Size(200, 18);
            this.MovementIndexLabel.Name = "MovementIndexLabel";
            this.MovementIndexLabel.Text = "";
            this.MovementIndexLabel.Visible = false;
            // 
            // DateTimeLabel
            // 
            this.DateTimeLabel.Location = new System.Drawing.Point(1100, 30);
            this.DateTimeLabel.Size = new System.Drawing.Size(290, 36);
            this.DateTimeLabel.Name = "DateTimeLabel";
            this.DateTimeLabel.Text = "";
            // 
            // TimeFrequencyTab
            // 
            this.TimeFrequencyTab.Location = new System.Drawing.Point(300, 78);
            this.TimeFrequencyTab.Size = new System.Drawing.Size(1090, 400);
            this.TimeFrequencyTab.Controls.Add(this.TimeDomain);
            this.TimeFrequencyTab.Controls.Add(this.Spectrum);
            this.TimeFrequencyTab.Controls.Add(this.tabPage3);
            this.TimeFrequencyTab.Name = "TimeFrequencyTab";
            this.TimeFrequencyTab.TabIndex = 31;
            this.TimeFrequencyTab.SelectedIndexChanged += new System.EventHandler(this.TimeFrequencyTab_SelectedIndexChanged);
            // 
            // TimeDomain
            // 
            this.TimeDomain.Padding = new System.Windows.Forms.Padding(3);
            this.TimeDomain.UseVisualStyleBackColor = true;
            this.TimeDomain.Controls.Add(this.MyTimeDomainPlot);
            this.TimeDomain.Name = "TimeDomain";
            this.TimeDomain.Text = "Time Domain";
            // 
            // Spectrum
            // 
            this.Spectrum.Padding = new System.Windows.Forms.Padding(3);
            this.Spectrum.UseVisualStyleBackColor = true;
            this.Spectrum.Controls.Add(this.MyFFTPlot);
            this.Spectrum.Name = "Spectrum";
            this.Spectrum.Text = "Spectrum";
            // 
            // tabPage3
            // 
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.UseVisualStyleBackColor = true;
            this.tabPage3.Controls.Add(this.IMUPlot);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Text = "Gyro";
            // 
            // MyTimeDomainPlot
            // 
            chartArea1.Name = "ChartArea1";
            this.MyTimeDomainPlot.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.MyTimeDomainPlot.Legends.Add(legend1);
            this.MyTimeDomainPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyTimeDomainPlot.Name = "MyTimeDomainPlot";
            this.MyTimeDomainPlot.TabIndex = 32;
            // 
            // MyFFTPlot
            // 
            chartArea2.Name = "ChartArea1";
            this.MyFFTPlot.ChartAreas.Add(chartArea2);
            legend2.Name = "Legend1";
            this.MyFFTPlot.Legends.Add(legend2);
            this.MyFFTPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyFFTPlot.Name = "MyFFTPlot";
            this.MyFFTPlot.TabIndex = 33;
            this.MyFFTPlot.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MyFFTPlot_MouseMove);
            // 
            // IMUPlot
            // 
            chartArea3.Name = "ChartArea1";
            this.IMUPlot.ChartAreas.Add(chartArea3);
            legend3.Name = "Legend1";
            this.IMUPlot.Legends.Add(legend3);
            this.IMUPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IMUPlot.Name = "IMUPlot";
            this.IMUPlot.TabIndex = 34;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(300, 486);
            this.label3.Size = new System.Drawing.Size(100, 18);
            this.label3.Name = "label3";
            this.label3.Text = "Sample Number:";
            // 
            // MyScrollBar
            // 
            this.MyScrollBar.Location = new System.Drawing.Point(400, 484);
            this.MyScrollBar.Size = new System.Drawing.Size(800, 20);
            this.MyScrollBar.Name = "MyScrollBar";
            this.MyScrollBar.TabIndex = 35;
            this.MyScrollBar.LargeChange = 1;
            this.MyScrollBar.Maximum = 0;
            this.MyScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.MyScrollBar_Scroll);
            // 
            // scrollInfo
            // 
            this.scrollInfo.Location = new System.Drawing.Point(1210, 486);
            this.scrollInfo.Size = new System.Drawing.Size(120, 18);
            this.scrollInfo.Name = "scrollInfo";
            this.scrollInfo.Text = "";
            // 
            // CalcButton
            // 
            this.CalcButton.Location = new System.Drawing.Point(300, 510);
            this.CalcButton.Size = new System.Drawing.Size(150, 26);
            this.CalcButton.Name = "CalcButton";
            this.CalcButton.TabIndex = 36;
            this.CalcButton.Text = "Compute Timeline";
            this.CalcButton.Click += new System.EventHandler(this.CalcButton_Click);
            this.CalcButton.UseVisualStyleBackColor = true;
            // 
            // TLProgressText
            // 
            this.TLProgressText.Location = new System.Drawing.Point(460, 515);
            this.TLProgressText.Size = new System.Drawing.Size(120, 18);
            this.TLProgressText.Name = "TLProgressText";
            this.TLProgressText.Text = "Updating Timeline...";
            this.TLProgressText.Visible = false;
            // 
            // TLProgressBar
            // 
            this.TLProgressBar.Location = new System.Drawing.Point(580, 512);
            this.TLProgressBar.Size = new System.Drawing.Size(300, 20);
            this.TLProgressBar.Name = "TLProgressBar";
            this.TLProgressBar.TabIndex = 37;
            this.TLProgressBar.Visible = false;
            // 
            // TLProgressNumbers
            // 
            this.TLProgressNumbers.Location = new System.Drawing.Point(890, 515);
            this.TLProgressNumbers.Size = new System.Drawing.Size(120, 18);
            this.TLProgressNumbers.Name = "TLProgressNumbers";
            this.TLProgressNumbers.Text = "";
            this.TLProgressNumbers.Visible = false;
            // 
            // TimeLineTab
            // 
            this.TimeLineTab.Location = new System.Drawing.Point(300, 540);
            this.TimeLineTab.Size = new System.Drawing.Size(1090, 350);
            this.TimeLineTab.Controls.Add(this.tabPage1);
            this.TimeLineTab.Controls.Add(this.tabPage2);
            this.TimeLineTab.Name = "TimeLineTab";
            this.TimeLineTab.TabIndex = 38;
            // 
            // tabPage1
            // 
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Controls.Add(this.TimeLinePlot);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Text = "Timeline";
            // 
            // tabPage2
            // 
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Controls.Add(this.ExposureIndexPlot);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Text = "Exposure Index";
            // 
            // TimeLinePlot
            // 
            chartArea4.Name = "ChartArea1";
            this.TimeLinePlot.ChartAreas.Add(chartArea4);
            legend4.Name = "Legend1";
            this.TimeLinePlot.Legends.Add(legend4);
            this.TimeLinePlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TimeLinePlot.Name = "TimeLinePlot";
            this.TimeLinePlot.TabIndex = 39;
            // 
            // ExposureIndexPlot
            // 
            chartArea5.Name = "ChartArea1";
            this.ExposureIndexPlot.ChartAreas.Add(chartArea5);
            legend5.Name = "Legend1";
            this.ExposureIndexPlot.Legends.Add(legend5);
            this.ExposureIndexPlot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExposureIndexPlot.Name = "ExposureIndexPlot";
            this.ExposureIndexPlot.TabIndex = 40;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadmmmFileToolStripMenuItem,
            this.saveFilemmmToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // loadmmmFileToolStripMenuItem
            // 
            this.loadmmmFileToolStripMenuItem.Name = "loadmmmFileToolStripMenuItem";
            this.loadmmmFileToolStripMenuItem.Text = "Load .mmm File...";
            this.loadmmmFileToolStripMenuItem.Click += new System.EventHandler(this.LoadButton_Click);
            // 
            // saveFilemmmToolStripMenuItem
            // 
            this.saveFilemmmToolStripMenuItem.Name = "saveFilemmmToolStripMenuItem";
            this.saveFilemmmToolStripMenuItem.Text = "Save .mmm File...";
            this.saveFilemmmToolStripMenuItem.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationManagerToolStripMenuItem,
            this.batchProcessorToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // calibrationManagerToolStripMenuItem
            // 
            this.calibrationManagerToolStripMenuItem.Name = "calibrationManagerToolStripMenuItem";
            this.calibrationManagerToolStripMenuItem.Text = "Calibration Manager...";
            this.calibrationManagerToolStripMenuItem.Click += new System.EventHandler(this.calibrationManagerToolStripMenuItem_Click);
            // 
            // batchProcessorToolStripMenuItem
            // 
            this.batchProcessorToolStripMenuItem.Name = "batchProcessorToolStripMenuItem";
            this.batchProcessorToolStripMenuItem.Text = "Batch Processor...";
            this.batchProcessorToolStripMenuItem.Click += new System.EventHandler(this.batchProcessorToolStripMenuItem_Click);
            // 
            // PlotWaitTimer
            // 
            this.PlotWaitTimer.Interval = 200;
            this.PlotWaitTimer.Tick += new System.EventHandler(this.PlotWaitTimer_Tick);
            // 
            // COM_monitor_timer
            // 
            this.COM_monitor_timer.Interval = 1000;
            this.COM_monitor_timer.Tick += new System.EventHandler(this.COM_monitor_timer_Tick);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1400, 885);
            this.Controls.Add(this.TimeLineTab);
            this.Controls.Add(this.TLProgressNumbers);
            this.Controls.Add(this.TLProgressBar);
            this.Controls.Add(this.TLProgressText);
            this.Controls.Add(this.CalcButton);
            this.Controls.Add(this.scrollInfo);
            this.Controls.Add(this.MyScrollBar);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.TimeFrequencyTab);
            this.Controls.Add(this.DateTimeLabel);
            this.Controls.Add(this.MovementIndexLabel);
            this.Controls.Add(this.exposureIndexLabel);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.GPSlabel);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.DCcomponentsLabel);
            this.Controls.Add(this.DcComponentsTXTLabel);
            this.Controls.Add(this.BANDLabel);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.VersionLabel);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.AcqGroupBox);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainWindow";
            this.Text = "ExpoM-ELF Utility";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_Closing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.TimeLineTab.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.Spectrum.ResumeLayout(false);
            this.TimeDomain.ResumeLayout(false);
            this.TimeFrequencyTab.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.AcqGroupBox.ResumeLayout(false);
            this.AcqGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
