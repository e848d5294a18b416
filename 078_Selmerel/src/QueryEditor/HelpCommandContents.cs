/*
 * An always-enabled help command that opens the help page in a titled browser view. Both the
 * address and the title come from whitelabel settings when those are set, and from fixed fallbacks
 * otherwise.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class HelpCommandContents : CommunityCommandBase
{
    public HelpCommandContents ()
    {
        Name = "Help";
        Descriptor = Localizable.Commands.HelpCommandContents;
        var image = IconManager.GetImage(Localizable.Images.Help16);
        MenuImage = image;
        ToolbarImage = image;
    }
    
    /// <summary>
    /// Base and relative URL are joined only when both are non-null. If either is missing, the
    /// fixed default address is used instead of a partial one.
    /// </summary>
    private string HelpUrl =>
        WhitelabelContext.Instance.Settings.DefaultHelpUrl != null && WhitelabelContext.Instance.Settings
            .DefaultHelpUrlBase != null
            ? WhitelabelContext.Instance.Settings.DefaultHelpUrlBase + WhitelabelContext.Instance.Settings
                .DefaultHelpUrl
            : "https://documentation.product.example";

    /// <summary>
    /// The title is the application text plus the localized tooltip of this command, for example
    /// "App Help" when ApplicationText is "App".
    /// </summary>
    private string HelpTitle =>
        WhitelabelContext.Instance.Settings.ApplicationText != null
            ? WhitelabelContext.Instance.Settings.ApplicationText + " " +
              Localizable.Commands.HelpCommandContents.TooltipText
            : "Data Pipeline Builder Help";

    #region CommandBase Properties

    public override bool Enabled => true;

    #endregion

    #region Command Perform

    protected override void Perform ()
    {
        OpenURL(HelpUrl, HelpTitle);
    }

    #endregion
}
