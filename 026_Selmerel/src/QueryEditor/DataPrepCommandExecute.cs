/*
 * F5 command that runs the test flow of the selected data-preparation document. It is enabled only
 * for a document that belongs to a project and whose ATL editor holds a non-empty query.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.QueryEditor;

public class DataPrepCommandExecute : WizardCommandBase
{
    public DataPrepCommandExecute()
    {
        Category = "QueryEditor";
        Name = "ExecuteAtl";
        Descriptor = Localizable.Commands.AtlCommandExecute;
        ToolbarImage = MenuImage = GetImage(Localizable.Images.Run16);
        ShortcutKeys.Add(AKeys.F5);
    }

    public override bool Enabled => ShouldEnable();

    private bool ShouldEnable()
    {
        var document = IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;
        var atlEditor = document?.Editor as AtlEditorWPF;

        bool isAtlDocument = document is not null;
        bool areAtlExpressionsPresent = atlEditor is not null;
        // With no ATL editor, the null-conditional comparison evaluates to false rather than
        // throwing.
        bool isEditorNotEmpty = atlEditor?.Query.Length > 0;
        bool isPartOfProject = document?.IsDocumentPartOfProject == true;

        var shouldEnable = isAtlDocument && areAtlExpressionsPresent && isEditorNotEmpty && isPartOfProject;

        return shouldEnable;
    }

    protected override void Perform()
    {
        // The document type is checked again here instead of relying on Enabled; a null
        // PreviewManager makes the command do nothing.
        if (IdeManager.Instance.SelectedDocument is not DocumentWindowDataprepWPF document) return;

        document.PreviewManager?.RunTestFlow();
    }
}
