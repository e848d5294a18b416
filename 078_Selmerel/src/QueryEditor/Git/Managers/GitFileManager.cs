/*
 * Helper checks and file operations for the Git features. It warns about large files, resolves
 * relative paths, guards directory paths and rewrites a conflicted file's contents, restoring them
 * if the write fails. It keeps no state; each method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.Git.Managers
{
    public class GitFileManager
    {
        public MessageBoxResult GitFileSizeLimitExceedsShowWarning(IEnumerable<string> filePaths)
        {
            // Yes is the default, so a null list, or a list with no oversized file, lets the
            // caller go ahead without a prompt. Only an oversized file makes the user choose.
            var dialogResult = MessageBoxResult.Yes;

            if (filePaths == null) return dialogResult;

            if (IsGitFileSizeLimitExceeded(filePaths))
                dialogResult = InfoBoxWPF.ShowYesNo(Messages.GitFileSizeLimitExceededExceptionMessage.Text);

            return dialogResult;
        }
        public bool IsGitFileSizeLimitExceeded(IEnumerable<string> filePaths)
        {
            if (filePaths == null) return false;
            
            // The limit is 100 MiB, or 104,857,600 bytes, and a file of exactly that size passes.
            // Missing files count as size 0 through GetFileSize.
            return filePaths.Any(filePath => GetFileSize(filePath) > 100L * 1024 * 1024);
        }

        public long GetFileSize(string filePath)
        {
            // A missing or unreadable file gives 0 instead of throwing.
            try
            {
                return new FileInfo(filePath).Length;
            }
            catch (Exception e) when (e is FileNotFoundException || e is IOException){}

            return 0;
        }

        public IEnumerable<string> GetAbsolutePaths(string workingDir, IEnumerable<string> relativeFilePaths)
        {
            // A null list gives an empty sequence, and a null combine result becomes an empty
            // string, so the output has as many items as the input.
            return relativeFilePaths?.Select(path => FilePath.Combine(workingDir, path) ?? string.Empty) 
                   ?? Enumerable.Empty<string>();
        }
        public void ThrowIfPathEmpty(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new Exception(Messages.DirectoryPathCannotBeNull.Text);
        }

        public void ThrowIfDirNotExists(string path)
        {
            if (!FilePath.DirectoryExists(path))
                throw new Exception(string.Format(Messages.DirectoryDoesNotExistP0.Text, path));
        }

        public bool IsGitMetaFile(string filepath)
        {
            // This is a plain substring match, so any path with ".git" anywhere in it counts, such
            // as one ending in .gitignore.
            return filepath?.Contains(".git") ?? false;
        }

        public FileStream OverwriteConflictedFile(FileStream file, Stream stream)
        {
            // The current text is read first so it can be written back if the copy fails. On
            // failure the file is closed and the exception rethrown. On success the stream is
            // returned still open, and the caller must close it.
            var currentContent = new StreamReader(file).ReadToEnd();
            var writer = new StreamWriter(file);

            try
            {
                file.SetLength(0);
                stream.CopyTo(file);
            }
            catch (Exception)
            {
                file.SetLength(0);
                writer.Write(currentContent);
                writer.Flush();
                file.Close();
                throw;
            }

            return file;
        }

        public FileStream GetConflictedFileForResolve(string workingDir, string conflictedFilePath)
        {
            var path = FilePath.Combine(workingDir, conflictedFilePath);
            // A null result from FilePath.Open is turned into an exception that names the full
            // path.
            var file = FilePath.Open(path, FileMode.Open, FileAccess.ReadWrite);
            
            if (file == null)
                throw new Exception(String.Format(Messages.FileP0DoesNotExist.Text, path));

            return file;
        }
    }
}
