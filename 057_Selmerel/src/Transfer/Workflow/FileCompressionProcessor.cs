/*
 * Runs one compression step with the Rebex ZIP library. StartTask reads the Action from the step's
 * CompressionContext. It then either packs the files listed by ImportContext into a new archive or
 * extracts an archive into the target directory, and afterwards raises completion. Any other
 * action throws, and completion is not raised. Extraction progress is traced through
 * OnProgressChanged, which limits how often it writes messages by using the _lastProgressReport
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Rebex.IO;
using Rebex.IO.Compression;
using ArchiveOperationStep = Rebex.IO.Compression.ArchiveOperationStep;

namespace Selmerel.Transfer.Workflow;

internal class FileCompressionProcessor : TaskProcessorBase
{
    private readonly WorkflowItemDataFileCompression _itemDataFile;
    private DateTime _lastProgressReport;

    private CompressionContext CompressionContext => _itemDataFile.CompressionContext;

    public FileCompressionProcessor(WorkflowRuntimeContext context, WorkflowItemDataFileCompression itemDataFile)
        : base(context, itemDataFile.Name)
    {
        _itemDataFile = itemDataFile;
    }

    protected override void StartTask()
    {
        switch (_itemDataFile.CompressionContext.Action)
        {
            case CompressionAction.Compress:
                var files = CompressionContext.ImportContext.Files;
                Compress(files);
                break;

            case CompressionAction.Decompress:
                Decompress();
                break;

            default:
                throw new InvalidOperationException($"Unknown compression action: {_itemDataFile.CompressionContext.Action}");
        }

        RaiseCompleted();
    }

    private void Decompress()
    {
        // The target directory is created if it is missing, before the archive is opened.
        if (!FilePath.DirectoryExists(CompressionContext.TargetDirectory.UncPath))
        {
            FilePath.CreateDirectory(CompressionContext.TargetDirectory.UncPath);
        }
        
        using var archive = new ZipArchive(CompressionContext.SourceArchiveFilePath.UncPath, ArchiveOpenMode.Open, ArchiveAccessMode.Read);

        // A password is applied only when one is stored. A blank value leaves the archive's
        // password unset.
        if (!string.IsNullOrWhiteSpace(CompressionContext.EncryptedPassword.Value))
        {
            archive.Password = CompressionContext.EncryptedPassword.Value;
        }

        archive.ProgressChanged += (_, e) => OnProgressChanged(e);
        // OverwriteAll replaces files that already exist in the target directory.
        archive.ExtractAll(CompressionContext.TargetDirectory.UncPath, ActionOnExistingFiles.OverwriteAll);
    }

    private void OnProgressChanged(ZipProgressChangedEventArgs args)
    {
        // Each extraction step logs the file and resets the timer. Other steps log at most once
        // every five seconds. Percent done is BytesProcessed*100/BytesTotal, so 250 of 1000 bytes
        // gives 25, and a BytesTotal of 0 reports 0 instead of dividing by zero.
        if (args.OperationStep == ArchiveOperationStep.Extraction)
        {
            TraceWriter?.WriteActionTrace(TraceEvent.Compression, _itemDataFile.Name, "Extracting file: {0}. File size : {1}", args.ExternalItemPath, args.CurrentFileLength.SizeSuffix());
            _lastProgressReport = DateTime.Now;
            return;
        }

        if(DateTime.Now - _lastProgressReport > TimeSpan.FromSeconds(5))
        {
            TraceWriter?.WriteActionTrace(TraceEvent.Compression, _itemDataFile.Name, "Extracting file: {0}. Size {1}. Progress: {2}%", args.ExternalItemPath, args.BytesTotal.SizeSuffix(), args.BytesTotal == 0 ? 0 : (args.BytesProcessed * 100) / args.BytesTotal);
            _lastProgressReport = DateTime.Now;
        }
    }

    private void Compress(IEnumerable<string> files)
    {
        // Entry names are made relative to ImportContext.Directory when one is set, so
        // C:\in\a\b.txt under C:\in becomes a\b.txt. Otherwise the full file path is used as the
        // entry name.
        void WriteFileToArchive(ZipArchive archive, string filePath)
        {
            var relativePath = filePath;
            if (!string.IsNullOrWhiteSpace(_itemDataFile.CompressionContext.ImportContext?.Directory?.UncPath))
            {
                relativePath = Path.GetRelativePath(_itemDataFile.CompressionContext.ImportContext?.Directory?.UncPath, filePath);
            }

            TraceWriter?.WriteActionTrace(TraceEvent.Compression, $"Compressing file: {filePath}");
            // The read stream is disposed when the local function returns, after AddFile has been
            // called.
            using var stream = CPFileStream.CreateRead(filePath);

            archive.AddFile(stream, relativePath);
        }

        // Any failure, whether opening the archive or adding a file, is rethrown as a
        // TransferException that keeps the original exception as its inner exception.
        try
        {
            using var archive = new ZipArchive(_itemDataFile.CompressionContext.TargetArchivePath.UncPath, ArchiveOpenMode.Create);
            foreach (var file in files)
            {
                WriteFileToArchive(archive, file);
            }
        }
        catch (Exception ex)
        {
            throw new TransferException("Error compressing files: " + ex.Message, ex);
        }
    }
}
