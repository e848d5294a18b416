using System;
using System.IO;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Checks a path that a step saves its output to.
    /// </summary>
    public static class PathValidationExtensions
    {
        /// <summary>
        /// True when the path ends in the given extension (case ignored) and its folder exists;
        /// otherwise false with the reason in errorMessage.
        /// </summary>
        public static bool ValidatePath(this string path, out string errorMessage, string extension)
        {
            errorMessage = null;
            if (!string.Equals(Path.GetExtension(path)?.TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = string.Format(Localizable.Messages.FileNameExtensionIsNotValidForAP0File.Text, extension);
                return false;
            }

            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                errorMessage = string.Format(Localizable.Messages.DirectoryDoesNotExistP0.Text, directory);
                return false;
            }

            return true;
        }
    }
}
