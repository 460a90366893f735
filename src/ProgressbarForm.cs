/*
 * Shows a borderless, always-on-top window centred on screen with a progress bar and a
 * "value/total" label, which a caller can update while long work runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.NetworkInformation;
using System.Numerics;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using MathNet.Numerics.Distributions;


namespace MagnetometerViewer
{
	public class ProgressbarForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label PercentLabel;
		private System.Windows.Forms.Label label1;

		public ProgressbarForm()	{
			InitializeComponent();
		}
		private void ProgressbarForm_Load(object sender, System.EventArgs e) {}

		/// <summary>
		/// Invoke runs the update on the form's UI thread, so this can be called from a worker
		/// thread. The percentage is integer division: 3 of 8 gives 300/8 = 37. A total of zero
		/// throws DivideByZeroException.
		/// </summary>
		public void UpdateProgressBar(int value, int total){	
			this.Invoke(new MethodInvoker(delegate {
				PercentLabel.Text =  value.ToString() + "/"+ total.ToString();

				progressBar1.Value = (100*value)/total;
			}));
		}
		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )	{
			if( disposing )	{
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.PercentLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(51, 88);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(702, 53);
			this.progressBar1.Step = 1;
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar1.TabIndex = 0;
			this.progressBar1.Value = 10;
			// 
			// PercentLabel
			// 
			this.PercentLabel.AutoSize = true;
			this.PercentLabel.Location = new System.Drawing.Point(46, 172);
			this.PercentLabel.Name = "PercentLabel";
			this.PercentLabel.Size = new System.Drawing.Size(79, 25);
			this.PercentLabel.TabIndex = 1;
			this.PercentLabel.Text = "Percent";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(46, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(215, 25);
			this.label1.TabIndex = 2;
			this.label1.Text = "Processing Time Line...";
			// 
			// ProgressbarForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(798, 235);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.PercentLabel);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ProgressbarForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ProgressbarForm";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ProgressbarForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
