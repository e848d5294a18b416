namespace Selmerel.Core;

/// <summary>
/// Marks a provider whose bulk load reads a temporary file that the client writes and the database
/// server reads, so the options ask for the file's client path and its server path.
/// </summary>
public interface IRequiresBulkLoadClientAndServerFilePaths
{
}
