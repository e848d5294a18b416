/*
 * Resets the window layout, but only after the user confirms the prompt; declining leaves
 * everything unchanged.
 */
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard ResetWindowLayout command.
/// </summary>
public class ResetWindowLayout : StandardCommand
{
    public ResetWindowLayout()
    {
        Category = "Window";
        Name = "ResetWindowLayout";
        Descriptor = Localizable.Commands.ResetWindowLayout;
    }

    protected override void Perform()
    {
        if (IsConfirmed(Form, Localizable.Messages.Areyousureyouwanttorestorethedefaultlayout.Text))
        {
            IdeManager.Instance.Form.ResetLayout();
        }
    }
}
