/*
 * Test command that asks for a text file, opens it in the project, and parses the current
 * document's script through ShowCommandPanel. It then starts a preview at the Info log level.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public class AtlCommandTestPropertyControlFromFile : AtlPropertiesPanelTestCommandBase
{
    public AtlCommandTestPropertyControlFromFile()
    {
        Name = "Test Command Property Panel From FilePath";
        Descriptor = new LocalizableCommand
        {
            MenuItemText = Name ?? "",
            TooltipText = Name ?? ""
        };
        var testCommand = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = testCommand;
        MenuImage = testCommand;
    }

    protected override void Perform()
    {
        string filePath = GetFilePath();
        // A null or empty path from the dialog ends Perform before anything is opened.
        if(string.IsNullOrEmpty(filePath))
            return;

        IdeManager.Instance.ProjectController.OpenFile(filePath);
        ShowCommandPanel();
        CurrentDocumentWindow?.PerformAsyncScriptPreview(LogLevelType.Info);
    }

    private string GetFilePath()
    {
        // Single-selection dialog for reading a text file. Its FilePath is read right after Show
        // returns.
        var flowSelectionDialog = new FileSelectionDialogWPF(FileType.TextFile, FileUsage.Read, string.Empty, false, null)
        {
            MultiSelect = false
        };
        flowSelectionDialog.Show();
        return flowSelectionDialog.FilePath;
    }
}
