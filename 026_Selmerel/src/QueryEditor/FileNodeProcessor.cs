/*
 * Base class for processors that read a dropped file. GenerateCommand checks the file type, builds
 * a verbatim-string path expression and wraps it in Excel or delimited file info. Subclasses
 * supply IsValidFileType, which must set FileTypeToRead, and GetFilePath.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
    public abstract class FileNodeProcessor : IDragDropProcessor
    {
        protected FileType FileTypeToRead;

        public abstract AtlCommand Process();

        public abstract bool IsValidFileType();

        protected abstract string GetFilePath();

        protected virtual AtlCommand GenerateCommand()
        {
            AtlCommand atlCommand = null;
            // IsValidFileType must run first because it sets FileTypeToRead, which GetFileInfo
            // reads below.
            if (!IsValidFileType())
            {
                return atlCommand;
            }

            var expression = BuildExpression();

            var info = GetFileInfo(FileTypeToRead, expression);
            atlCommand = info != null
                ? new AtlReadFromFile(info)
                : atlCommand;

            return atlCommand;
        }

        /// <summary>
        /// Returns null for any type that is neither Excel nor delimited, which makes
        /// GenerateCommand return null.
        /// </summary>
        private AtlFileInfo GetFileInfo(FileType type, AtlExpression expression)
        {
            AtlFileInfo info = null;
            if (type.IsExcelFile())
            {
                info = new AtlExcelFileInfo(expression);
            }
            else if (type.IsDelimitedFile())
            {
                info = new AtlDelimitedFileInfo(expression);
            }

            return info;
        }

        private AtlExpression BuildExpression()
        {
            var filePath = GetFilePath();
            // Mapped drive paths are converted to UNC, and the path is wrapped as a verbatim
            // string literal, e.g. C:\data\a.csv becomes the text @"C:\data\a.csv".
            return new AtlExpression(
                new AeIdentifier($"@\"{(FilePath.IsMappedNetworkDrive(filePath) ? FilePath.ConvertMappedPathToUnc(filePath) : filePath)}\"")
            );
        }
    }
}
