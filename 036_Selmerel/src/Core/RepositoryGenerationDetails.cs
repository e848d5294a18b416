using System.IO;

namespace Selmerel.Core;

/// <summary>
/// One repository SQL script: its embedded resource stream and the file name it is saved under.
/// </summary>
public class RepositoryGenerationDetails
{
    public RepositoryGenerationDetails(Stream stream, string name)
    {
        Stream = stream;
        Name = name;
    }

    /// <summary>
    /// Null when no embedded script of that name exists.
    /// </summary>
    public Stream Stream { get; }

    public string Name { get; }
}
