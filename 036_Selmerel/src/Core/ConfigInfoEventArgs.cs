/*
 * Event data naming which kind of configuration information changed and the action taken.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class ConfigInfoEventArgs : EventArgs
    {
        public ConfigInfoType ConfigInfoType { get; set; }
        public ConfigInfoAction Action { get; set; }
    }
}
