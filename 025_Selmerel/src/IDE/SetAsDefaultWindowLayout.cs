/*
 * Calls SetDefaultLayout on the IDE form after the user confirms.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Selmerel.IDE.WPF;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Services;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard SetAsDefaultWindowLayout command.
/// </summary>
public class SetAsDefaultWindowLayout : StandardCommand
{
    public SetAsDefaultWindowLayout()
    {
        Category = "Window";
        Name = "SetAsDefaultWindowLayout";
        Descriptor = Localizable.Commands.SetAsDefaultWindowLayout;
    }

    protected override void Perform()
    {
        // The prompt is shown over the command's own Form, while the layout call goes through
        // IdeManager's form. Declining the prompt makes no change.
        if (IsConfirmed(Form, Localizable.Messages.Areyousureyouwanttosetthisasthedefaultlayout.Text))
        {
            IdeManager.Instance.Form.SetDefaultLayout();
        }
    }
}
