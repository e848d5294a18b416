/*
 * Shows a config file in the debugger as its path and name-sorted parameters, and defines the
 * name/value pair each parameter is stored as.
 */
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class ConfigFileDebuggerProxy
    {
        private readonly ConfigFile _configFile;
        public ConfigFileDebuggerProxy(ConfigFile configFile)
        {
            _configFile = configFile;

        }

        public string ConfigFilePath => _configFile.ConfigFilePath;

        public ConfigFileParameter[] Parameters
        {
            get
            {
                return _configFile.configuration.parameters
                    .OrderBy(item => item.Name).ToArray();
            }
        }

    }

    [DebuggerDisplay("{Name} = {Value}")]
    public class ConfigFileParameter : IConfigFileParameter, INamed
    {
        /// <summary>
        /// Value defaults to null, which TryGetValue reports as not found, even if the name exists.
        /// </summary>
        public string Value { get; set; }

        public string Name { get; set; } = string.Empty;
    }
}
