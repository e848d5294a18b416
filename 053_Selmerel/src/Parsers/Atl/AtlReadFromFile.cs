/*
 * READ command that loads a file whose path is an expression. BuildInfo asks the source meta
 * provider for the file's columns, and OnVerify checks the file info and then that the computed
 * path exists. The file options are written in two styles: as script keywords by AppendFileOptions
 * and as English wording by AppendFileOptionsToDetailText. Both switch on the concrete AtlFileInfo
 * type, so file kinds other than Excel and delimited add no options.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromFile : AtlRead, ISupportsCommandParameters
{
    public AtlReadFromFile(AtlFileInfo fileInfo)
    {
        FileInfo = fileInfo;
        Parameters = new AtlSourceActionParameters();
    }

    public AtlReadFromFile()
    {
        Parameters = new AtlSourceActionParameters();
    }

    public AeIdentifier FilePathPlaceHolder { get; set; }

    public AtlFileInfo FileInfo { get; }

    public AtlSourceActionParameters Parameters { get; }

    public override string CommandName => Localizable.Commands.AtlReadFile.MenuItemText;

    /// <summary>
    /// The file info is visited before the command itself.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        FileInfo.Accept(visitor);
        visitor.ReadFromFile(this);
    }


    /// <summary>
    /// On success the meta is built lazily: the factory copies the file's elements into an
    /// AtlMetaObject, and the previous command's valid action parameters are passed along. Any
    /// exception from the provider becomes a script error at the file path expression, or at an
    /// empty range, and the command passes on the previous dataset's meta so that later commands
    /// still get info.
    /// </summary>
    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        IMetaObject meta;
        try
        {
            meta = script.SharedItemsProvider.SourceMetaProvider.GetFileMeta(FileInfo.GetFileReadInfo());
        }
        catch (Exception e)
        {
            var commandInfo = new AtlCommandInfo(this, previousCommand.Dataset, previousCommand);
            script.AddError(FileInfo.FilePath.Expression?.TextRange ?? EditorTextRange.Empty, e.Message);
            return commandInfo;
        }
        return BuildInfo(previousCommand, () => new AtlMetaObject(meta.Elements.Cast<IMetaElement>())
            ,previousCommand.ValidActionParameters);
    }

    /// <summary>
    /// An embedded read writes only the indented FILE clause and its options. A standalone read
    /// puts READ in front and adds the optional destination and ";\n".
    /// </summary>
    protected override void OnGenerateCode(StringBuilder builder)
    {
        if (IsEmbedded)
        {
            builder.Append($"{Indent}{AtlKeyword.File} {FileInfo.FilePathExpression}");
            AppendFileOptions(builder);
        }
        else
        {
            builder.Append(Read);
            builder.Append($"{Indent}{AtlKeyword.File} {FileInfo.FilePathExpression}");
            AppendFileOptions(builder);
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");
        }
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        var connectionSnippet = GetConnectionSnippet();

        if (string.IsNullOrEmpty(connectionSnippet))
        {
            return;
        }

        builder.Append($"Read{Space}{connectionSnippet}");
    }

    /// <summary>
    /// A path expression with no extension, such as a bare variable name, is described as reading
    /// the file path from a variable. Text with an extension, such as a literal ending in
    /// sales.csv, is described as reading from that text. In both cases the options follow and the
    /// sentence ends with a period.
    /// </summary>
    protected override void OnGenerateDetailText(StringBuilder builder)
    {
        var filePath = FileInfo.FilePathExpression;

        if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
        {
            builder.Append(
                $"Read{Space}{AtlKeyword.Filepath.ToLower()}{Space}{AtlKeyword.From.ToLower()}{Space}{AtlKeyword.Variable.ToLower()}{Space}" + FileInfo.FilePathExpression);
            AppendFileOptionsToDetailText(builder);
        }
        else
        {
            Path.GetFileName(filePath.IfVerbatimRemoveDoubleQuotes())
                .SurroundWith(AtlSymbols.DoubleQuote);
            builder.Append("Read");
            builder.Append($"{AtlKeyword.From.ToLower().SurroundWith(Space)}{filePath}");
            AppendFileOptionsToDetailText(builder);
        }

        builder.Append(".");
    }

    /// <summary>
    /// Stops when VerifyFileInfo reports a problem. Otherwise the path is the computed value of the
    /// path expression as text, or null when there is none, and existence is checked against the
    /// expression's range.
    /// </summary>
    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        if (!VerifyFileInfo(script, previousCommand, FileInfo))
        {
            return;
        }
        #pragma warning disable CS8600
        string path = FileInfo.FilePath.ComputedValue?.ToString();
        #pragma warning restore CS8600
        script.VerifyFileExists(path, FileInfo.FilePath.Expression?.TextRange ?? EditorTextRange.Empty);
    }

    #region ToString

    /// <summary>
    /// The embedded form is the lowercased file keyword, a comma, Space and the path. The full form
    /// puts the title-cased read word and a Space-padded "the" in front, then adds the optional
    /// destination and a period.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        var path = FileInfo.FilePathExpression;
        var commandSubject = AtlKeyword.File.ToLower() + AtlSymbols.Comma + Space + path;
        if (IsEmbedded)
        {
            builder.Append(commandSubject);
            return builder.ToString();
        }
        var reading = SharedAtlResources.Read.ToTitleCase();
        var the = SharedAtlResources.The.ToLower().SurroundWith(Space);
        builder.Append($"{reading}{the}{commandSubject}");
        AppendOptionalDestinationDataset(builder, DestinationDataset, true);
        builder.Append(".");
        return builder.ToString();
    }
    #endregion


    #region Private Methods

    /// <summary>
    /// An Excel file adds a worksheet and then a start address, each skipped when blank; a
    /// delimited file adds one DELIMITERS clause.
    /// </summary>
    private void AppendFileOptions(StringBuilder builder)
    {
        switch (FileInfo)
        {
            case AtlExcelFileInfo excel:
                AppendWorksheet(excel);
                AppendStartAddress(excel);
                break;
            case AtlDelimitedFileInfo delimited:
                AppendDelimitedOptions(delimited);
                break;
        }

        void AppendWorksheet(AtlExcelFileInfo excel)
        {
            var worksheet = ExtractWorksheet(excel.Worksheet);

            if (!string.IsNullOrWhiteSpace(worksheet))
            {
                builder.Append($"{Indent}{AtlKeyword.Worksheet} {worksheet}");
            }
        }

        void AppendStartAddress(AtlExcelFileInfo excel)
        {
            var startAddress = GetLiteralString(excel.StartAddress);

            if (!string.IsNullOrWhiteSpace(startAddress))
            {
                builder.Append($"{Indent}{AtlKeyword.Start} {AtlKeyword.Address} {startAddress}");
            }
        }

        // Writes nothing when there are no delimiters or when both literals are null. Otherwise it
        // writes one DELIMITERS keyword, then the row part and then the column part, each only
        // when present; a file with only a column delimiter gives DELIMITERS followed by the
        // column option and its literal.
        void AppendDelimitedOptions(AtlDelimitedFileInfo delimited)
        {
            if (delimited.FileDelimiters is not { } fileDelimiters)
            {
                return;
            }

            var recordDelimiter = GetLiteralString(fileDelimiters.RowDelimiter);
            var fieldDelimiter = GetLiteralString(fileDelimiters.ColumnDelimiter);

            if (recordDelimiter == null && fieldDelimiter == null)
            {
                return;
            }

            builder.Append($"{Indent}{AtlKeyword.Delimiters}");

            if (recordDelimiter != null)
            {
                builder.Append($" {AtlDelimitedFileOptions.Row} {recordDelimiter}");
            }
            if (fieldDelimiter != null)
            {
                builder.Append($" {AtlDelimitedFileOptions.Column} {fieldDelimiter}");
            }
        }
    }

    /// <summary>
    /// Uses the same dispatch as AppendFileOptions but produces readable words. Here the delimiters
    /// use the raw constant value wrapped in double quotes rather than the quoted literal, and the
    /// field delimiter comes before the record delimiter.
    /// </summary>
    private void AppendFileOptionsToDetailText(StringBuilder builder)
    {
        switch (FileInfo)
        {
            case AtlExcelFileInfo excel:
                AppendWorksheet(excel);
                AppendStartAddress(excel);
                break;
            case AtlDelimitedFileInfo delimited:
                AppendDelimiters(delimited);
                break;
        }

        void AppendWorksheet(AtlExcelFileInfo x)
        {
            var worksheet = ExtractWorksheet(x.Worksheet);

            if (!string.IsNullOrWhiteSpace(worksheet))
            {
                builder.Append($"{Space}Worksheet:{Space}{worksheet}");
            }
        }

        void AppendStartAddress(AtlExcelFileInfo x)
        {
            var startAddress = GetLiteralString(x.StartAddress);

            if (!string.IsNullOrWhiteSpace(startAddress))
            {
                builder.Append($"{Space}Starting{Space}at{Space}{startAddress}");
            }
        }

        void AppendDelimiters(AtlDelimitedFileInfo x)
        {
            var fileDelimiters = x.FileDelimiters;
            if (fileDelimiters == null)
            {
                return;
            }

            var fieldDelimiter = fileDelimiters.ColumnDelimiter?.Value?.ToString();
            var recordDelimiter = fileDelimiters.RowDelimiter?.Value?.ToString();

            if (!string.IsNullOrWhiteSpace(fieldDelimiter))
            {
                builder.Append($"{Space}With{Space}Field{Space}Delimiter{Space}{fieldDelimiter.SurroundWith(AtlSymbols.DoubleQuote)}");
            }

            if (!string.IsNullOrWhiteSpace(recordDelimiter))
            {
                builder.Append($"{Space}and{Space}Record{Space}Delimiter{Space}{recordDelimiter.SurroundWith(AtlSymbols.DoubleQuote)}");
            }
        }
    }

    /// <summary>
    /// A constant worksheet yields its quoted literal, and any other non-null expression yields its
    /// raw source text, so only a null worksheet reaches the null arm.
    /// </summary>
    private string ExtractWorksheet(AtlExpression worksheet) => worksheet switch
    {
        { Expression: AeConstant constant } => constant.GetLiteralStringWithQuotes(),
        { RawExpressionText: var rawText } => rawText,
        _ => null,
    };

    /// <summary>
    /// A null constant gives null, which the callers treat as an absent option.
    /// </summary>
    private string GetLiteralString(AeConstant constant)
    {
        return constant?.GetLiteralStringWithQuotes();
    }
    #endregion
}
