/*
 * JSON state of a file source, holding only its path.
 */
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow;

public class FileSourceActionState
{
    public string FilePath { get; set; } = string.Empty;
}
