/*
 * A caller shows the form with ShowDialog(int), which caps the per-file count. Afterwards the
 * caller reads isFileSplittingEnabled, which is true only after OK with the box ticked, and
 * getMaxMeasurementsPerFile, which returns the count either way. Ticking the box enables the count
 * selector.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    /// <summary>
    /// Asks whether downloaded raw data is split into several .mmm files, and how many
    /// measurements each file holds.
    /// </summary>
    public class SaveRawSizeDialog : Form
    {
        private CheckBox SplitCheckBox;
        private Label PerFileLabel;
        private NumericUpDown PerFileSelector;
        private Button OKButton;
        private Button CancelButton1;

        public SaveRawSizeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog; maxMeasurementsPerFile is the largest count that can be chosen.
        /// </summary>
        public DialogResult ShowDialog(int maxMeasurementsPerFile)
        {
            // A cap below the current value, which starts at 100, pulls the value down to the cap,
            // so a cap of 40 shows 40.
            PerFileSelector.Maximum = maxMeasurementsPerFile;
            return ShowDialog();
        }

        public bool isFileSplittingEnabled()
        {
            return DialogResult == DialogResult.OK && SplitCheckBox.Checked;
        }

        public int getMaxMeasurementsPerFile()
        {
            return (int)PerFileSelector.Value;
        }

        private void SplitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            PerFileSelector.Enabled = SplitCheckBox.Checked;
        }

        private void InitializeComponent()
        {
            this.SplitCheckBox = new System.Windows.Forms.CheckBox();
            this.PerFileLabel = new System.Windows.Forms.Label();
            this.PerFileSelector = new System.Windows.Forms.NumericUpDown();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PerFileSelector)).BeginInit();
            this.SuspendLayout();
            // 
            // SplitCheckBox
            // 
            this.SplitCheckBox.Location = new System.Drawing.Point(12, 12);
            this.SplitCheckBox.Name = "SplitCheckBox";
            this.SplitCheckBox.Size = new System.Drawing.Size(300, 34);
            this.SplitCheckBox.TabIndex = 0;
            this.SplitCheckBox.Text = "The data holds several measurements. Split them into several files";
            this.SplitCheckBox.CheckedChanged += new System.EventHandler(this.SplitCheckBox_CheckedChanged);
            // 
            // PerFileLabel
            // 
            this.PerFileLabel.Location = new System.Drawing.Point(12, 56);
            this.PerFileLabel.Name = "PerFileLabel";
            this.PerFileLabel.Size = new System.Drawing.Size(180, 20);
            this.PerFileLabel.TabIndex = 1;
            this.PerFileLabel.Text = "Measurements per file:";
            // 
            // PerFileSelector
            // 
            this.PerFileSelector.Enabled = false;
            this.PerFileSelector.Location = new System.Drawing.Point(200, 54);
            this.PerFileSelector.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.PerFileSelector.Maximum = new decimal(new int[] { 25000, 0, 0, 0 });
            this.PerFileSelector.Name = "PerFileSelector";
            this.PerFileSelector.Size = new System.Drawing.Size(100, 20);
            this.PerFileSelector.TabIndex = 2;
            this.PerFileSelector.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(144, 90);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(225, 90);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(75, 23);
            this.CancelButton1.TabIndex = 4;
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.UseVisualStyleBackColor = true;
            // 
            // SaveRawSizeDialog
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new System.Drawing.Size(320, 125);
            this.Controls.Add(this.CancelButton1);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.PerFileSelector);
            this.Controls.Add(this.PerFileLabel);
            this.Controls.Add(this.SplitCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveRawSizeDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save measurement data";
            ((System.ComponentModel.ISupportInitialize)(this.PerFileSelector)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
