/*
 * Builds two script commands from a report model's paths and deposits them into a data-prep
 * document. The first declares a string variable that holds the source path. The second reads from
 * a shared source, passes that variable in as a parameter and selects through a wildcard prefixed
 * with the layout path. RefreshCommandsList must run before DepositTransactions, because Commands
 * starts empty and depositing only walks whatever list is current. PerformScriptPreview works on
 * the IDE's selected document, which need not be WindowFile.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Parsers.Aql;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.IDE;

namespace Selmerel.Transfer;

/// <summary>
/// Adapter class responsible to transform the report model data into a dataprep script.
/// </summary>
public class AdapterReportModelToDataPrep
{
    private DocumentWindowFileWPF WindowFile { get; set; }
    private string SourcePath { get; set; }
    private string SharedActionPath { get; set; }
    private string LayoutPath { get; set; }
    private static string SharedSourcesFolderName => "Shared Sources";
    private static string SharedActionFileExtension => FileType.SRC.GetDescription();

    /// <summary>
    /// Replaced as a whole on each refresh, so deposits never repeat commands from an earlier
    /// refresh.
    /// </summary>
    private List<AtlCommand> Commands { get; set; } = [];

    /// <summary>
    /// Read again on each access, and null when the selected document is not a data-prep window.
    /// </summary>
    private DocumentWindowDataprepWPF CurrentDocumentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

    public AdapterReportModelToDataPrep(DocumentWindowFileWPF windowFile, string sourcePath, string sharedActionPath, string layoutPath)
    {
        WindowFile = windowFile;
        SourcePath = sourcePath;
        SharedActionPath = sharedActionPath;
        LayoutPath = layoutPath;
    }

    public void RefreshCommandsList()
    {
        // The bracketed name both names the variable and names the read's parameter. The
        // unbracketed "Filepath" becomes the "@Filepath" value expression that points back to it.
        string squaredFilePath = "Filepath".SurroundWithSquareBrackets();

        // The variable comes before the read, so it is deposited first.
        Commands =
        [
            BuildAtlVariable(squaredFilePath),
            BuildAtlReadFromSource(squaredFilePath, "Filepath")
        ];
    }

    public void DepositTransactions()
    {
        // Any other kind of window makes this do nothing.
        if (WindowFile is not DocumentWindowDataprepWPF dataPrepDocument) return;

        // Preview is off while the commands are deposited one by one, and is turned on again only
        // after the last one.
        dataPrepDocument.ShouldRunPreview = false;

        Commands.ForEach(command =>
        {
            dataPrepDocument.DepositTransaction(command);
        });

        dataPrepDocument.ShouldRunPreview = true;
    }

    private AtlReadFromSource BuildAtlReadFromSource(string squaredFilePath, string filePathVariable)
    {
        // A missing shared action path or layout path gives a read with an empty identifier, no
        // query and no parameters.
        if (string.IsNullOrWhiteSpace(SharedActionPath)) return new AtlReadFromSource(new AeIdentifier(string.Empty), null);

        if (string.IsNullOrWhiteSpace(LayoutPath)) return new AtlReadFromSource(new AeIdentifier(string.Empty), null);

        // Keeps the path from "Shared Sources" onward and removes spaces. If the folder name isn't
        // there, this returns a read with an empty identifier and no query.
        int sharedSourcesIndex = SharedActionPath.LastIndexOf(SharedSourcesFolderName, StringComparison.Ordinal);

        if (sharedSourcesIndex < 0) return new AtlReadFromSource(new AeIdentifier(string.Empty), null);

        // The slice keeps the folder name itself. For example, "C:\Proj\Shared
        // Sources\Sales\Orders.src" becomes "SharedSources\Sales\Orders.src", with spaces removed
        // from the whole remainder.
        string inputLayoutPath =
            SharedActionPath[
                    sharedSourcesIndex..]
                .Replace(" ", string.Empty);

        // The select has a single double-wildcard item whose prefix is the layout path.
        AtlAqlQuery query = new AtlAqlQuery(new()
        {
            Select = new()
            {
                Items = [new AqlSelectItemDoubleWildCard() { Prefix = new AeIdentifier(LayoutPath) }]
            }
        });

        var readFromSource = new AtlReadFromSource(new AeIdentifier(inputLayoutPath), query);

        var readFromSourceParameter = new AtlSourceActionParameter(
            new AeIdentifier(squaredFilePath),
            new AtlExpression(new AeIdentifier("@" + filePathVariable)));

        // The bracketed parameter takes the value of "@Filepath", the variable built by
        // BuildAtlVariable.
        readFromSource.Parameters.Add(readFromSourceParameter);

        return readFromSource;
    }

    private AtlVariable BuildAtlVariable(string squaredFilePath)
    {
        return new AtlVariable(new AeIdentifier(squaredFilePath))
        {
            DataType = new AtlDataType(DataType.String),
            ValueExpression = new AtlExpression(new AeIdentifier(SourcePath.TurnIntoVerbatimString()))
        };
    }

    public void PerformScriptPreview()
    {
        // The thread is started and never joined. The null-conditional calls make it do nothing
        // when no data-prep document or preview manager is present.
        var thread = new Thread(() =>
        { CurrentDocumentWindow?.PreviewManager?.RunPreview(LogLevelType.Info); });

        thread.Start();
    }
}
