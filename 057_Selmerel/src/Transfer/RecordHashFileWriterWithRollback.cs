/*
 * Writes hash keys to a "Temp_"-prefixed sibling of the target path, then on close replaces the
 * target with that file. On termination both the temp file and the target are deleted, with errors
 * ignored, so a terminated run leaves no hash file behind.
 */
using System.IO;
using Selmerel.Core;
using AG = Selmerel.Core;

namespace Selmerel.Transfer;

internal class RecordHashFileWriterWithRollback : RecordHashFileWriter
{
    public RecordHashFileWriterWithRollback(ILayout layout, int[] keyIndexs, string filePath)
        : base(layout, keyIndexs)
    {
        // FinalFilePath must be set before FilePath, because BuildOutputTempFilePath derives the
        // temp name from it.
        FinalFilePath = filePath;
        FilePath = BuildOutputTempFilePath("Temp_");
    }

    private string FinalFilePath { get; }

    protected override void OnClose()
    {
        try
        {
            // The base close flushes and releases the temp stream before the file is moved.
            base.OnClose();

            if (AG.FilePath.FileExists(FinalFilePath, Context?.DocumentContext))
                AG.FilePath.DeleteFile(FinalFilePath, Context?.DocumentContext);

            // we use the Temp file as the source if transaction protection is enabled.
            // Once writing to temp output file is completed, we rename it to final output name
            AG.FilePath.Move(FilePath, FinalFilePath, Context?.DocumentContext);
        }
        catch (IOException ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    protected override void OnTerminate()
    {
        // Base termination stops writes and closes the streams before the files are deleted.
        base.OnTerminate();

        try
        {
            if (AG.FilePath.FileExists(FilePath))
                AG.FilePath.DeleteFile(FilePath);

            if (AG.FilePath.FileExists(FinalFilePath))
                AG.FilePath.DeleteFile(FinalFilePath);
        }
        catch
        {
            // ignored
        }
    }

    private string BuildOutputTempFilePath(string prefix)
    {
        string fileDirectoryPath = FinalFilePath.GetDirectoryName(true);
        var fileName = FinalFilePath.GetFileName();

        fileName = prefix + fileName;

        return AG.FilePath.Combine(fileDirectoryPath, fileName);
    }
}
