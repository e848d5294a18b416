/*
 * File Save command bound to Ctrl+S. Reading Enabled also chooses the execution path by setting
 * IsAsync: true for a document implementing ISupportsSaveAsync that can save, false for one that
 * only implements ISupportsSave. Perform and PerformAsync cast to the matching interface, so they
 * depend on Enabled having been read for the current selection.
 */
using System;
using System.Threading.Tasks;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

public class StandardCommandSave : StandardCommand
{
    public StandardCommandSave()
    {
        Category = "File";
        Name = "Save";
        Descriptor = Localizable.Commands.Save;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Save16_Image);
        ShortcutKeys.Add(AKeys.Control | AKeys.S);
    }

    public override bool Enabled
    {
        get
        {
            if (IdeManager.Instance.SelectedDocument == null) return false;

            // The async interface is tested first, so a document supporting both is always saved
            // asynchronously.
            if (IdeManager.Instance.SelectedDocument is ISupportsSaveAsync saveableAsync && saveableAsync.CanSave)
            {
                IsAsync = true;
                return true;
            }

            if (IdeManager.Instance.SelectedDocument is ISupportsSave saveable && saveable.CanSave)
            {
                IsAsync = false;
                return true;
            }

            return false;
        }
    }

    protected override void Perform()
    {
        ((ISupportsSave)IdeManager.Instance.SelectedDocument).Save();
    }

    protected override async Task PerformAsync()
    {
        await ((ISupportsSaveAsync)IdeManager.Instance.SelectedDocument).SaveAsync();
    }
}
