/*
 * Links a project to a version-control server: connection and user details, a server path whose
 * presence makes the project count as version-controlled, and connection and validity flags.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning;

namespace Selmerel.Versioning
{    
    public class VcProjectServerBinding
    {
        public VcConnectInfo ConnectInfo { get; set; }
        public UserInfo UserInfo { get; set; }
        public string ServerPath { get; set; }
        public bool Connected { get; set; }
        public bool IsValid { get; set; }
    }
}
