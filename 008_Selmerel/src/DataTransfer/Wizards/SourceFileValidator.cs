/*
 * Checks a file path step by step and returns a success flag with a localized error message, or an
 * empty message when every check passes.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Wizards;

public static class SourceFileValidator
{
    public static (bool, string) ValidateFilePath(string path, FileUsage fileUsage, FlowDocumentContext documentContext)
    {
        if (string.IsNullOrEmpty(path))
        {
            return (false, Messages.FilePathMustBeProvided.Text);
        }

        if (!Core.Common.IsFilePathValid(path) || CloudPath.IsCloudDirectory(path))
        {
            return (false, Messages.FilePathIsInvalid.Text);
        }

        // Only reads need an existing file; a path containing "$" skips that check and passes.
        if (fileUsage == FileUsage.Read &&
            !FilePath.FileExists(path, documentContext) && !path.Contains("$"))
        {
            return (false, Messages.FileDoesNotExistOrCaseMismatch.Text);
        }

        return (true, "");
    }
}
