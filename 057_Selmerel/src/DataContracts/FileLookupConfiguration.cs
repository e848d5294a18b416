/*
 * Settings for a lookup against a file: its path and type, case sensitivity, and whether to cache
 * the file.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataContracts;

public class FileLookupConfiguration
{
    public string LookupFilePath { get; set; }
    public LookupFileType LookupFileType { get; set; }
    public bool IsCaseSensitive { get; set; }
    public bool CacheLookupFile { get; set; }
}
