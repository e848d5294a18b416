/*
 * File reference for delimited text sources, adding the row and column delimiters that
 * GetFileReadInfo copies into the read settings.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
    public class AtlDelimitedFileInfo : AtlFileInfo
    {
        public AtlDelimitedFileInfo(AtlExpression path) : base(path)
        {
        }

        public override FileTypeGroup FileTypeGroup => FileTypeGroups.DelimitedFiles;

        public FileDelimiters FileDelimiters { get; set; }

        /// <summary>
        /// Null when the path has no computed value to derive a file type from.
        /// </summary>
        public override bool? IsValidFileType()
        {
            return FileType?.IsDelimitedFile();
        }
    }
}
