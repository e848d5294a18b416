/*
 * Base for test commands that parse the script of the current Dataprep document. ShowCommandPanel
 * reads the query text, gets the project archive and parses the text into an AtlScriptInfo. When
 * parsing reports no errors, it builds TestingCommandInfo from the last command paired with a
 * command info's dataset, named datasets and variables. It returns early on empty text, a missing
 * project controller, parse errors, or a missing command or info. Enabled is always true here.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using System.IO;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public abstract class AtlPropertiesPanelTestCommandBase : AtlToolbarCommandBase
{
    protected AtlPropertiesPanelTestCommandBase()
    {
        Name = "Testing Method";
        Descriptor = new LocalizableCommand
        {
            MenuItemText = Name ?? "",
            TooltipText = Name ?? ""
        };
        var testCommand = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = testCommand;
        MenuImage = testCommand;
    }

    private string? ScripText { get; set; }

    private AtlScriptInfo? ScriptInfo { get; set; }

    private IArchive? ScriptArchive { get; set; }

    private AtlCommandInfo TestingCommandInfo { get; set; }

    public override bool Enabled => true;

    protected void ShowCommandPanel()
    {
        // A missing document or Dataprep turns into an empty string, which ends the method below.
        ScripText = CurrentDocumentWindow?.Dataprep?.Query ?? string.Empty;
        if(string.IsNullOrEmpty(ScripText) || JaldaLinContext.ProjectController == null) 
            return;

        ScriptArchive = JaldaLinContext.ProjectController.GetArchive();
        ScriptInfo = new AtlScriptInfo(new StringReader(ScripText), ScriptArchive);
        if (ScriptInfo.Messages.HasErrors)
            return;

        // With one command or none, the last command info is used; with more, the one before the
        // last is used. For example, infos A, B, C give B.
        var testingCommandInfo = ScriptInfo.Script.Commands.Count <= 1 ? ScriptInfo?.Script.CommandInfos.LastOrDefault() : ScriptInfo.Script.CommandInfos.SkipLast(1).LastOrDefault();
        var testingCommand = ScriptInfo?.Script.Commands.LastOrDefault();
        
        if (null == testingCommand || null == testingCommandInfo)
            return;

        TestingCommandInfo = new AtlCommandInfo(testingCommand, testingCommandInfo.Dataset, testingCommandInfo.NamedDatasets, testingCommandInfo.Variables);
    }
}
