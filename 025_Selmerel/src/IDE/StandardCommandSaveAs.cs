/*
 * Save As for the selected document. It is enabled only when the document implements
 * ISupportsSaveAs and reports CanSave, and Perform then calls its SaveAs.
 */
using System.Windows; 
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard SaveAs command.
/// </summary>
public class StandardCommandSaveAs : StandardCommand
{
    public StandardCommandSaveAs()
    {
        Category = "File";
        Name = "SaveAs";
        Descriptor = Localizable.Commands.SaveAs;
    }

    public override bool Enabled => 
        IdeManager.Instance.SelectedDocument is ISupportsSaveAs && ((ISupportsSave)IdeManager.Instance.SelectedDocument).CanSave;

    protected override void Perform()
    {
        ((ISupportsSaveAs)IdeManager.Instance.SelectedDocument).SaveAs();
    }
}
