/*
 * Adds a toolbar command that runs the editor's Comment action. It is offered only when the editor
 * is focused and enabled, has a non-empty selection, and navigation is off.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandToggleComment : AtlEditorToolbarCommandBase
{
    
    public AtlEditorToolbarCommandToggleComment()
    {
        Name = "ToggleComment";
        Descriptor = Localizable.Commands.AtlEditorCommandCommentToggle;
        var image = GetImage(Localizable.Images.DataPrepEditorIconComment);
        ToolbarImage = MenuImage = image;
    }
     
    /// <summary>
    /// Null unless the IDE's selected document is a DocumentWindowDataprepWPF. When it is null,
    /// IsNavigationOn reads false.
    /// </summary>
    private DocumentWindowDataprepWPF DataPrepDocument => IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

    private bool IsNavigationOn => DataPrepDocument?.AtlEditor.IsNavigationOn ?? false;

    /// <summary>
    /// Navigation state is read from the selected document's AtlEditor, not from Editor.
    /// </summary>
    public override bool Enabled => Editor != null 
                                    && Editor.IsEditorFocused() 
                                    && Editor.IsEnabled 
                                    && !string.IsNullOrEmpty(Editor.SyntaxEditor.ActiveView.SelectedText) 
                                    && !IsNavigationOn;

    protected override void Perform()
    {
        Editor?.Comment();
    }
}
