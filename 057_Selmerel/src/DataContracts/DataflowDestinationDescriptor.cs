/*
 * Describes a dataflow destination by type and path, with extra settings as string key-value
 * pairs.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DataflowDestinationDescriptor
    {
        public string DestinationType { get; set; }
        public string DestinationPath { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
    }
}
