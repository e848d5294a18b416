/*
 * Base for layout wizard commands: sets their category and holds the layout editor that
 * subclasses' Perform reads.
 */
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI;

public abstract class LayoutWizardCommandBase : CommandBaseWPF
{
    public LayoutEditorControlWPF LayoutEditorControl { get; set; }

    protected LayoutWizardCommandBase()
    {
        Category = "LayoutBuilderWizard";
    }
}
