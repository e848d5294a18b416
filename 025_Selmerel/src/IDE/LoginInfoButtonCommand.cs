/*
 * A toolbar login button whose text shows the logged-in user's name, or the localized Login string
 * when nobody is logged in. SetChecked refreshes that text and redraws the IDE's user toolbar,
 * while SetEnabled does nothing.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE;

[DebuggerDisplay("{GetType().Name} {FullName}")]
public class LoginInfoButtonCommand : ToolBarLoginInfoButtonCommand, IToolBarButton
{
    public LoginInfoButtonCommand(ICommand command)
        : base(command)
    { }

    public LoginInfoButtonCommand(string category, string name)
        : base(category, name)
    {
        this.Image = IconManager.GetImage(Localizable.Images.Login_Id);
    }

    public LoginInfoButtonCommand(string category, string name, ICommand command)
        : base(category, name, command)
    {
    }

    public void SetChecked()
    {
        Text = JaldaLinContext.IsUserLoggedIn ? JaldaLinContext.Client.UserContext.Name : Localizable.Strings.Login;
        InvalidateUserToolBar();
    }

    private static void InvalidateUserToolBar()
    {
        // Does nothing while the manager or its user toolbar is null.
        IdeManager.Instance?.UserToolBar?.Invalidate();
    }

    public void SetEnabled()
    {
        
    }
}
