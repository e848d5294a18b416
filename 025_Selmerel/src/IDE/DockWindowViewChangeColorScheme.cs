/*
 * One command per color scheme: Perform writes its scheme to IdeForm.VisualColorSchemaType, and
 * Checked is true when the form's current scheme equals it. Because every instance shares the
 * "ColorSchema" check group, the items act as one set of choices.
 */
using Selmerel.Localization;
using Selmerel.Services;
using QuaneniaSoftware.Windows;
using Selmerel.IDE.WPF;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DockWindowViewChangeColorScheme command.
/// </summary>
public class DockWindowViewChangeColorScheme : StandardCommand
{
    #region Constructors

    /// <summary>
    /// CommandList creates commands through Activator.CreateInstance, which needs this constructor.
    /// It leaves the scheme field at the enum's default value.
    /// </summary>
    public DockWindowViewChangeColorScheme()
    {
        Init();
    }

    public DockWindowViewChangeColorScheme(VisualThemes colorScheme, string mode)
    {
        // Init must run first, because it sets the localized descriptor that the next lines
        // replace with the mode text.
        Init();

        VisualColorSchemeType = colorScheme;
        Descriptor = new LocalizableCommand() { MenuItemText = mode };
    }

    private void Init()
    {
        Category = "View";
        Name = "ChangeColorScheme";
        Descriptor = Localizable.Commands.DockWindowViewChangeColorScheme;
        IsCheckable = true;
        CheckGroupName = "ColorSchema";
    }

    #endregion

    #region PublicProperties

    public override bool Checked => WPF.IdeForm.VisualColorSchemaType == VisualColorSchemeType;

    #endregion

    #region PrivateFields

    private readonly VisualThemes VisualColorSchemeType;

    #endregion

    protected override void Perform()
    {
        WPF.IdeForm.VisualColorSchemaType = VisualColorSchemeType;
    }
}
