/*
 * Holds CRMX radio status flags decoded from a device response string. Parse fills the flag fields
 * from the first status byte and sets Received once decoding gets through, and ToString renders
 * the flags for logging.
 */
using System;

namespace JaldaLin
{
	public class CoreCrmxStatus
	{
		public bool Installed;
		public bool Powered;
		public bool Paired;    // or RadioLink
		public bool RadioLink; // or LightLink
		
		public bool DmxPresent;
		public bool UpdateMode; 

		public int Rssi;
		public bool Received;
		
		public void Parse(string response)
		{
			try
			{
				// A response shorter than two characters gives a negative length. The throw lands
				// in the catch below, so every field keeps its earlier value and Received is not
				// set.
				int dataLen = response.Length - 2;
				if (dataLen < 0)
				{
					System.Diagnostics.Debugger.Break();
					throw new Exception();
				}

				// status
				byte[] status = HexConvert.GetBytes(response, 1, 0);

				// rfidRawData
				string rfidstr = response.Substring(2, dataLen);
			
				// rssi
				byte[] rssi = HexConvert.GetBytes(response.Substring(response.Length), 0, 0);

				// Bit 0 maps to Installed, up to bit 5 for UpdateMode. For example, a status byte
				// of 0x13 sets Installed, Powered and DmxPresent and clears the other three.
				var b = status[0];
                Installed = (b & 1) == 1;
                Powered = ((b >> 1) & 1) == 1;
                Paired = ((b >> 2) & 1) == 1;
                RadioLink = ((b >> 3) & 1) == 1;
                DmxPresent = ((b >> 4) & 1) == 1;
                UpdateMode = ((b >> 5) & 1) == 1;

				Received = true;
			}
			catch (Exception)
			{
				System.Diagnostics.Debugger.Break();
			}
		}

		public override string ToString()
		{
			return $"Installed:{Installed}, Powered:{Powered}, Paired:{Paired}, RadioLink:{RadioLink}, DmxPresent:{DmxPresent}, UpdateMode:{UpdateMode}";
		}
    }
}
