/*
 * Saves every open document window that can save. It is enabled when any window implements
 * ISupportsSave, even if none reports CanSave.
 */
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard save all command.
/// </summary>
public class StandardCommandSaveAll : StandardCommand
{
    public StandardCommandSaveAll()
    {
        Category = "File";
        Name = "SaveAll";
        Descriptor = Localizable.Commands.SaveAll;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.SaveAll16_Image);
    }

    public override bool Enabled => base.Enabled && IdeManager.Instance.DockManagerDocumentWindows.Any(w => w is ISupportsSave);

    protected override void Perform()
    {
        foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
        {
            // Windows that report CanSave as false are skipped, and the result of each Save is
            // ignored.
            if (window is ISupportsSave winSave && winSave.CanSave)
            {
                (window as ISupportsSave)?.Save();
            }
        }
    }
}
