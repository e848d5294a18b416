/*
 * Full-screen toggle bound to Shift+Alt+Enter. Checked reports whether the IDE form is in
 * full-screen mode, and Perform flips the form between FullScreen and Standard.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace Selmerel.IDE;

/// <summary>
///   Represents a standard DockWindowViewFullScreen command.
/// </summary>
public class DockWindowViewFullScreen : StandardCommand
{
    public DockWindowViewFullScreen()
    {
        Category = "View";
        Name = "FullScreen";
        Descriptor = Localizable.Commands.DockWindowViewFullScreen;
        ShortcutKeys.Add(AKeys.Shift | AKeys.Alt | AKeys.Enter);

        IsCheckable = true;
    }

        public override bool Checked => IdeManager.Instance.Form.ScreenMode == ScreenMode.FullScreen;

    /// <summary>
    /// Performs the execution of this command.
    /// </summary>
    protected override void Perform()
    {
        // Any mode other than FullScreen switches to FullScreen; only FullScreen goes back to
        // Standard.
        IdeManager.Instance.Form.ScreenMode = IdeManager.Instance.Form.ScreenMode == ScreenMode.FullScreen ? ScreenMode.Standard : ScreenMode.FullScreen;
    }
}
