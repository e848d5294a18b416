using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using System.Xml.Serialization;
using System.IO;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Provides functionality to read and write a mapping file to and from disk. 
    /// </summary>
    public class MetaDataCacheMapPersister
    {
        /// <summary>
        /// Backs up the file and reads from it
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="initFileType">Type of the init file.</param>
        /// <returns></returns>
        public object BackupAndRead(string filePath, Type initFileType)
        {
            string backupFilePath = FilePath.ChangeExtension(filePath, ".bak");
            try
            {
                // Only copy if there is a cachemap file and it has an actual cache.
                //  - file should be atleast 4 bytes to have <?xml le
                if (FilePath.FileExists(filePath) && FilePath.GetFileInfo(filePath).Length > 3)
                {
                    object result = Read(filePath, initFileType);
                    Backup(filePath, backupFilePath);
                    return result;
                }
            }
            catch (CPException)
            {
                // attempt to read from the backup file location
                return ReadFromBackup(filePath, initFileType, backupFilePath);
            }

            // attempt to read from the backup file location
            return ReadFromBackup(filePath, initFileType, backupFilePath);
        }


        private static void Backup(string filePath, string backupFilePath)
        {
            try
            {
                FilePath.Copy(filePath, backupFilePath, true);
            }
            catch (Exception ex)
            {
                throw new CPException(ex.Message, ex);
            }
        }

        private object ReadFromBackup(string filePath, Type initFileType, string backupFilePath)
        {
            object result = null;
            if (FilePath.FileExists(backupFilePath))
            {
                result = Read(backupFilePath, initFileType);
                // copy the backup to the real file location
                try
                {
                    FilePath.Copy(backupFilePath, filePath, true);
                }
                catch (Exception ex)
                {
                    throw new CPException(ex.Message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the map file from the specified location and returns a MetaDataCacheMap
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="initFileType">Type of the init file.</param>
        /// <returns>MetaDataCacheMap</returns>
        public object Read(string filePath, Type initFileType)
        {
            try
            {
                using (Stream stream = CPFileStream.Create(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {

                    return XmlConverter.XmlToClassObject(stream, initFileType);
                }
            }
            catch (IOException ex)
            {
                throw new CPException(string.Format(Localizable.Messages.ErrorReadingCacheMapFileP0_P1.Text, filePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// Saves the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="filePath">The file path.</param>
        public void Save(object file, string filePath)
        {
            try
            {
                if (FilePath.FileExists(filePath))
                {
                    FilePath.DeleteFile(filePath);
                }

                if (!FilePath.DirectoryExists(FilePath.GetDirectoryName(filePath, true)))
                {
                    FilePath.CreateDirectory(FilePath.GetDirectoryName(filePath, true));
                }

                // we write the file out to a temporary location first and then move the file to its intended location
                string tempFilePath = TempFileManager.GetTempFileName("InitTemp");
                XmlConverter.ClassObjectToXmlFile(file, tempFilePath);

                // delete the old file
                FilePath.DeleteFile(filePath);

                // attempt to write the new file
                FilePath.Move(tempFilePath, filePath);
            }
            catch (CPException ex)
            {
                throw new CPException(ex.Message, ex);
            }
            catch (IOException ioEx)
            {
                throw new CPException(ioEx.Message, ioEx);
            }
        }
    }
}
