/*
 * Edits a band in a modal dialog. The caller fills the Setting fields before showing it, and the
 * Load handler copies them into the controls. OKButton_Click parses and checks the two
 * frequencies, then writes every field back and closes. Cancel or closing the window leaves the
 * fields as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    /// <summary>
    /// Edits one frequency band of the timeline: name, lower and upper frequency in Hz and its
    /// colour. saveData tells the caller whether the changes were confirmed with OK.
    /// </summary>
    public class BandSettingsWindow : Form
    {
        public string SettingBandName;
        public double SettingFreqLow;
        public double SettingFreqHi;
        public Color SettingColor;
        /// <summary>
        /// Only a successful OK sets this true.
        /// </summary>
        public bool saveData = false;

        private Label NameLabel;
        private TextBox NameTextBox;
        private Label FreqLowLabel;
        private TextBox FreqLowTextBox;
        private Label FreqHiLabel;
        private TextBox FreqHiTextBox;
        private Button ColorButton;
        private Button OKButton;
        private Button CancelButton1;

        public BandSettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Setting fields are read only here, once, when the form loads.
        /// </summary>
        private void BandSettingsWindow_Load(object sender, EventArgs e)
        {
            NameTextBox.Text = SettingBandName;
            FreqLowTextBox.Text = SettingFreqLow.ToString();
            FreqHiTextBox.Text = SettingFreqHi.ToString();
            ColorButton.BackColor = SettingColor;
        }

        private void ColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            // The colour picker opens on the current colour. Cancelling the picker keeps that
            // colour.
            dlg.Color = ColorButton.BackColor;
            if (dlg.ShowDialog() == DialogResult.OK)
                ColorButton.BackColor = dlg.Color;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            double low, high;
            // Parsing uses the current culture, so the decimal separator follows the system
            // locale.
            if (!double.TryParse(FreqLowTextBox.Text, out low) || !double.TryParse(FreqHiTextBox.Text, out high))
            {
                MessageBox.Show("Please enter a valid number for start and stop frequency");
                return;
            }
            // Equal bounds pass this check, for example 50 and 50.
            if (low > high)
            {
                MessageBox.Show("Error: lower frequency is higher than upper frequency");
                return;
            }
            // Nothing is written until both checks pass, so a rejected entry keeps the earlier
            // values.
            SettingBandName = NameTextBox.Text;
            SettingFreqLow = low;
            SettingFreqHi = high;
            SettingColor = ColorButton.BackColor;
            saveData = true;
            Close();
        }

        private void InitializeComponent()
        {
            this.NameLabel = new System.Windows.Forms.Label();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.FreqLowLabel = new System.Windows.Forms.Label();
            this.FreqLowTextBox = new System.Windows.Forms.TextBox();
            this.FreqHiLabel = new System.Windows.Forms.Label();
            this.FreqHiTextBox = new System.Windows.Forms.TextBox();
            this.ColorButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(12, 15);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(110, 20);
            this.NameLabel.Text = "Name:";
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(130, 12);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(150, 20);
            this.NameTextBox.TabIndex = 0;
            // 
            // FreqLowLabel
            // 
            this.FreqLowLabel.Location = new System.Drawing.Point(12, 45);
            this.FreqLowLabel.Name = "FreqLowLabel";
            this.FreqLowLabel.Size = new System.Drawing.Size(110, 20);
            this.FreqLowLabel.Text = "Freq. start [Hz]:";
            // 
            // FreqLowTextBox
            // 
            this.FreqLowTextBox.Location = new System.Drawing.Point(130, 42);
            this.FreqLowTextBox.Name = "FreqLowTextBox";
            this.FreqLowTextBox.Size = new System.Drawing.Size(150, 20);
            this.FreqLowTextBox.TabIndex = 1;
            // 
            // FreqHiLabel
            // 
            this.FreqHiLabel.Location = new System.Drawing.Point(12, 75);
            this.FreqHiLabel.Name = "FreqHiLabel";
            this.FreqHiLabel.Size = new System.Drawing.Size(110, 20);
            this.FreqHiLabel.Text = "Freq. stop [Hz]:";
            // 
            // FreqHiTextBox
            // 
            this.FreqHiTextBox.Location = new System.Drawing.Point(130, 72);
            this.FreqHiTextBox.Name = "FreqHiTextBox";
            this.FreqHiTextBox.Size = new System.Drawing.Size(150, 20);
            this.FreqHiTextBox.TabIndex = 2;
            // 
            // ColorButton
            // 
            this.ColorButton.Location = new System.Drawing.Point(130, 102);
            this.ColorButton.Name = "ColorButton";
            this.ColorButton.Size = new System.Drawing.Size(150, 23);
            this.ColorButton.TabIndex = 3;
            this.ColorButton.Text = "Colour...";
            this.ColorButton.Click += new System.EventHandler(this.ColorButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(124, 140);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 4;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(205, 140);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(75, 23);
            this.CancelButton1.TabIndex = 5;
            this.CancelButton1.Text = "Cancel";
            // 
            // BandSettingsWindow
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new System.Drawing.Size(295, 175);
            this.Controls.Add(this.CancelButton1);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.ColorButton);
            this.Controls.Add(this.FreqHiTextBox);
            this.Controls.Add(this.FreqHiLabel);
            this.Controls.Add(this.FreqLowTextBox);
            this.Controls.Add(this.FreqLowLabel);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.NameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BandSettingsWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Band Settings";
            this.Load += new System.EventHandler(this.BandSettingsWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
