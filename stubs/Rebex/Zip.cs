// Stand-in for the Rebex library (namespace Rebex.IO.Compression: zip archives), written from the calls
// this product makes. It is not the vendor's code; the work is handed on to SharpZipLib, which also
// reads password-protected (ZipCrypto and AES) archives.
using ICSharpCode.SharpZipLib.Zip;
using Rebex.IO;
using SZ = ICSharpCode.SharpZipLib;

namespace Rebex.IO.Compression
{
    public enum ArchiveOpenMode
    {
        /// <summary>An existing archive.</summary>
        Open,
        /// <summary>A new archive; an existing file is replaced.</summary>
        Create
    }

    public enum ArchiveAccessMode { Read }

    public enum ArchiveOperationStep
    {
        /// <summary>A file is about to be extracted.</summary>
        Extraction,
        /// <summary>A block of the current file has been written.</summary>
        BlockProcessed,
        /// <summary>A file has been extracted.</summary>
        FileExtracted
    }

    public class ZipProgressChangedEventArgs : EventArgs
    {
        public ArchiveOperationStep OperationStep { get; init; }
        /// <summary>The path outside the archive (the extracted file).</summary>
        public string ExternalItemPath { get; init; }
        public long CurrentFileLength { get; init; }
        public long BytesProcessed { get; init; }
        public long BytesTotal { get; init; }
    }

    public class ZipException : Exception
    {
        public ZipException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class ZipArchive : IDisposable
    {
        private ZipFile _reader;
        private ZipOutputStream _writer;

        public ZipArchive(string path, ArchiveOpenMode openMode = ArchiveOpenMode.Open, ArchiveAccessMode accessMode = ArchiveAccessMode.Read)
        {
            Run(() =>
            {
                if (openMode == ArchiveOpenMode.Create)
                    _writer = new ZipOutputStream(File.Create(path));
                else
                    _reader = new ZipFile(path);
            });
        }

        /// <summary>Password for reading encrypted entries, or for encrypting entries added to a new archive.</summary>
        public string Password { get; set; }

        public event EventHandler<ZipProgressChangedEventArgs> ProgressChanged;

        private static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) when (e is SZ.SharpZipBaseException or InvalidDataException)
            { throw new ZipException(e.Message, e); }
        }

        /// <summary>Adds the stream's content as a new entry named <paramref name="archivePath"/>.</summary>
        public void AddFile(Stream source, string archivePath) => Run(() =>
        {
            var writer = _writer ?? throw new ZipException("Files are added only to an archive opened with ArchiveOpenMode.Create.");
            if (!string.IsNullOrEmpty(Password))
                writer.Password = Password;
            writer.PutNextEntry(new ZipEntry(ZipEntry.CleanName(archivePath)) { DateTime = DateTime.Now });
            source.CopyTo(writer);
            writer.CloseEntry();
        });

        /// <summary>Extracts every entry under <paramref name="targetDirectory"/>, keeping the archive's folders and overwriting files.</summary>
        public void ExtractAll(string targetDirectory, ActionOnExistingFiles actionOnExistingFiles) => Run(() =>
        {
            var reader = _reader ?? throw new ZipException("The archive is not open for reading.");
            if (!string.IsNullOrEmpty(Password))
                reader.Password = Password;
            var root = System.IO.Path.GetFullPath(targetDirectory);
            var entries = reader.Cast<ZipEntry>().ToList();
            var total = entries.Where(e => e.IsFile).Sum(e => Math.Max(e.Size, 0));
            long processed = 0;
            var buffer = new byte[81920];
            foreach (var entry in entries)
            {
                var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, entry.Name));
                if (!target.StartsWith(root.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal))
                    throw new ZipException($"Entry '{entry.Name}' points outside the target directory.");
                if (entry.IsDirectory)
                {
                    Directory.CreateDirectory(target);
                    continue;
                }
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target)!);
                Raise(ArchiveOperationStep.Extraction, entry, target, processed, total);
                using (var input = reader.GetInputStream(entry))
                using (var output = File.Create(target))
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        processed += read;
                        Raise(ArchiveOperationStep.BlockProcessed, entry, target, processed, total);
                    }
                }
                File.SetLastWriteTime(target, entry.DateTime);
                Raise(ArchiveOperationStep.FileExtracted, entry, target, processed, total);
            }
        });

        private void Raise(ArchiveOperationStep step, ZipEntry entry, string target, long processed, long total)
            => ProgressChanged?.Invoke(this, new ZipProgressChangedEventArgs
            {
                OperationStep = step,
                ExternalItemPath = target,
                CurrentFileLength = Math.Max(entry.Size, 0),
                BytesProcessed = processed,
                BytesTotal = total
            });

        public void Dispose()
        {
            _writer?.Dispose();
            _writer = null;
            _reader?.Close();
            _reader = null;
        }
    }
}
