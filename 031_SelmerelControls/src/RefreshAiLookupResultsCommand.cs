/*
 * Toolbar and menu command that asks the AI lookup results control to reload. Its icon and
 * descriptor come from localized resources. The builder assigns the target control after the
 * command is created.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class RefreshAiLookupResultsCommand : CommandBaseWPF
{
    public RefreshAiLookupResultsCommand()
    {
        Category = "AiLookupCommand";
        var imageSource = IconManager.GetImage(Localizable.Images.Refresh16);
        ToolbarImage = imageSource;
        MenuImage = imageSource;
        Descriptor = Localizable.Commands.AiLookupCommandRefreshResults;
    }

    public AiLookupResultsControlWpf AiLookupResultsControl { get; set; }
    
    public override bool PopupEnabled => true;

    /// <summary>
    /// With no control assigned, the command does nothing.
    /// </summary>
    protected override void Perform()    
        => AiLookupResultsControl?.RefreshResults();
}
