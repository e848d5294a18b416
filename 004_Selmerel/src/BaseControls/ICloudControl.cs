/*
 * Contract for a control that holds a connection and raises an authenticated event.
 */
using System;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    public interface ICloudControl
    {
        FtpConnectInfo Connection { get; set; }
        event EventHandler OnAuthenticated;
    }
}
