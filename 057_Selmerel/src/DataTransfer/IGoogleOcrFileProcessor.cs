/*
 * Processes one source file with cloud and local output paths, a connection string and rotation
 * correction, and supports cancellation.
 */
namespace Selmerel.DataTransfer;

public interface IGoogleOcrFileProcessor
{
    Task<string> ProcessFileAsync(string sourceFilePath, string cloudOutputPath, string outputDirectory, string connectionSString, string rotationCorrection, CancellationToken cancellationToken);
}
