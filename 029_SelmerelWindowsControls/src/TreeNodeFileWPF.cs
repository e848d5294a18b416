/*
 * A leaf node for one file in the browser tree. It is created without a loading placeholder, so
 * expanding it never lists anything. It holds its own CloudConnection built from the given
 * connection info, and its icon is chosen from the file extension.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class TreeNodeFileWPF : TreeNodeFileBrowserWPF
    {
        public readonly CloudConnection Connection;
        
        /// <summary>
        /// Passing false skips the loading placeholder, so PopulateNodeOnExpand finds no children
        /// and returns at once.
        /// </summary>
        public TreeNodeFileWPF(string fileName, string fileExtension, FtpConnectInfo connectionInfo, TreeViewWPF treeView) : base(fileName, treeView, false)
        {
            ImageKey = GetImageKey(fileExtension);
            Connection = new CloudConnection()
            {
                WebInfo = connectionInfo,
                SharedConnectionName = connectionInfo.sharedConnectionName
            };
        }
        
        protected string GetImageKey(string fileExtension)
        {
            // Extensions are compared with a leading dot and in lower case, so ".CSV" and ".csv"
            // map to the same icon. A null extension would throw here.
            fileExtension = fileExtension.ToLowerInvariant();
            switch (fileExtension)
            {
                case ".xls":
                    return Localizable.Images.XlsFile;
                // The four newer spreadsheet extensions share one icon, and legacy ".xls" has its
                // own.
                case ".xlsx":
                case ".xlsr":
                case ".xlsb":
                case ".xlsm":
                    return Localizable.Images.XlsxFile;
                case ".xml":
                    return Localizable.Images.XmlFile;
                case ".csv":
                    return Localizable.Images.CsvFile;
                case ".json":
                    return Localizable.Images.JsonFile;
                case ".txt":
                    return Localizable.Images.TxtFile;
                case ".doc":
                    return Localizable.Images.DocFile;
                case ".docx":
                    return Localizable.Images.DocxFile;
                case ".pdf":
                    return Localizable.Images.PdfFile;
                case ".prn":
                    return Localizable.Images.PrnFile;
                case ".rtf":
                    return Localizable.Images.RtfFile;
                case ".parquet":
                    return Localizable.Images.ParquetFile;
                case ".avro":
                    return Localizable.Images.AvroFile;
                case ".sf":
                    return Localizable.Images.SubflowFile;
                case ".df":
                    return Localizable.Images.DataflowFile;
                // ".wfs" and ".wf" both show the workflow icon.
                case ".wfs":
                case ".wf":
                    return Localizable.Images.WorkflowFile;
                case ".rmd":
                    return Localizable.Images.ReportModelFile;
                case ".catalog":
                    return Localizable.Images.Catalog;
                case ".xsd":
                    return Localizable.Images.XSD50;
                case ".edi":
                    return Localizable.Images.EDIRepository50;
                case ".tpp":
                    return Localizable.Images.EdiPartner50;
                case ".dp":
                    return Localizable.Images.DataPrep50;
                case ".cfg":
                    return Localizable.Images.Config;
                case ".log":
                    return Localizable.Images.LogFile;
                case ".prof":
                    return Localizable.Images.LogFileDataQualityObject;
                case ".syn":
                    return Localizable.Images.SynonyumDictionaryFile50;
                case ".sql":
                    return Localizable.Images.SQLQuery50;
                case ".api":
                    return Localizable.Images.API50;
                case ".sact":
                    return Localizable.Images.SharedActionFile;
                case ".cprj":
                    return Localizable.Images.ProjectFile;
                case ".adm":
                    return Localizable.Images.DataModel50;
                // Any extension not listed, including an empty one, gets the generic big file
                // icon.
                default:
                    return Localizable.Images.BigFileIcon;
            }
        }
    }
}
