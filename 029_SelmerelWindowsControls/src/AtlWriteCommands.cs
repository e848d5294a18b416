using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A code shortcut to writing <c>AtlWrite</c>.
    /// </summary>
    public class AtlWriteSnippetBase : AtlCodeSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlWriteSnippetBase"/>.
        /// </summary>
        public AtlWriteSnippetBase()
        {
            SnippetName = Localizable.Commands.AtlWrite;
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlWrite</c> for an Excel file.
    /// </summary>
    public class AtlWriteToExcelSnippet : AtlWriteSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlWriteToExcelSnippet"/>.
        /// </summary>
        public AtlWriteToExcelSnippet()
        {
            SnippetName = Localizable.Commands.AtlWriteToExcel;
            // The file info is set after construction through the property. The delimited and log
            // snippets follow the same shape with their own file info types.
            var file = new AtlWriteToExcel { FileInfo = new AtlExcelFileInfo(new AtlExpression(AddConstant(Localizable.Strings.StringLiteralFilePath))) };
            SnippetCommand = file;
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlWrite</c> for a delimited file.
    /// </summary>
    public class AtlWriteToDelimitedSnippet : AtlWriteSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlWriteToDelimitedSnippet"/>.
        /// </summary>
        public AtlWriteToDelimitedSnippet()
        {
            SnippetName = Localizable.Commands.AtlWriteToDelimited;
            var file = new AtlWriteToDelimited { FileInfo = new AtlDelimitedFileInfo(new AtlExpression(AddConstant(Localizable.Strings.StringLiteralFilePath))) };
            SnippetCommand = file;
        }
    }

    /// <summary>
    /// A code shortcut to write <c>AtlWrite</c> for a record level log file.
    /// </summary>
    public class AtlWriteToRecordLevelLogSnippet : AtlWriteSnippetBase
    {
        /// <summary>
        /// Initializes new instance of <see cref="AtlWriteToRecordLevelLogSnippet"/>.
        /// </summary>
        public AtlWriteToRecordLevelLogSnippet()
        {
            SnippetName = Localizable.Commands.AtlWriteToLog;
            // The record-level log uses its own file info type but the same file path placeholder.
            var file = new AtlWriteToRecordLevelLog { FileInfo = new AtlRecordLevelLogFileInfo(
                new AtlExpression(AddConstant(Localizable.Strings.StringLiteralFilePath))) };
            SnippetCommand = file;
        }
    }
}
