using Selmerel.DataTransfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Creates the wizard's navigation commands and puts the current page's links on the wizard toolbar.
/// </summary>
public class PageCommandBuilder
{
    private IWizardControlBase _Wizard;

    public PageCommandBuilder(IWizardControlBase wizard)
    {
        _Wizard = wizard;
    }

    public ICommand CreatePreviousICommand() => Create(new WizardControlPreviousCommand());

    public ICommand CreateNextICommand() => Create(new WizardControlNextCommand());

    public ICommand CreatePreviewInputICommand() => Create(new WizardControlPreviewInputCommand());

    public ICommand CreatePreviewOutputICommand() => Create(new WizardControlPreviewOutputCommand());

    public ICommand CreateCancelICommand() => Create(new WizardControlCancelCommand());

    public ICommand CreateConfirmICommand() => Create(new WizardControlOkCommand());

    private ICommand Create(WizardCommandBase command)
    {
        command.Wizard = _Wizard;
        return command;
    }

    public void RegisterPageCommands(WPFToolbar toolBar, List<ISelmerelBarCommandLink> commandLinks)
    {
        toolBar.CommandLinks.AddRange(commandLinks.ToArray());
    }

    public void RemovePreviousPageCommands(WPFToolbar toolBar)
    {
        toolBar.CommandLinks.Clear();
        toolBar.Clear();
    }

    public void Clean()
    {
        _Wizard = null;
    }
}

/// <summary>
/// Toolbar command that moves the wizard to the previous visible page.
/// </summary>
public class WizardControlPreviousCommand : WizardCommandBase
{
    public WizardControlPreviousCommand()
    {
        Name = "WizardControlPreviousCommand";
        Descriptor = new Localization.LocalizableCommand { MenuItemText = "Back", TooltipText = "Back" };
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Previous16);
        IsAsync = true;
    }

    public override bool Enabled => !Wizard.IsLoading && !Wizard.IsFirstPage;

    protected override async Task PerformAsync()
    {
        await Wizard.BackAsync();
    }
}

/// <summary>
/// Toolbar command that moves the wizard to the next visible page.
/// </summary>
public class WizardControlNextCommand : WizardCommandBase
{
    public WizardControlNextCommand()
    {
        Name = "WizardControlNextCommand";
        Descriptor = new Localization.LocalizableCommand { MenuItemText = "Next", TooltipText = "Next" };
        MenuImage = ToolbarImage = IconManager.GetImage(Images.Next16);
        IsAsync = true;
    }

    public override bool Enabled => !Wizard.IsLoading && !Wizard.IsLastPage;

    protected override async Task PerformAsync()
    {
        await Wizard.NextAsync();
    }
}
