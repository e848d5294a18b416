/*
 * Turns a file dropped from outside the project into a read-from-file command. Process goes
 * through the base GenerateCommand, which first calls IsValidFileType to set the file type from
 * the extension and then GetFilePath for the path. In a cloud deployment a local path is replaced
 * by its target path in the default upload directory. The upload itself runs in the background and
 * reports success or failure through toast notifications.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.IDE;
using Selmerel.Parsers.Atl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.QueryEditor
{
    public class FileDropProcessor : FileNodeProcessor
    {
        private readonly string _fileName;
        private FileInfo _droppedFileInfo;

        public FileDropProcessor(string fileName)
        {
            _fileName = fileName;
        }

        public override AtlCommand Process()
        {
            return GenerateCommand();
        }

        protected override string GetFilePath()
        {
            var filePath = WindowsControls.PathAndConnection.RemoveCPIfLocalPath(_fileName);

            // Paths already in the cloud are kept as they are; only local paths in a cloud
            // deployment are uploaded.
            if (JaldaLinContext.IsCloudDeployment && !CloudPath.IsCloudPath(filePath))
            {
                WindowsControls.ToastNotification.ShowInfo($"Uploading {filePath.GetFileName()} to Cloud. Please wait...");
                filePath = UploadToCloudAndGetPath(filePath);
            }

            return filePath;
        }

        /// <summary>
        /// Returns the cloud path at once without awaiting the upload, so the command can name a
        /// file whose upload is still running. A failed upload is reported only by a toast.
        /// </summary>
        private string UploadToCloudAndGetPath(string filePath)
        {
            var fileContext = JaldaLinContext.Client.ResourceCatalogContext;
            var cloudFileManager = new CloudFileManager(null, null, fileContext);
            var directoryToUpload = StandardCommandUpload.GetDefaultUploadDirectory();
            var cloudFilePath = FilePath.Combine(directoryToUpload, filePath.GetFileName());

            // The task is discarded, and exceptions are caught inside it so they surface as
            // toasts.
            _ = Task.Run(async () =>
            {
                try
                {
                    await cloudFileManager.UploadAsync(
                        new List<FSItem> { new()
                        {
                            FullName = filePath // full path of the file
                        } },
                        directoryToUpload,
                        CancellationToken.None);

                    // The toast goes through the UI dispatcher because this code runs on a
                    // thread-pool thread; the null checks skip it when there is no current
                    // application.
                    Application.Current?.Dispatcher?.Invoke(() =>
                    {
                        WindowsControls.ToastNotification.ShowSuccess($"Successfully uploaded {filePath.GetFileName()} to Cloud");
                    });
                }
                catch (Exception ex)
                {
                    Application.Current?.Dispatcher?.Invoke(() =>
                    {
                        WindowsControls.ToastNotification.ShowError($"Failed to upload {filePath.GetFileName()} to Cloud: {ex.Message}");
                    });
                }
            });

            return cloudFilePath;
        }


        /// <summary>
        /// Only Excel and delimited extensions pass. The type found is stored in FileTypeToRead,
        /// which the base class reads in GetFileInfo.
        /// </summary>
        public override bool IsValidFileType()
        {
            _droppedFileInfo = new FileInfo(_fileName);
            FileTypeToRead = _droppedFileInfo.Extension.GetFileType();

            return FileTypeToRead.IsExcelFile() || FileTypeToRead.IsDelimitedFile();
        }
    }
}
