namespace MagnetometerViewer
{
    partial class ELF_FirmwareForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.CancelButt = new System.Windows.Forms.Button();
            this.FileInfoLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.OpenFileButton = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.FWstatusLabel = new System.Windows.Forms.Label();
            this.UpdateButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Calibri", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(21, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 26);
            this.label1.TabIndex = 24;
            this.label1.Text = "Step 1";
            // 
            // CancelButt
            // 
            this.CancelButt.Location = new System.Drawing.Point(26, 279);
            this.CancelButt.Name = "CancelButt";
            this.CancelButt.Size = new System.Drawing.Size(112, 27);
            this.CancelButt.TabIndex = 23;
            this.CancelButt.Text = "Exit";
            this.CancelButt.UseVisualStyleBackColor = true;
            this.CancelButt.Click += new System.EventHandler(this.CancelButt_Click);
            // 
            // FileInfoLabel
            // 
            this.FileInfoLabel.AutoSize = true;
            this.FileInfoLabel.Location = new System.Drawing.Point(149, 110);
            this.FileInfoLabel.Name = "FileInfoLabel";
            this.FileInfoLabel.Size = new System.Drawing.Size(44, 13);
            this.FileInfoLabel.TabIndex = 22;
            this.FileInfoLabel.Text = "File Info";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Calibri", 20.25F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(20, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(339, 33);
            this.label3.TabIndex = 21;
            this.label3.Text = "ExpoM-ELF Firmware Update";
            // 
            // OpenFileButton
            // 
            this.OpenFileButton.Location = new System.Drawing.Point(26, 107);
            this.OpenFileButton.Name = "OpenFileButton";
            this.OpenFileButton.Size = new System.Drawing.Size(110, 30);
            this.OpenFileButton.TabIndex = 20;
            this.OpenFileButton.Text = "Choose File...";
            this.OpenFileButton.UseVisualStyleBackColor = true;
            this.OpenFileButton.Click += new System.EventHandler(this.OpenFileButton_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Enabled = false;
            this.progressBar1.Location = new System.Drawing.Point(148, 193);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(129, 23);
            this.progressBar1.TabIndex = 19;
            // 
            // FWstatusLabel
            // 
            this.FWstatusLabel.AutoSize = true;
            this.FWstatusLabel.Enabled = false;
            this.FWstatusLabel.Location = new System.Drawing.Point(149, 220);
            this.FWstatusLabel.Name = "FWstatusLabel";
            this.FWstatusLabel.Size = new System.Drawing.Size(83, 13);
            this.FWstatusLabel.TabIndex = 18;
            this.FWstatusLabel.Text = "update progress";
            this.FWstatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UpdateButton
            // 
            this.UpdateButton.Enabled = false;
            this.UpdateButton.Location = new System.Drawing.Point(26, 189);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(110, 30);
            this.UpdateButton.TabIndex = 17;
            this.UpdateButton.Text = "Perform Update";
            this.UpdateButton.UseVisualStyleBackColor = true;
            this.UpdateButton.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Calibri", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(21, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 26);
            this.label2.TabIndex = 25;
            this.label2.Text = "Step 2";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(94, 77);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(163, 23);
            this.label4.TabIndex = 26;
            this.label4.Text = "Select Firmware File";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Calibri", 14.25F);
            this.label5.Location = new System.Drawing.Point(94, 163);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(183, 23);
            this.label5.TabIndex = 27;
            this.label5.Text = "Transfer to ExpoM-ELF";
            // 
            // ELF_FirmwareForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(384, 327);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.CancelButt);
            this.Controls.Add(this.FileInfoLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.OpenFileButton);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.FWstatusLabel);
            this.Controls.Add(this.UpdateButton);
            this.Name = "ELF_FirwareForm";
            this.Text = "ExpoM-ELF Firmware Update";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button CancelButt;
        private System.Windows.Forms.Label FileInfoLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button OpenFileButton;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label FWstatusLabel;
        private System.Windows.Forms.Button UpdateButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
    }
}
