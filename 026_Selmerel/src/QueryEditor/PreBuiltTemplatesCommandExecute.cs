/*
 * Always-enabled AI command that opens a new pre-built agent document and reports any creation
 * failure in an error dialog.
 */
using System;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI;
namespace Selmerel.QueryEditor;

public class PreBuiltTemplatesCommandExecute: WizardCommandBase
{
    public PreBuiltTemplatesCommandExecute()
    {
        // Replaces the Wizard category set by the base constructor, which runs first.
        Category = "AI";
        Name = "PreBuiltTemplates";
        Descriptor = Localizable.Commands.PreBuiltTemplatesCommandExecute;

        var imageSource = IconManager.GetImage(Localizable.Images.AiFlowAgent);

        MenuImage = imageSource;
        ToolbarImage = imageSource;
    }

    public override bool Enabled
    {
        get
        {
            return true;
        }
    }

    protected override void Perform()
    {
        try
        {
            // The document type is passed as its class name through nameof.
            IdeManager.Instance.CreateDocument(nameof(DocumentWindowPreBuildAgent), true);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
