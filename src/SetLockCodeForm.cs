/*
 * A dialog that writes a six-digit lock code to a device over _serialPort, or writes 0xffffff to
 * clear it. The code is packed into three bytes of two decimal digits each. Each byte is sent as
 * 'E', a zero byte, a letter ('B', 'C', 'D') and the value, after which the form reads bytes until
 * the device returns a zero. _serialPort must be assigned and open before a button is pressed,
 * since ReadByte throws on a closed port.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.NetworkInformation;
using System.Numerics;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using MathNet.Numerics.Distributions;




namespace MagnetometerViewer
{
	public class SetLockCodeForm : System.Windows.Forms.Form {	
		/// <summary>
		/// Assigned by the caller. It is used directly, so a null value throws when a button is
		/// clicked.
		/// </summary>
		public SerialPort _serialPort;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label infoTextLabel;
		private System.Windows.Forms.TextBox lockTextBox;
		private System.Windows.Forms.Button LockCancelButton;
		private System.Windows.Forms.Button ConfirmButton;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button RemoveCodeButton;
	

		public SetLockCodeForm(){
			InitializeComponent();
		}


		private void SetLockCodeForm_Load(object sender, System.EventArgs e)
		{

		}

		private void SetCodeButton_Click(object sender, System.EventArgs e)
		{
			// The text must parse as a number of at most six digits (the box allows six
			// characters); other text, or a negative number, is refused and nothing is written.
			int lockCode;
			if (!int.TryParse(lockTextBox.Text, out lockCode) || lockCode < 0){
				System.Windows.Forms.MessageBox.Show("Only numbers are allowed");
				return;
			}
			WriteIntCodeToDevice(lockCode);
			this.Close();
		}


		private void RemoveCodeButton_Click(object sender, EventArgs e)
		{
			// This value is written as it stands, skipping the digit packing in
			// WriteIntCodeToDevice.
			WriteIntCodeToDevice(0xffffff);
			this.Close();
		}
		
		
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
 
		/// <summary>
		/// Sends the high byte with 'B', the middle byte with 'C' and the low byte with 'D'. Each
		/// ReadByte loop discards bytes until a zero arrives, limited only by the port's
		/// ReadTimeout.
		/// </summary>
		private void WriteIntCodeToDevice(int code)
		{
			if (code!=0xffffff) code = lockCode2Bytes(code);

			putSerialByte('E'); 
			putSerialByte('\0'); 
			putSerialByte('B');
			putSerialByte( (char) ((code >> 16) & 0xff));
			while (_serialPort.ReadByte()!=0); 
			
			putSerialByte('E'); 
			putSerialByte('\0'); 
			putSerialByte('C');
			putSerialByte((char)((code >> 8) & 0xff));
			while (_serialPort.ReadByte()!=0);
			
			putSerialByte('E');
			putSerialByte('\0');
			putSerialByte('D');
			putSerialByte((char)(code & 0xff));
			while (_serialPort.ReadByte()!=0);
		}

		/// <summary>
		/// Pads the code to six digits and places each digit pair in the two nibbles of one byte:
		/// 123456 gives "123456", then bytes 0x12, 0x34 and 0x56, giving 0x123456. The code 42
		/// gives "000042", which becomes 0x000042.
		/// </summary>
		private int lockCode2Bytes(int code){
			string s = code.ToString("D6");
			
			int xx = 16*Convert.ToInt32(s.Substring(0,1)) + Convert.ToInt32(s.Substring(1,1));
			int yy = 16*Convert.ToInt32(s.Substring(2,1)) + Convert.ToInt32(s.Substring(3,1));
			int zz = 16*Convert.ToInt32(s.Substring(4,1)) + Convert.ToInt32(s.Substring(5,1));
			
			return zz + 0x100*yy + 0x10000*xx;
		}
		
		/// <summary>
		/// Warns on every edit whose text is not an integer, including empty text, but leaves the
		/// text as typed.
		/// </summary>
		private void lockTextBox_TextChanged(object sender, System.EventArgs e)
		{
			try{
				Convert.ToInt32(lockTextBox.Text);
			}catch (System.Exception){
				System.Windows.Forms.MessageBox.Show("Only numbers are allowed"); 
			}
		}

		/// <summary>
		/// Sends the character as a single byte and skips the write when the port is closed.
		/// </summary>
		private void putSerialByte(char b)
		{
			if(_serialPort.IsOpen){
				byte[] buffer = new byte[1];
				buffer[0] = Convert.ToByte(b);
				_serialPort.Write(buffer, 0, 1);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetLockCodeForm));
			this.label1 = new System.Windows.Forms.Label();
			this.infoTextLabel = new System.Windows.Forms.Label();
			this.lockTextBox = new System.Windows.Forms.TextBox();
			this.LockCancelButton = new System.Windows.Forms.Button();
			this.ConfirmButton = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.RemoveCodeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Calibri", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(-1, 9);
			this.label1.Name = "label1";
			this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.label1.Size = new System.Drawing.Size(386, 33);
			this.label1.TabIndex = 67;
			this.label1.Text = "Device Lock Code";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// infoTextLabel
			// 
			this.infoTextLabel.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.infoTextLabel.Location = new System.Drawing.Point(12, 43);
			this.infoTextLabel.Name = "infoTextLabel";
			this.infoTextLabel.Size = new System.Drawing.Size(360, 94);
			this.infoTextLabel.TabIndex = 68;
			this.infoTextLabel.Text = "Setting a device lock code prevents the access to the data and to the device sett" +
				"ings by unauthorized users.\r\n\r\nYou will be required to enter the code in order" +
				" to use the device with ExpoM-ELF Utiltiy";
			// 
			// lockTextBox
			// 
			this.lockTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.lockTextBox.Font = new System.Drawing.Font("Calibri", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lockTextBox.Location = new System.Drawing.Point(242, 158);
			this.lockTextBox.MaxLength = 6;
			this.lockTextBox.Name = "lockTextBox";
			this.lockTextBox.Size = new System.Drawing.Size(100, 33);
			this.lockTextBox.TabIndex = 69;
			this.lockTextBox.Text = "000000";
			this.lockTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.lockTextBox.TextChanged += new System.EventHandler(this.lockTextBox_TextChanged);
			// 
			// LockCancelButton
			// 
			this.LockCancelButton.Location = new System.Drawing.Point(249, 226);
			this.LockCancelButton.Name = "LockCancelButton";
			this.LockCancelButton.Size = new System.Drawing.Size(100, 23);
			this.LockCancelButton.TabIndex = 71;
			this.LockCancelButton.Text = "Cancel";
			this.LockCancelButton.UseVisualStyleBackColor = true;
			this.LockCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// ConfirmButton
			// 
			this.ConfirmButton.Location = new System.Drawing.Point(31, 226);
			this.ConfirmButton.Name = "ConfirmButton";
			this.ConfirmButton.Size = new System.Drawing.Size(100, 23);
			this.ConfirmButton.TabIndex = 70;
			this.ConfirmButton.Text = "Set Code";
			this.ConfirmButton.UseVisualStyleBackColor = true;
			this.ConfirmButton.Click += new System.EventHandler(this.SetCodeButton_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(32, 163);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(203, 23);
			this.label5.TabIndex = 72;
			this.label5.Text = "New Lock Code (6 digits):";
			// 
			// RemoveCodeButton
			// 
			this.RemoveCodeButton.Location = new System.Drawing.Point(141, 226);
			this.RemoveCodeButton.Name = "RemoveCodeButton";
			this.RemoveCodeButton.Size = new System.Drawing.Size(100, 23);
			this.RemoveCodeButton.TabIndex = 73;
			this.RemoveCodeButton.Text = "Remove Code";
			this.RemoveCodeButton.UseVisualStyleBackColor = true;
			this.RemoveCodeButton.Click += new System.EventHandler(this.RemoveCodeButton_Click);
			// 
			// SetLockCodeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(384, 261);
			this.Controls.Add(this.RemoveCodeButton);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.LockCancelButton);
			this.Controls.Add(this.ConfirmButton);
			this.Controls.Add(this.lockTextBox);
			this.Controls.Add(this.infoTextLabel);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(400, 300);
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "SetLockCodeForm";
			this.Text = "Set Device Lock Code";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.SetLockCodeForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
