/*
 * Toolbar command that runs a named QA test function against the current dataprep document and
 * shows the results in its result grid. The parameterless constructor uses the fixed localized
 * descriptor. The string constructor names the command after the function and uses that name as
 * menu text and tooltip. Perform raises preview-started, finds the project path, runs the test,
 * then adds the returned data.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.Dataprep;

public class AtlCommandQaFunctionTest : AtlToolbarCommandBase
{
    void AssignProperties()
    {
        Descriptor = Localizable.Commands.FlowCommandPreEstimationTest;
        var icon = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public AtlCommandQaFunctionTest(string functionName)
    {
        // Perform passes Name to the test runner, so it must match the function name.
        Name = functionName;
        Descriptor = new LocalizableCommand() { MenuItemText = functionName, TooltipText = functionName };
        var icon = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public AtlCommandQaFunctionTest()
    {
        AssignProperties();
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        CurrentDocumentWindow?.AtlResultGridControl.RaisePreviewStarted();
        // With no project controller or no current path, an empty string is passed.
        var projectPath = JaldaLinContext.ProjectController?.CurrentProjectPath ?? string.Empty;

        var results = AtlPreviewManager.RunAtlTestQaFunction(Name,
            CurrentDocumentWindow?.Dataprep, projectPath, true);

        CurrentDocumentWindow?.AtlResult.AddData(results);
    }
}
