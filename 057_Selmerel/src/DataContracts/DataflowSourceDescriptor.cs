/*
 * Describes a dataflow source by type and path, with extra settings as string key-value pairs.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DataflowSourceDescriptor
    {
        public string SourceType { get; set; }
        public string SourcePath { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
    }
}
