namespace MagnetometerViewer
{
    partial class ApplicationSettingsWindow
    {
       
        System.ComponentModel.IContainer components = null;

      
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button AddFreqButton;
        private System.Windows.Forms.Button EditFreqButon;
        private System.Windows.Forms.TextBox StartFreqBox;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Button RemoveFreqButton;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label BarScaleLabel;
        private System.Windows.Forms.Label BarSizeLabel;
        private System.Windows.Forms.Label label11;

        private System.Windows.Forms.TrackBar BarScaleSlider;
        private System.Windows.Forms.TrackBar BarSizeSlider;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label thresholdNumLabel;
        private System.Windows.Forms.Label ThesholdLabel;
        private System.Windows.Forms.TrackBar ThresholdSlider;
        private System.Windows.Forms.CheckBox IgnoreIanncurateCheckBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox DropdownHz;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TextBox StopFreqBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox LFtoMFbox;
        private System.Windows.Forms.CheckBox MFtoHFbox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem advancedSettingsMenuItem;
        private System.Windows.Forms.Button ExportSettingsButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button ImportSettingsButton;
        private System.Windows.Forms.CheckBox checkBoxFieldComponentsExport;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
       
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
              System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationSettingsWindow));
              this.label1 = new System.Windows.Forms.Label();
              this.label4 = new System.Windows.Forms.Label();
              this.AddFreqButton = new System.Windows.Forms.Button();
              this.EditFreqButon = new System.Windows.Forms.Button();
              this.StartFreqBox = new System.Windows.Forms.TextBox();
              this.NameTextBox = new System.Windows.Forms.TextBox();
              this.RemoveFreqButton = new System.Windows.Forms.Button();
              this.label9 = new System.Windows.Forms.Label();
              this.label10 = new System.Windows.Forms.Label();
              this.label3 = new System.Windows.Forms.Label();
              this.BarScaleLabel = new System.Windows.Forms.Label();
              this.BarSizeLabel = new System.Windows.Forms.Label();
              this.label11 = new System.Windows.Forms.Label();
              this.BarScaleSlider = new System.Windows.Forms.TrackBar();
              this.BarSizeSlider = new System.Windows.Forms.TrackBar();
              this.label12 = new System.Windows.Forms.Label();
              this.thresholdNumLabel = new System.Windows.Forms.Label();
              this.ThesholdLabel = new System.Windows.Forms.Label();
              this.ThresholdSlider = new System.Windows.Forms.TrackBar();
              this.IgnoreIanncurateCheckBox = new System.Windows.Forms.CheckBox();
              this.label13 = new System.Windows.Forms.Label();
              this.DropdownHz = new System.Windows.Forms.ComboBox();
              this.listView1 = new System.Windows.Forms.ListView();
              this.StopFreqBox = new System.Windows.Forms.TextBox();
              this.label5 = new System.Windows.Forms.Label();
              this.label6 = new System.Windows.Forms.Label();
              this.LFtoMFbox = new System.Windows.Forms.CheckBox();
              this.MFtoHFbox = new System.Windows.Forms.CheckBox();
              this.toolStrip1 = new System.Windows.Forms.ToolStrip();
              this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
              this.advancedSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
              this.ExportSettingsButton = new System.Windows.Forms.Button();
              this.label2 = new System.Windows.Forms.Label();
              this.ImportSettingsButton = new System.Windows.Forms.Button();
              this.checkBoxFieldComponentsExport = new System.Windows.Forms.CheckBox();
              ((System.ComponentModel.ISupportInitialize)(this.BarScaleSlider)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.BarSizeSlider)).BeginInit();
              ((System.ComponentModel.ISupportInitialize)(this.ThresholdSlider)).BeginInit();
              this.toolStrip1.SuspendLayout();
              this.SuspendLayout();
              // 
              // label1
              // 
              this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.label1.BackColor = System.Drawing.Color.Transparent;
              this.label1.Font = new System.Drawing.Font("Calibri", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label1.Location = new System.Drawing.Point(-1, 9);
              this.label1.Name = "label1";
              this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
              this.label1.Size = new System.Drawing.Size(486, 33);
              this.label1.TabIndex = 66;
              this.label1.Text = "Application Settings";
              this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
              // 
              // label4
              // 
              this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.label4.AutoSize = true;
              this.label4.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label4.Location = new System.Drawing.Point(25, 50);
              this.label4.Name = "label4";
              this.label4.Size = new System.Drawing.Size(218, 23);
              this.label4.TabIndex = 65;
              this.label4.Text = "Time Line Frequency Bands";
              // 
              // AddFreqButton
              // 
              this.AddFreqButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.AddFreqButton.Location = new System.Drawing.Point(371, 294);
              this.AddFreqButton.Name = "AddFreqButton";
              this.AddFreqButton.Size = new System.Drawing.Size(75, 23);
              this.AddFreqButton.TabIndex = 8;
              this.AddFreqButton.Text = "Add";
              this.AddFreqButton.UseVisualStyleBackColor = true;
              this.AddFreqButton.Click += new System.EventHandler(this.AddFreqButton_Click);
              // 
              // EditFreqButon
              // 
              this.EditFreqButon.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.EditFreqButon.Location = new System.Drawing.Point(371, 80);
              this.EditFreqButon.Name = "EditFreqButon";
              this.EditFreqButon.Size = new System.Drawing.Size(75, 23);
              this.EditFreqButon.TabIndex = 2;
              this.EditFreqButon.Text = "Edit";
              this.EditFreqButon.UseVisualStyleBackColor = true;
              this.EditFreqButon.Click += new System.EventHandler(this.EditFreqButon_Click);
              // 
              // StartFreqBox
              // 
              this.StartFreqBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.StartFreqBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.StartFreqBox.Location = new System.Drawing.Point(29, 294);
              this.StartFreqBox.Name = "StartFreqBox";
              this.StartFreqBox.Size = new System.Drawing.Size(44, 20);
              this.StartFreqBox.TabIndex = 4;
              this.StartFreqBox.Text = "49";
              // 
              // NameTextBox
              // 
              this.NameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.NameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.NameTextBox.Location = new System.Drawing.Point(184, 295);
              this.NameTextBox.Name = "NameTextBox";
              this.NameTextBox.Size = new System.Drawing.Size(181, 20);
              this.NameTextBox.TabIndex = 7;
              this.NameTextBox.Text = "MyFreq";
              // 
              // RemoveFreqButton
              // 
              this.RemoveFreqButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
              this.RemoveFreqButton.Location = new System.Drawing.Point(371, 109);
              this.RemoveFreqButton.Name = "RemoveFreqButton";
              this.RemoveFreqButton.Size = new System.Drawing.Size(75, 23);
              this.RemoveFreqButton.TabIndex = 3;
              this.RemoveFreqButton.Text = "Remove";
              this.RemoveFreqButton.UseVisualStyleBackColor = true;
              this.RemoveFreqButton.Click += new System.EventHandler(this.RemoveFreqButton_Click);
              // 
              // label9
              // 
              this.label9.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label9.AutoSize = true;
              this.label9.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Bold);
              this.label9.Location = new System.Drawing.Point(26, 279);
              this.label9.Name = "label9";
              this.label9.Size = new System.Drawing.Size(94, 15);
              this.label9.TabIndex = 94;
              this.label9.Text = "Frequency Band";
              // 
              // label10
              // 
              this.label10.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label10.AutoSize = true;
              this.label10.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Bold);
              this.label10.Location = new System.Drawing.Point(183, 279);
              this.label10.Name = "label10";
              this.label10.Size = new System.Drawing.Size(40, 15);
              this.label10.TabIndex = 95;
              this.label10.Text = "Name";
              // 
              // label3
              // 
              this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label3.AutoSize = true;
              this.label3.Font = new System.Drawing.Font("Calibri", 9.75F);
              this.label3.ForeColor = System.Drawing.Color.Black;
              this.label3.Location = new System.Drawing.Point(213, 450);
              this.label3.Name = "label3";
              this.label3.Size = new System.Drawing.Size(88, 15);
              this.label3.TabIndex = 107;
              this.label3.Text = "Height Scaling:";
              // 
              // BarScaleLabel
              // 
              this.BarScaleLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.BarScaleLabel.AutoSize = true;
              this.BarScaleLabel.Font = new System.Drawing.Font("Calibri", 9.75F);
              this.BarScaleLabel.ForeColor = System.Drawing.Color.Black;
              this.BarScaleLabel.Location = new System.Drawing.Point(314, 470);
              this.BarScaleLabel.Name = "BarScaleLabel";
              this.BarScaleLabel.Size = new System.Drawing.Size(73, 15);
              this.BarScaleLabel.TabIndex = 106;
              this.BarScaleLabel.Text = "1 uT = 100m";
              // 
              // BarSizeLabel
              // 
              this.BarSizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.BarSizeLabel.AutoSize = true;
              this.BarSizeLabel.Font = new System.Drawing.Font("Calibri", 9.75F);
              this.BarSizeLabel.ForeColor = System.Drawing.Color.Black;
              this.BarSizeLabel.Location = new System.Drawing.Point(130, 470);
              this.BarSizeLabel.Name = "BarSizeLabel";
              this.BarSizeLabel.Size = new System.Drawing.Size(74, 15);
              this.BarSizeLabel.TabIndex = 105;
              this.BarSizeLabel.Text = "500 x 500 m";
              // 
              // label11
              // 
              this.label11.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label11.AutoSize = true;
              this.label11.Font = new System.Drawing.Font("Calibri", 9.75F);
              this.label11.ForeColor = System.Drawing.Color.Black;
              this.label11.Location = new System.Drawing.Point(26, 450);
              this.label11.Name = "label11";
              this.label11.Size = new System.Drawing.Size(60, 15);
              this.label11.TabIndex = 104;
              this.label11.Text = "Base Size:";
              // 
              // BarScaleSlider
              // 
              this.BarScaleSlider.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.BarScaleSlider.LargeChange = 1;
              this.BarScaleSlider.Location = new System.Drawing.Point(209, 468);
              this.BarScaleSlider.Maximum = 100;
              this.BarScaleSlider.Name = "BarScaleSlider";
              this.BarScaleSlider.Size = new System.Drawing.Size(106, 45);
              this.BarScaleSlider.TabIndex = 14;
              this.BarScaleSlider.TickFrequency = 10;
              this.BarScaleSlider.Scroll += new System.EventHandler(this.BarScaleSlider_Scroll);
              // 
              // BarSizeSlider
              // 
              this.BarSizeSlider.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.BarSizeSlider.LargeChange = 1;
              this.BarSizeSlider.Location = new System.Drawing.Point(25, 468);
              this.BarSizeSlider.Maximum = 100;
              this.BarSizeSlider.Name = "BarSizeSlider";
              this.BarSizeSlider.Size = new System.Drawing.Size(106, 45);
              this.BarSizeSlider.TabIndex = 13;
              this.BarSizeSlider.TickFrequency = 10;
              this.BarSizeSlider.Scroll += new System.EventHandler(this.BarSizeSlider_Scroll);
              // 
              // label12
              // 
              this.label12.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label12.AutoSize = true;
              this.label12.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label12.ForeColor = System.Drawing.Color.Black;
              this.label12.Location = new System.Drawing.Point(26, 432);
              this.label12.Name = "label12";
              this.label12.Size = new System.Drawing.Size(126, 15);
              this.label12.TabIndex = 101;
              this.label12.Text = "Google Earth Bar Size:";
              // 
              // thresholdNumLabel
              // 
              this.thresholdNumLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.thresholdNumLabel.AutoSize = true;
              this.thresholdNumLabel.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.thresholdNumLabel.ForeColor = System.Drawing.Color.Black;
              this.thresholdNumLabel.Location = new System.Drawing.Point(307, 426);
              this.thresholdNumLabel.Name = "thresholdNumLabel";
              this.thresholdNumLabel.Size = new System.Drawing.Size(13, 14);
              this.thresholdNumLabel.TabIndex = 100;
              this.thresholdNumLabel.Text = "0";
              // 
              // ThesholdLabel
              // 
              this.ThesholdLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.ThesholdLabel.AutoSize = true;
              this.ThesholdLabel.Font = new System.Drawing.Font("Calibri", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.ThesholdLabel.ForeColor = System.Drawing.Color.Black;
              this.ThesholdLabel.Location = new System.Drawing.Point(234, 398);
              this.ThesholdLabel.Name = "ThesholdLabel";
              this.ThesholdLabel.Size = new System.Drawing.Size(65, 15);
              this.ThesholdLabel.TabIndex = 99;
              this.ThesholdLabel.Text = "Threshold:";
              // 
              // ThresholdSlider
              // 
              this.ThresholdSlider.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.ThresholdSlider.Location = new System.Drawing.Point(299, 396);
              this.ThresholdSlider.Maximum = 100;
              this.ThresholdSlider.Name = "ThresholdSlider";
              this.ThresholdSlider.Size = new System.Drawing.Size(122, 45);
              this.ThresholdSlider.TabIndex = 12;
              this.ThresholdSlider.TickFrequency = 5;
              this.ThresholdSlider.Scroll += new System.EventHandler(this.ThresholdSlider_Scroll);
              // 
              // IgnoreIanncurateCheckBox
              // 
              this.IgnoreIanncurateCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.IgnoreIanncurateCheckBox.AutoSize = true;
              this.IgnoreIanncurateCheckBox.Location = new System.Drawing.Point(29, 398);
              this.IgnoreIanncurateCheckBox.Name = "IgnoreIanncurateCheckBox";
              this.IgnoreIanncurateCheckBox.Size = new System.Drawing.Size(181, 17);
              this.IgnoreIanncurateCheckBox.TabIndex = 11;
              this.IgnoreIanncurateCheckBox.Text = "Discard inaccurate GPS samples";
              this.IgnoreIanncurateCheckBox.UseVisualStyleBackColor = true;
              this.IgnoreIanncurateCheckBox.CheckedChanged += new System.EventHandler(this.IgnoreIanncurateCheckBox_CheckedChanged);
              // 
              // label13
              // 
              this.label13.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label13.AutoSize = true;
              this.label13.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label13.ForeColor = System.Drawing.Color.Black;
              this.label13.Location = new System.Drawing.Point(25, 370);
              this.label13.Name = "label13";
              this.label13.Size = new System.Drawing.Size(228, 23);
              this.label13.TabIndex = 96;
              this.label13.Text = "Google Earth Export Settings";
              // 
              // DropdownHz
              // 
              this.DropdownHz.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.DropdownHz.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
              this.DropdownHz.FormattingEnabled = true;
              this.DropdownHz.Items.AddRange(new object[] {
            "Hz",
            "kHz"});
              this.DropdownHz.Location = new System.Drawing.Point(125, 294);
              this.DropdownHz.Name = "DropdownHz";
              this.DropdownHz.Size = new System.Drawing.Size(50, 21);
              this.DropdownHz.TabIndex = 6;
              this.DropdownHz.Text = "Hz";
              // 
              // listView1
              // 
              this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
              this.listView1.FullRowSelect = true;
              this.listView1.GridLines = true;
              this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
              this.listView1.HideSelection = false;
              this.listView1.Location = new System.Drawing.Point(29, 80);
              this.listView1.MultiSelect = false;
              this.listView1.Name = "listView1";
              this.listView1.Size = new System.Drawing.Size(336, 196);
              this.listView1.TabIndex = 1;
              this.listView1.TabStop = false;
              this.listView1.UseCompatibleStateImageBehavior = false;
              // 
              // StopFreqBox
              // 
              this.StopFreqBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.StopFreqBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.StopFreqBox.Location = new System.Drawing.Point(77, 294);
              this.StopFreqBox.Name = "StopFreqBox";
              this.StopFreqBox.Size = new System.Drawing.Size(44, 20);
              this.StopFreqBox.TabIndex = 5;
              this.StopFreqBox.Text = "51";
              // 
              // label5
              // 
              this.label5.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label5.AutoSize = true;
              this.label5.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label5.Location = new System.Drawing.Point(29, 313);
              this.label5.Name = "label5";
              this.label5.Size = new System.Drawing.Size(32, 14);
              this.label5.TabIndex = 113;
              this.label5.Text = "Start";
              // 
              // label6
              // 
              this.label6.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label6.AutoSize = true;
              this.label6.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label6.Location = new System.Drawing.Point(77, 313);
              this.label6.Name = "label6";
              this.label6.Size = new System.Drawing.Size(31, 14);
              this.label6.TabIndex = 114;
              this.label6.Text = "Stop";
              // 
              // LFtoMFbox
              // 
              this.LFtoMFbox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.LFtoMFbox.AutoSize = true;
              this.LFtoMFbox.Location = new System.Drawing.Point(29, 330);
              this.LFtoMFbox.Name = "LFtoMFbox";
              this.LFtoMFbox.Size = new System.Drawing.Size(190, 17);
              this.LFtoMFbox.TabIndex = 115;
              this.LFtoMFbox.Text = "add LF bands to MF measurement ";
              this.LFtoMFbox.UseVisualStyleBackColor = true;
              this.LFtoMFbox.Visible = false;
              this.LFtoMFbox.CheckedChanged += new System.EventHandler(this.LFtoMFbox_CheckedChanged);
              // 
              // MFtoHFbox
              // 
              this.MFtoHFbox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.MFtoHFbox.AutoSize = true;
              this.MFtoHFbox.Location = new System.Drawing.Point(29, 347);
              this.MFtoHFbox.Name = "MFtoHFbox";
              this.MFtoHFbox.Size = new System.Drawing.Size(192, 17);
              this.MFtoHFbox.TabIndex = 116;
              this.MFtoHFbox.Text = "add MF bands to HF measurement ";
              this.MFtoHFbox.UseVisualStyleBackColor = true;
              this.MFtoHFbox.Visible = false;
              this.MFtoHFbox.CheckedChanged += new System.EventHandler(this.MFtoHFbox_CheckedChanged);
              // 
              // toolStrip1
              // 
              this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1});
              this.toolStrip1.Location = new System.Drawing.Point(0, 0);
              this.toolStrip1.Name = "toolStrip1";
              this.toolStrip1.Size = new System.Drawing.Size(484, 25);
              this.toolStrip1.TabIndex = 117;
              this.toolStrip1.Text = "toolStrip1";
              this.toolStrip1.Visible = false;
              // 
              // toolStripDropDownButton1
              // 
              this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
              this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.advancedSettingsMenuItem});
              this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
              this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
              this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
              this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 22);
              this.toolStripDropDownButton1.Text = "toolStripDropDownButton1";
              // 
              // advancedSettingsMenuItem
              // 
              this.advancedSettingsMenuItem.Name = "advancedSettingsMenuItem";
              this.advancedSettingsMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.E | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.Control)));
              this.advancedSettingsMenuItem.Size = new System.Drawing.Size(252, 22);
              this.advancedSettingsMenuItem.Text = "toolStripMenuItem1";
              this.advancedSettingsMenuItem.Click += new System.EventHandler(this.advancedSettingsMenuItem_Click);
              // 
              // ExportSettingsButton
              // 
              this.ExportSettingsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.ExportSettingsButton.Location = new System.Drawing.Point(29, 546);
              this.ExportSettingsButton.Name = "ExportSettingsButton";
              this.ExportSettingsButton.Size = new System.Drawing.Size(160, 23);
              this.ExportSettingsButton.TabIndex = 119;
              this.ExportSettingsButton.Text = "Export Application Settings";
              this.ExportSettingsButton.UseVisualStyleBackColor = true;
              this.ExportSettingsButton.Click += new System.EventHandler(this.ExportSettingsButton_Click);
              // 
              // label2
              // 
              this.label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.label2.AutoSize = true;
              this.label2.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
              this.label2.ForeColor = System.Drawing.Color.Black;
              this.label2.Location = new System.Drawing.Point(25, 518);
              this.label2.Name = "label2";
              this.label2.Size = new System.Drawing.Size(304, 23);
              this.label2.TabIndex = 120;
              this.label2.Text = "Load / Save Application Settings to File";
              // 
              // ImportSettingsButton
              // 
              this.ImportSettingsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.ImportSettingsButton.Location = new System.Drawing.Point(205, 546);
              this.ImportSettingsButton.Name = "ImportSettingsButton";
              this.ImportSettingsButton.Size = new System.Drawing.Size(160, 23);
              this.ImportSettingsButton.TabIndex = 121;
              this.ImportSettingsButton.Text = "Import Application Settings";
              this.ImportSettingsButton.UseVisualStyleBackColor = true;
              this.ImportSettingsButton.Click += new System.EventHandler(this.ImportSettingsButton_Click);
              // 
              // checkBoxFieldComponentsExport
              // 
              this.checkBoxFieldComponentsExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
              this.checkBoxFieldComponentsExport.AutoSize = true;
              this.checkBoxFieldComponentsExport.Location = new System.Drawing.Point(251, 330);
              this.checkBoxFieldComponentsExport.Name = "checkBoxFieldComponentsExport";
              this.checkBoxFieldComponentsExport.Size = new System.Drawing.Size(211, 17);
              this.checkBoxFieldComponentsExport.TabIndex = 122;
              this.checkBoxFieldComponentsExport.Text = "Include field components in data export";
              this.checkBoxFieldComponentsExport.UseVisualStyleBackColor = true;
              this.checkBoxFieldComponentsExport.Visible = false;
              this.checkBoxFieldComponentsExport.CheckedChanged += new System.EventHandler(this.checkBoxRMScomponents_CheckedChanged);
              // 
              // ApplicationSettingsWindow
              // 
              this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
              this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
              this.BackColor = System.Drawing.Color.White;
              this.ClientSize = new System.Drawing.Size(484, 586);
              this.Controls.Add(this.checkBoxFieldComponentsExport);
              this.Controls.Add(this.ImportSettingsButton);
              this.Controls.Add(this.label2);
              this.Controls.Add(this.ExportSettingsButton);
              this.Controls.Add(this.MFtoHFbox);
              this.Controls.Add(this.LFtoMFbox);
              this.Controls.Add(this.StopFreqBox);
              this.Controls.Add(this.StartFreqBox);
              this.Controls.Add(this.label6);
              this.Controls.Add(this.label5);
              this.Controls.Add(this.toolStrip1);
              this.Controls.Add(this.listView1);
              this.Controls.Add(this.DropdownHz);
              this.Controls.Add(this.label3);
              this.Controls.Add(this.BarScaleLabel);
              this.Controls.Add(this.BarSizeLabel);
              this.Controls.Add(this.label11);
              this.Controls.Add(this.BarScaleSlider);
              this.Controls.Add(this.BarSizeSlider);
              this.Controls.Add(this.label12);
              this.Controls.Add(this.thresholdNumLabel);
              this.Controls.Add(this.ThesholdLabel);
              this.Controls.Add(this.ThresholdSlider);
              this.Controls.Add(this.IgnoreIanncurateCheckBox);
              this.Controls.Add(this.label13);
              this.Controls.Add(this.label10);
              this.Controls.Add(this.label9);
              this.Controls.Add(this.RemoveFreqButton);
              this.Controls.Add(this.NameTextBox);
              this.Controls.Add(this.EditFreqButon);
              this.Controls.Add(this.AddFreqButton);
              this.Controls.Add(this.label1);
              this.Controls.Add(this.label4);
              this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
              this.MaximizeBox = false;
              this.MaximumSize = new System.Drawing.Size(500, 1000);
              this.MinimizeBox = false;
              this.MinimumSize = new System.Drawing.Size(500, 625);
              this.Name = "ApplicationSettingsWindow";
              this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
              this.Text = "Application Settings";
              this.TopMost = true;
              this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ApplicationSettingsWindow_IsClosing);
              this.Load += new System.EventHandler(this.ApplicationSettingsWindow_Load);
              ((System.ComponentModel.ISupportInitialize)(this.BarScaleSlider)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.BarSizeSlider)).EndInit();
              ((System.ComponentModel.ISupportInitialize)(this.ThresholdSlider)).EndInit();
              this.toolStrip1.ResumeLayout(false);
              this.toolStrip1.PerformLayout();
              this.ResumeLayout(false);
              this.PerformLayout();

        }
    }

}
