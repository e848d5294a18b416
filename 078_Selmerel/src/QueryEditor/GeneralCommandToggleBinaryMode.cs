/*
 * A checkable command that switches the selected general editor in and out of binary mode.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class GeneralCommandToggleBinaryMode : GeneralEditorCommandBase
{
    public GeneralCommandToggleBinaryMode ()
    {
        Descriptor = Localizable.Commands.GeneralCommandToggleBinaryMode;
        var image = IconManager.GetImage(Localizable.Images.Binary16);
        ToolbarImage = image;
        MenuImage = image;
        IsCheckable = true;
    }

    #region CommandBase Properties

    /// <summary>
    /// The check state mirrors the current editor's IsBinaryMode and is false when no general
    /// editor is selected.
    /// </summary>
    public override bool Checked => GetGeneralEditor()?.IsBinaryMode ?? false;

    /// <summary>
    /// An editor with no file path, such as an unsaved document, cannot be toggled.
    /// </summary>
    public override bool Enabled => base.Enabled && !string.IsNullOrWhiteSpace(GetGeneralEditor()?.FilePath);

    #endregion

    #region Command Perform

    protected override void Perform ()
    {
        GetGeneralEditor()?.ToggleBinaryMode();
    }

    #endregion
}
