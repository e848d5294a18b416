/*
 * Computes the destination path for one received file. The name comes from the field's
 * DefaultName, given the incoming file's extension, or else from the incoming name without its
 * directory, or else from the field Name. That name is joined to the field's DestinationFolder. If
 * the path already exists and the response options ask for unique downloads, a generated unique
 * path is returned in its place.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.IO;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.DataTransfer.REST;

public class MultipartFilePathResolver
{
    public static string GetFilepath(RecordField record, string filename, DataflowItemDataRestOpenApi openApi)
    {
        // Path.GetFileName strips any directory part sent by the server, so only the bare name is
        // joined to the folder.
        var recordName = GetRecordName(record, Path.GetFileName(filename));

        var folder = record.DestinationFolder;

        var finalFilepath = Path.Join(folder, recordName);

        var isFilepathOccupied = File.Exists(finalFilepath);

        // With SaveDownloadedFilesAsUnique off, an existing path is returned unchanged.
        var mustSaveAsNewFilepath = openApi.ResponseLayoutOptions.SaveDownloadedFilesAsUnique & isFilepathOccupied;
        if (mustSaveAsNewFilepath)
        {
            return MultipartUniqueFilepathGenerator.GetUniqueFilepath(finalFilepath);
        }
        else
        {
            return finalFilepath;
        }
    }

    private static string GetRecordName(RecordField record, string filename)
    {
        var outputFileExtension = GetOutputFileExtension(record, filename);
        
        // Example: DefaultName "report.txt" with incoming "data.csv" gives the extension of
        // "data.csv", and Path.ChangeExtension turns the name into "report.csv".
        if (!string.IsNullOrEmpty(record.DefaultName))
        {
            var destinationFilename = ReplaceWithIncomingExtension(record.DefaultName, outputFileExtension);
            return destinationFilename;
        }
        else if (!string.IsNullOrEmpty(filename))
        {
            return filename;
        }

        return record.Name;
    }

    private static string GetOutputFileExtension(RecordField record, string filename)
    {
        // The incoming file's extension wins; DefaultName's own extension is used only when the
        // incoming name has none.
        var outputFileExtension = FilePath.GetExtension(filename);
        if (string.IsNullOrEmpty(outputFileExtension))
        {
            outputFileExtension = FilePath.GetExtension(record.DefaultName);
        }

        return outputFileExtension;
    }

    private static string ReplaceWithIncomingExtension(string defaultFileName, string outputFileExtension)
    {
        return Path.ChangeExtension(defaultFileName, outputFileExtension);
    }
}
