/*
 * Packs a set of entries into a zip archive and returns the archive as a readable stream.
 * FilePaths and FileNames are paired by index. Each path is either a file on disk or a property
 * name in the JSON content, whose value becomes that entry's text. The archive is written to a
 * temporary file first, then reopened for reading with a callback that deletes the file.
 */
using Selmerel.Core;
using Newtonsoft.Json.Linq;
using System.IO.Compression;

namespace Selmerel.ApiFramework
{
    public class MultipartStreamCombiner
    {
        /// <summary>
        /// Read only for entries that are not file paths, so those entries need the three-argument
        /// constructor.
        /// </summary>
        JObject _JsonTextContent;
        /// <summary>
        /// Needs at least as many items as FilePaths, because CreateZipArchive indexes both lists
        /// up to FilePaths.Count.
        /// </summary>
        List<string> FileNames;
        List<string> FilePaths;
        public  MultipartStreamCombiner(List<string>filePaths, List<string> fileNames)
        {
            FileNames = fileNames;
            FilePaths = filePaths;
        }

        public MultipartStreamCombiner(List<string> filePaths, List<string> fileNames, JObject jsonContent): this(filePaths,fileNames)
        {
            _JsonTextContent = jsonContent;
        }
           



        public Stream CombineStreams()
        {
            return CreateUsingTemporaryFile();
        }

        private Stream CreateUsingTemporaryFile()
        {
            var tempFilePath = TempFileManager.GetTempFileName("Temp", ".zip");

            // The write stream is closed before the same path is reopened for reading.
            using (var outputStream = CPFileStream.CreateWrite(tempFilePath))
            {
                CreateZipArchive(outputStream);
            }

            // DeleteTempFiles is handed to CPFileStream as the cleanup for this temporary path.
            var outputZipStream = CPFileStream.CreateRead(tempFilePath, null, DeleteTempFiles);

            return outputZipStream;

        }

        
        void DeleteTempFiles(string tempFilePath)
        {
            FilePath.DeleteFileIfExists(tempFilePath);
        }

        
        private void CreateZipArchive(Stream outputStream)
        {
            // leaveOpen is true: disposing the archive writes the zip directory but leaves
            // outputStream for the caller's using block to close.
            using (var archive = new ZipArchive(outputStream, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < FilePaths.Count; i++)
                {
                    using (var entryStream = archive.CreateEntry(FileNames[i]).Open())
                    {
                        WriteFileOrMemoryStream(FilePaths[i], entryStream);
                    }
                }
            }
        }

        

        /// <summary>
        /// A value that is not a file path is looked up as a property of the JSON content, and the
        /// property's string value is written as UTF-8.
        /// </summary>
        private void WriteFileOrMemoryStream(string filePath, Stream entryStream)
        {
            if (RestApiHelper.IsFilePath(filePath))
            {
                WriteFileStream(filePath, entryStream);
            }
            else if (!RestApiHelper.IsFilePath(filePath))
                WriteMemoryStream(_JsonTextContent.GetValue(filePath)?.ToString(), entryStream);
        }

        private void WriteMemoryStream(string textFieldValue, Stream entryStream)
        {
            using var memoryStreamToWrite = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(textFieldValue));
            memoryStreamToWrite.CopyTo(entryStream);
            
        }

        

        private void WriteFileStream(string filePath, Stream entryStream)
        {
            using var fileStreamToRead = CPFileStream.CreateRead(filePath);
            fileStreamToRead.CopyTo(entryStream);
            
        }

    }
}
