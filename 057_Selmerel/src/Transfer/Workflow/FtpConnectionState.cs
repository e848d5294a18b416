/*
 * Serializable record of whether an FTP connection is up and its native error code; after
 * construction, Connected can be set only from within the assembly.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer.Workflow
{
    [Serializable]
    public class FtpConnectionState
    {        
        public FtpConnectionState(bool connected, int nativeErrorCode)
        {
            Connected = connected;  
            NativeErrorCode = nativeErrorCode;
        }

        public bool Connected { get; internal set; }

        public int NativeErrorCode { get; set; }
    }
}
