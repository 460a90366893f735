/*
 * A fixed-size modal message box: LabelText reads and writes the label's text directly, and OK or
 * Enter sets DialogResult.OK, which closes the form when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MagnetometerViewer
{
    /// <summary>
    /// Tells the user that a newer version of the utility is available.
    /// </summary>
    public class SWupdateDialog : Form
    {
        private Label InfoLabel;
        private Button OKButton;

        public string LabelText
        {
            get { return InfoLabel.Text; }
            set { InfoLabel.Text = value; }
        }

        public SWupdateDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.InfoLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.Location = new System.Drawing.Point(12, 12);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(296, 110);
            this.InfoLabel.TabIndex = 0;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(122, 130);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // SWupdateDialog
            // 
            this.AcceptButton = this.OKButton;
            this.ClientSize = new System.Drawing.Size(320, 165);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.InfoLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SWupdateDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Software Update";
            this.ResumeLayout(false);
        }
    }
}
