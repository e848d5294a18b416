using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Splits a file into temporary parts of at most MaxFileSizeMB megabytes, in order, so that each
/// part can be uploaded as one chunk.
/// </summary>
internal class SubmissionFileUploadUtility
{
    public string FileName { get; set; }

    public int MaxFileSizeMB { get; set; } = 1;

    /// <summary>
    /// The part files in upload order; the parts joined in this order give the whole file.
    /// </summary>
    public List<string> FileParts { get; } = new List<string>();

    /// <summary>
    /// The size of the whole file in bytes, known after SplitFile.
    /// </summary>
    public long TotalFileSize { get; private set; }

    public void SplitFile()
    {
        ClearTempFiles();

        var bytes = FilePath.ReadAllBytes(FileName);
        TotalFileSize = bytes.Length;

        var partSize = MaxFileSizeMB * 1024 * 1024;
        var extension = Path.GetExtension(FileName);

        // An empty file still gives one (empty) part, so an upload always sends a chunk.
        for (var offset = 0; offset == 0 || offset < bytes.Length; offset += partSize)
        {
            var length = Math.Min(partSize, bytes.Length - offset);
            var part = new byte[length];
            Array.Copy(bytes, offset, part, 0, length);

            var partPath = TempFileManager.GetTempFileName("Part", extension);
            FilePath.WriteAllBytes(partPath, part);
            FileParts.Add(partPath);
        }
    }

    public void ClearTempFiles()
    {
        foreach (var part in FileParts)
        {
            FilePath.DeleteFileIfExists(part);
        }

        FileParts.Clear();
    }
}
