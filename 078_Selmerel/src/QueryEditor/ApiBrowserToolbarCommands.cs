/*
 * Two always-enabled toolbar commands for the API browser start either the standard or the AI REST
 * API import wizard. Both share a base class that sets the ApiBrowser category and a placeholder
 * icon, which each command replaces with the import icon. Perform flags user options as needing a
 * save once the wizard returns, and any exception is shown in an error box.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal abstract class ApiBrowserCommandBase : CommandBaseWPF
{
    protected ApiBrowserCommandBase()
    {
        Category = "ApiBrowser";
        ToolbarImage = MenuImage = IconManager.MissingIconImage;
    }

    /// <summary>
    /// Null when the dockable window's inner control is missing or is not an ApiBrowsersControlWPF.
    /// </summary>
    public ApiBrowsersControlWPF apiBrowserControl => IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
}

internal class ApiBrowserToolbarCommandImportApi : ApiBrowserCommandBase
{
    private ApiBrowsersControlWPF _ApiBrowsersControl;

    public ApiBrowserToolbarCommandImportApi()
    {
        Name = "ImportApiSet";
        Descriptor = Localizable.Commands.ApiBrowserCommandImportApi;
        MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ApiImport);
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            ApiBrowserBuilder.RunImportApiWizard();
            // Set whenever the wizard returns without throwing, including when the user cancels it
            // or no project is open.
            UserOptions.NeedsSaving = true;
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

internal class ApiBrowserToolbarCommandImportAIApi : ApiBrowserCommandBase
{
    private ApiBrowsersControlWPF _ApiBrowsersControl;

    public ApiBrowserToolbarCommandImportAIApi()
    {
        Name = "ImportApiSetAI";
        Descriptor = Localizable.Commands.ApiBrowserCommandImportAIApi;
        MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ApiImport);
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            ApiBrowserBuilder.RunImportUsingAIApiWizard();
            UserOptions.NeedsSaving = true;
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
