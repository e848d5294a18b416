/*
 * Immutable record pairing a deployment id with a read-only list of file paths.
 */
namespace Selmerel.Core;

public record DeploymentFileDetails(long DeploymentId, IReadOnlyList<string> FilePaths);
