// ReSharper disable once CheckNamespace

namespace Selmerel.Persistence;

/// <summary>
/// Reads a file's version and judges whether it is compatible.
/// </summary>
public interface ISupportVersioning
{
    string GetVersion(string filePath);
    Compatibility GetCompatibility(string filePath);
}
