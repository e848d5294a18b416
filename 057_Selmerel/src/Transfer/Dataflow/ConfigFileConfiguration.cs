/*
 * Holds the named parameter list that a config file loads and saves.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class ConfigFileConfiguration
    {
        public readonly NamedObjectList<ConfigFileParameter> parameters = new();
    }
}
