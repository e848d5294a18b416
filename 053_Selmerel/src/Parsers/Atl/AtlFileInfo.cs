/*
 * Base for file references in ATL commands. The path is an expression, and its computed value
 * gives the file type that each subclass checks. GetFileReadInfo turns the path plus any
 * subclass-specific settings into a FileReadInfo. Accept visits the path before the file info
 * itself, so the path is always processed first.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System;

namespace Selmerel.Parsers.Atl
{
    public abstract class AtlFileInfo : AtlBase
    {
        public abstract FileTypeGroup FileTypeGroup { get; }
        public abstract bool? IsValidFileType();

        protected AtlFileInfo(AtlExpression path)
        {
            this.FilePath = path;
        }
        public AtlExpression FilePath { get; set; }

        /// <summary>
        /// Null when the path has no computed value; otherwise derived from the value's text.
        /// </summary>
        protected FileType? FileType => FilePath.ComputedValue?.ToString().GetFileType();

        public bool IsAppend { get; set; }

        public string FilePathExpression
        {
            get
            {
                // Constants are shown as quoted literals; other expressions use their rewritten
                // text.
                if (FilePath.Expression is AeConstant constant)
                {
                    return constant.GetLiteralStringWithQuotes();
                }
                return FilePath.RawExpressionText;
            }
        }
        public override void Accept(AtlVisitor visitor)
        {
            this.FilePath.Accept(visitor);

            visitor.FileInfo(this);
        }

        public FileReadInfo GetFileReadInfo()
        {
            string RawExpressionText()
            {
                string text = FilePath.RawExpressionText;

                // Strips a verbatim-string wrapper by removing the leading two characters and the
                // trailing one: @"C:\a.csv" becomes C:\a.csv.
                if (text.StartsWith("@\"") && text.EndsWith("\""))
                {
                    text = text.Substring(2, text.Length - 3);
                }

                return text;
            }

            // A computed value takes precedence; the raw text is used only when nothing has been
            // computed.
            var filePath = this.FilePath.ComputedValue is { } computedValue
                ? computedValue.ToString() ?? string.Empty
                : RawExpressionText();
            var fileInfo = new FileReadInfo(filePath);

            // Only the delimited and Excel subclasses add settings here; other file kinds get just
            // the path.
            switch (this)
            {
                case AtlDelimitedFileInfo delimitedFile:
                    fileInfo.FieldDelimiter = delimitedFile.FileDelimiters?.GetColumnDelimiterValue();
                    fileInfo.RecordDelimiter = delimitedFile.FileDelimiters?.GetRowDelimiterValue();
                    break;
                case AtlExcelFileInfo excelFile:
                    fileInfo.Worksheet = excelFile.Worksheet?.ComputedValue?.ToString();
                    fileInfo.StartAddress = excelFile.StartAddress?.Value?.ToString();
                    break;
            }

            return fileInfo;
        }
    }
}
