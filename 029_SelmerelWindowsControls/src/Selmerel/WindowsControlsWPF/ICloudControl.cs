/*
 * Contract for a control holding an FTP connection and raising OnAuthenticated.
 */
using System;
using Selmerel.Core;

namespace Selmerel.WindowsControlsWPF
{
	public interface ICloudControl
	{
		FtpConnectInfo Connection { get; set; }

		event EventHandler OnAuthenticated;
	}
}
