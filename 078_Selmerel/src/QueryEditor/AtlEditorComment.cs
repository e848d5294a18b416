/*
 * Toggle-comment command bound to Ctrl+Shift+C that hands the work to the editor's own Comment
 * method.
 */
using Keys = System.Windows.Forms.Keys;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

public class AtlEditorComment : AtlEditorCommandBase
{
    public AtlEditorComment()
    {
        Name = "Comment";
        Descriptor = Localizable.Commands.AtlEditorCommandCommentToggle;
        ShortcutKeys.Add((AKeys)(Keys.Control | Keys.Shift | Keys.C));

        var commentImage = GetImage(Localizable.Images.Comment16_Image);
        MenuImage = commentImage;
        ToolbarImage = commentImage;
    }

    /// <summary>
    /// Available only while the editor has focus and some text is selected; an empty selection
    /// disables it.
    /// </summary>
    public override bool Enabled => AtlEditor.IsEditorFocused()
        && !string.IsNullOrEmpty(AtlEditor.SyntaxEditor.ActiveView.SelectedText);

    protected override void Perform()
    {
        AtlEditor.Comment();
    }
}
