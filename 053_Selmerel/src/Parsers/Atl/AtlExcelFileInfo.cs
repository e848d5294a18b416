/*
 * File reference for Excel sources, adding the worksheet expression and start address that
 * GetFileReadInfo passes on as strings.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class AtlExcelFileInfo : AtlFileInfo
    {
        public AtlExcelFileInfo(AtlExpression path) : base(path)
        {
        }

        public override FileTypeGroup FileTypeGroup => FileTypeGroups.ExcelFiles;

        public AtlExpression Worksheet { get; set; }

        public AeConstant StartAddress { get; set; }

        /// <summary>
        /// Null when no file type can be derived from the path.
        /// </summary>
        public override bool? IsValidFileType()
        {
            return FileType?.IsExcelFile();
        }
    }
}
