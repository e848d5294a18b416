/*
 * Internal callbacks for work on a single file item, one with a destination path and one without.
 */
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Workflow
{
    internal delegate void ProcessSource(string sourcePath, FSItem sourceItem);

    internal delegate void ProcessSourceAndDestination(string sourcePath, string destinationPath, FSItem sourceItem);
}
