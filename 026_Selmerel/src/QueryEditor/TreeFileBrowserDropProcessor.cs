/*
 * Turns a file dropped from a file browser tree into a command, choosing the route by the
 * connection's provider type. For a local provider it takes the base file route: IsValidFileType
 * builds the path, prefixed with the root path when one is set, and the base class makes a
 * read-from-file command. For any other provider, Process first generates a shared source for an
 * Excel or delimited file, and the command reads from that source. _sharedSourceFilePath carries
 * the result from CreateSharedSource to GenerateCommand, so the two must run in that order.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.IO;

namespace Selmerel.QueryEditor
{
    public class TreeFileBrowserDropProcessor : FileNodeProcessor
    {
        private readonly string _fileName;
        private FileInfo _droppedFileInfo;
        private readonly CloudConnection _cloudConnection;
        private string _filePath;
        /// <summary>
        /// Stays unset when the file is neither Excel nor delimited, and an empty value makes
        /// GenerateCommand return null.
        /// </summary>
        private string _sharedSourceFilePath;

        public TreeFileBrowserDropProcessor(TreeNodeFileWPF treeNode)
        {
            _fileName = treeNode.FullPath;
            _cloudConnection = treeNode.Connection;
        }

        public override AtlCommand Process()
        {
            // Must run before GenerateCommand, which reads the shared source path this sets.
            if (!IsLocalFile())
            {
                CreateSharedSource();
            }

            return GenerateCommand();
        }

        private bool IsLocalFile()
        {
            return _cloudConnection.WebInfo.ProviderType == FSProviderType.Local;
        }

        protected override AtlCommand GenerateCommand()
        {
            if (IsLocalFile())
            {
                return base.GenerateCommand();
            }

            if (string.IsNullOrEmpty(_sharedSourceFilePath))
            {
                return null;
            }

            return new AtlReadFromSource(new AeIdentifier(_sharedSourceFilePath));
        }

        /// <summary>
        /// Reached only on the local route, through the base BuildExpression. Unlike BuildFilePath,
        /// it always passes the name through RemoveCPIfLocalPath, even when no root prefix is
        /// added.
        /// </summary>
        protected override string GetFilePath()
        {
            if (!string.IsNullOrEmpty(_cloudConnection.WebInfo.RootPath) && _cloudConnection.WebInfo.ProviderType == FSProviderType.Local)
            {
                // e.g. root path C:\share and a file name that reduces to a.csv give
                // C:\share\a.csv.
                return $@"{_cloudConnection.WebInfo.RootPath}\{WindowsControls.PathAndConnection.RemoveCPIfLocalPath(_fileName)}";
            }

            return WindowsControls.PathAndConnection.RemoveCPIfLocalPath(_fileName);
        }

        /// <summary>
        /// Matches GetFilePath except that it returns _fileName unchanged when no root prefix
        /// applies. This is the path used for type detection and for naming the shared source.
        /// </summary>
        private string BuildFilePath()
        {
            if (!string.IsNullOrEmpty(_cloudConnection.WebInfo.RootPath) && _cloudConnection.WebInfo.ProviderType == FSProviderType.Local)
            {
                return $@"{_cloudConnection.WebInfo.RootPath}\{WindowsControls.PathAndConnection.RemoveCPIfLocalPath(_fileName)}";
            }

            return _fileName;
        }

        public override bool IsValidFileType()
        {
            _filePath = BuildFilePath();
            _droppedFileInfo = new FileInfo(_filePath);
            FileTypeToRead = _droppedFileInfo.Extension.GetFileType();

            return FileTypeToRead.IsExcelFile() || FileTypeToRead.IsDelimitedFile();
        }

        private void CreateCloudConnectionIfRequired()
        {
            var nameOfSharedConnection = _cloudConnection.SharedConnectionName;

            var connectionInformation = new SourceInformation
            {
                Name = nameOfSharedConnection,
                CloudConnection = _cloudConnection,
                SourceType = SourceType.CloudConnection
            };

            SharedSourceGenerationHelper.Generate(connectionInformation);
        }

        private void CreateSharedSource()
        {
            _filePath = BuildFilePath();
            _droppedFileInfo = new FileInfo(_filePath);
            FileTypeToRead = _droppedFileInfo.Extension.GetFileType();

            // Any other file type creates no shared source, which leaves the command null.
            if (FileTypeToRead.IsExcelFile())
            {
                CreateSharedSource(SourceType.Excel);
            }
            else if (FileTypeToRead.IsDelimitedFile())
            {
                CreateSharedSource(SourceType.Delimited);
            }
        }

        private void CreateSharedSource(SourceType sourceType)
        {
            var name = _filePath.GetFileNameWithoutExtension();
            // e.g. shared connection Conn1 and file report.xlsx give Conn1_report_SS.
            var newFileName = $"{_cloudConnection.SharedConnectionName}_{name}_SS";

            var sourceInformation = new SourceInformation
            {
                Name = newFileName,
                FilePath = _filePath,
                SourceType = sourceType,
            };

            // A null or empty result here makes GenerateCommand return null.
            _sharedSourceFilePath = SharedSourceGenerationHelper.Generate(sourceInformation);
        }
    }
}
