/*
 * Treats the response stream as a zip archive. The stream is copied to a temporary .zip file,
 * which is reopened for reading, and the entries are walked in order. The nth entry is paired with
 * the nth list entry and record field. An entry whose destination passes IsFilePath is copied to
 * that file; any other entry is read as text into the field's DefaultValue. Any exception is
 * stored as the request context's ErrorResponse rather than rethrown, and the temporary read
 * stream is closed in all cases.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.IO.Compression;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST;

public class MultipartZipStreamExtractor : MultipartStreamExtractorBase
{
    /// <summary>
    /// This is a field so the finally block can close it, including when opening the archive fails.
    /// </summary>
    Stream _TempReadStream;

    public MultipartZipStreamExtractor(MultipartApiClientResponseBuilder multipartContext) : base(multipartContext)
    {
    }

    public override void ExtractFromStream()
    {
        try
        {
            ReadZipFiles();
        }
        catch (Exception ex)
        {
            MultipartRequestContext.ErrorResponse =
                string.Format(Messages.ErrorWhileReadingMultipartResponseStream.Text, ex.Message);
        }
        finally
        {
            _TempReadStream?.Close();
        }
    }

    private void ReadZipFiles()
    {
        var tempFileIndex = 0;
        // The archive is opened with leaveOpen set to true, so disposing it leaves _TempReadStream
        // for ExtractFromStream to close.
        using (var zip = GetZipArchiveFromStream())
        {
            foreach (var entry in zip.Entries)
            {
                // An archive with more entries than MultipartDataList fails at the first extra
                // entry, and the catch records that as ErrorResponse.
                ReadZipEntry(entry, tempFileIndex);
                tempFileIndex++;
            }
        }
    }

    private ZipArchive GetZipArchiveFromStream()
    {
        var tempName = TempFileManager.GetTempFileName("Temp", ".zip");
        // The write stream is disposed before the same file is opened for reading.
        using (var tempFileWriteStream = CPFileStream.CreateWrite(tempName))
            Stream.CopyTo(tempFileWriteStream);

        _TempReadStream = CPFileStream.CreateRead(tempName, null, DeleteTempFile);
        return new ZipArchive(_TempReadStream, ZipArchiveMode.Read, true);
    }

    private void ReadZipEntry(ZipArchiveEntry entry, int filepathIndex)
    {
        using (var entryStream = entry.Open())
        {
            var currentFilepath = MultipartDataList[filepathIndex].DestinationFilePath;

            // This is the same IsFilePath test MultipartData applied: a destination that fell back
            // to the bare file name means the content becomes field text.
            if (currentFilepath.IsFilePath())
            {
                WriteToFile(entryStream, currentFilepath);
            }
            else
            {
                WriteFromMemoryStream(entryStream, filepathIndex);
            }
        }
    }

    private void WriteFromMemoryStream(Stream entryStream, int filepathIndex)
    {
        // The reader is not disposed; the using block in ReadZipEntry closes the entry stream.
        var streamReader = new StreamReader(entryStream);
        RecordFields[filepathIndex].DefaultValue = streamReader.ReadToEnd();
    }

    private void WriteToFile(Stream entryStream, string currentFilepath)
    {
        using (Stream memStream = CPFileStream.CreateWrite(currentFilepath))
        {
            entryStream.CopyTo(memStream);
        }
    }
}
