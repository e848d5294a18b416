/*
 * Describes a file input that is either a single file or a directory iterated with a filter, and
 * checks it through IVerifiable. Verify does not throw; it appends VerificationError messages to
 * the caller's context. A missing path produces one error and stops the checks. In iterator mode
 * the path must be an existing directory and a filter is required; otherwise the path must be an
 * existing file. ToString gives a semicolon-separated summary of the three properties.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class FileInfoWithIteratorOption : IVerifiable
    {
        public string? Path { get; set; }
        public bool IsIterator { get; set; }

        public string? FileFilter { get; set; }

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (string.IsNullOrEmpty(Path))
            {
                context.Messages.Add(
                    new VerificationError(Localizable.Messages.PathNotProvided.Text));
                return;
            }

            // A missing directory and a missing filter are reported separately, so one call can
            // add two errors.
            if (IsIterator)
            {
                if (!FilePath.DirectoryExists(Path))
                {
                    context.Messages.Add(
                        new VerificationError($"{Path} is not a valid directory path."));
                }

                if (string.IsNullOrEmpty(FileFilter))
                {
                    context.Messages.Add(
                        new VerificationError(Localizable.Messages.FilterNotProvided.Text));
                    return;
                }
            }
            else
            {
                if (!FilePath.FileExists(Path))
                {
                    context.Messages.Add(
                        new VerificationError($"{Path} is not a valid file path."));
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("Path:{0}; ", Path);
            sb.AppendFormat("IsIterator:{0}; ", IsIterator.ToString());
            sb.AppendFormat("FileFilter:{0}; ", FileFilter);

            return sb.ToString();
        }
    }
}
