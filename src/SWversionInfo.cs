/*
 * Gathers four-part version numbers from two sources and compares them. getFromWeb first checks
 * that a network interface is up, downloads a tab-separated text file over HTTPS with a 5-second
 * timeout, and fills the WEBINFO arrays. getFromDevice sends 'i' over an open serial port and
 * parses the "Firmware version" reply into THIS_ELF_FW_VERSION. compareVersion and getAsString
 * only read arrays, so the fetch methods must run before a comparison means anything. Both fetch
 * methods report their outcome as integer codes, with 0 meaning success.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Net.NetworkInformation;



namespace MagnetometerViewer{
	
	public class SWversionInfo{
	
		public bool ELF_FW_Info_valid;
		/// <summary>
		/// Set true only when getFromWeb parsed non-empty downloaded text, and false on each of its
		/// failure paths.
		/// </summary>
		public bool WebDataValid;
		
		/// <summary>
		/// Each version array holds four parts, most significant first, in the order compareVersion
		/// checks them.
		/// </summary>
		public int[] THIS_ELF_PCUTILITY_VERSION = new int[4];
		public int[] THIS_ELF_FW_VERSION = new int[4];

		public int[] WEBINFO_ELF_PCUTILITY_VERSION = new int[4];
		public int[] WEBINFO_ELF_FW_VERSION = new int[4];
		public int[] WEBINFO_ELF_ANDROIDAPP_VERSION = new int[4];
		
		/// <summary>
		/// Holds the last downloaded text. getFromWeb clears it before each download so that an
		/// empty result can be detected.
		/// </summary>
		private volatile string RawInfoTXT = "";

		/// <summary>
		/// Returns 0 after reading the whole response into RawInfoTXT, and -1 if opening or reading
		/// fails. An error box appears only when a debugger is attached.
		/// </summary>
		private int getVersionFile(WebClient2 myWebClient){
 			
			Stream myStream;
			StreamReader sr;

			try{
 					myStream = myWebClient.OpenRead(new Uri("https://updates.example/uploads/Downloads/SWversions.txt", UriKind.Absolute));
			}catch (Exception e2)
			{
				if(Debugger.IsAttached){
							MessageBox.Show("WebClient Exception catched:\n\n" + e2.ToString());
				}
				return -1;
			}

			sr = new System.IO.StreamReader(myStream);
			try{
				RawInfoTXT = sr.ReadToEnd();
			}catch (Exception){
				return -1;
			}finally{
				sr.Close();
				myStream.Close(); 
			}
			return 0;
		}
		
		

		/// <summary>
		/// Return codes are 1 when no usable network interface is up, 2 when the download failed, 4
		/// when the content was empty, and 0 after parsing.
		/// </summary>
		public int getFromWeb(){
			
			if (!CheckCablePlugged() ){
				if(Debugger.IsAttached){
							MessageBox.Show("Network cable unplugged");
				}
				WebDataValid = false;
				return 1;
			}
			
			RawInfoTXT = "";
			WebClient2 myWebClient = new WebClient2();
			if (getVersionFile(myWebClient)!=0){
				if(Debugger.IsAttached){
							MessageBox.Show("Error setting up WebClient");
				}
				WebDataValid = false;
				return 2;
			}
			if(RawInfoTXT.Length != 0){
				// Each line is a name followed by four tab-separated numbers, for example
				// "EXPOMELF-FW\t1\t2\t0\t3", which fills WEBINFO_ELF_FW_VERSION with {1,2,0,3}.
				// Lines with other names are skipped. A matching line with fewer than five parts,
				// or a non-numeric part, throws out of this method.
				string[] lines = RawInfoTXT.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries); 	
				for(int i=0;i<lines.Length;i++)
				{
					string[] parts = lines[i].Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
					if (parts[0]=="EXPOMELF-PCUTILITY"){
						WEBINFO_ELF_PCUTILITY_VERSION[0] = Convert.ToUInt16(parts[1]);
						WEBINFO_ELF_PCUTILITY_VERSION[1] = Convert.ToUInt16(parts[2]);
						WEBINFO_ELF_PCUTILITY_VERSION[2] = Convert.ToUInt16(parts[3]);
						WEBINFO_ELF_PCUTILITY_VERSION[3] = Convert.ToUInt16(parts[4]);
					}
					else if (parts[0]=="EXPOMELF-FW"){
						WEBINFO_ELF_FW_VERSION[0] = Convert.ToUInt16(parts[1]);
						WEBINFO_ELF_FW_VERSION[1] = Convert.ToUInt16(parts[2]);
						WEBINFO_ELF_FW_VERSION[2] = Convert.ToUInt16(parts[3]);
						WEBINFO_ELF_FW_VERSION[3] = Convert.ToUInt16(parts[4]);
					}
				}

				// Reported as valid even if neither name appeared; the arrays then keep their
				// earlier contents.
				WebDataValid = true;
				return 0;
			}
			else{
				if(Debugger.IsAttached){
							MessageBox.Show("Data has no conntent");
				}
				WebDataValid = false;
				return 4;
			}

		}		


		/// <summary>
		/// Return codes are -1 when the port is closed, -2 when ReadLine throws (for example on
		/// timeout), -22 when no firmware line arrived, -3 when the numbers fail to parse, and 0 on
		/// success.
		/// </summary>
		public int getFromDevice(System.IO.Ports.SerialPort _serialPort){
			
			if (!_serialPort.IsOpen){
				return -1;
			}
			Thread.Sleep(10);
			_serialPort.NewLine = "\n";
			// Bytes already waiting are dropped so they are not taken as part of the reply to 'i'.
			_serialPort.DiscardInBuffer();     // dump serial buffer
			
			string s = "";
			putSerialByte(_serialPort,'i');    // Request info from device
		
			try{
				// At most 11 lines are read. A ReadLine timeout returns -2, and no firmware line
				// among them -22.
				for(int i=0;i<11;i++)       // wait for "Firmware version "
				{
					s = _serialPort.ReadLine();
					if (s.StartsWith("Firmware version")){
						break;
					}
				}
			}catch (Exception){   // timeout
				return -2;
			}
			if(s.Length<(18) || !s.StartsWith("Firmware version")) return -22;
			string[] parts = s.Substring(18, s.Length-18).Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
			try{
				THIS_ELF_FW_VERSION[0] = Convert.ToUInt16(parts[0]);
				THIS_ELF_FW_VERSION[1] = Convert.ToUInt16(parts[1]);
				THIS_ELF_FW_VERSION[2] = Convert.ToUInt16(parts[2]);
				THIS_ELF_FW_VERSION[3] = Convert.ToUInt16(parts[3]);
			}catch (Exception){   // error parsing values
				return -3;
			}	
			return 0;   // succesfull parsing
		}


		/*  compare a given array ThisVersion[0..3] to a WebVersion array*/
		public bool compareVersion(int[] ThisVersion, int[] WebVersion){
			// Returns true only when WebVersion is strictly newer, decided at the first part that
			// differs. For example, this {1,2,9,0} against web {1,3,0,0} gives true at the second
			// part. Equal arrays give false.
			if (WebVersion[0]>ThisVersion[0]) return true;
			if (WebVersion[0]<ThisVersion[0]) return false;
			
			if (WebVersion[1]>ThisVersion[1]) return true;
			if (WebVersion[1]<ThisVersion[1]) return false;
			
			if (WebVersion[2]>ThisVersion[2]) return true;
			if (WebVersion[2]<ThisVersion[2]) return false;
			
			if (WebVersion[3]>ThisVersion[3]) return true;
			if (WebVersion[3]<ThisVersion[3]) return false;
			
			
			return false;
		}
		
		public string getAsString(int[] versionArray){
			string version;
			version = "";
			version = version + (versionArray[0].ToString()) + ".";
			version = version + (versionArray[1].ToString()) + ".";
			version = version + (versionArray[2].ToString());
			if (versionArray[3]!=0){
				version = version +"."+ (versionArray[3].ToString());	
			}
			
			return version;
		}
		
		
		
		/// <summary>
		/// Returns true at the first interface that is up, is not loopback, and has no "virtual" in
		/// its name or description, compared in lower case. Any adapter type other than loopback
		/// counts, wireless included.
		/// </summary>
		private bool CheckCablePlugged(){
			foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (n.NetworkInterfaceType != NetworkInterfaceType.Loopback             // loobback
						 && !n.Name.ToLower().Contains("virtual")     // virtual ?
						 && !n.Description.ToLower().Contains("virtual")     // virtual ?
						 && n.OperationalStatus == OperationalStatus.Up){
			  
						return true;   // found a cable ??
				}
			}
			return false;     // no interface is different from loopback and connected
		}
		
		/// <summary>
		/// Sends the character as a single byte and does nothing when the port is closed.
		/// Convert.ToByte throws for characters above 255.
		/// </summary>
		private void putSerialByte(SerialPort _serialPort, char b)
		{
			if(_serialPort.IsOpen){
				byte[] buffer = new byte[1];
				buffer[0] = Convert.ToByte(b);
				_serialPort.Write(buffer, 0, 1);
			}
		}
		
		/// <summary>
		/// Each request made through this client gets a 5000 ms timeout, so OpenRead fails after 5
		/// s instead of waiting for the default.
		/// </summary>
		private class WebClient2 : WebClient{
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest w = base.GetWebRequest(uri);
				w.Timeout = 5000;
				return w;
			} 
		}
		
	};
}
