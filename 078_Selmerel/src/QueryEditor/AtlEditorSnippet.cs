/*
 * Toolbar command built around one code snippet, taking its menu text, descriptor and tooltip from
 * the snippet's name.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.QueryEditor;

public class AtlEditorSnippet : AtlToolbarCommandBase
{
    public AtlEditorSnippet()
    {
        Name = "AtlEditorSnippet";
        Descriptor = Localizable.Commands.AddSnippetFor;
    }

    /// <summary>
    /// A null SnippetName leaves Name and TooltipText null rather than throwing.
    /// </summary>
    public AtlEditorSnippet(AtlCodeSnippetBase snippet)
    {
        Snippet = snippet;
        
        Name = snippet.SnippetName?.MenuItemText;
        Descriptor = snippet.SnippetName;
        TooltipText = snippet.SnippetName?.TooltipText;

        var commentImage = GetImage(Localizable.Images.Comment16_Image);
        MenuImage = commentImage;
        ToolbarImage = commentImage;
    }

    private AtlCodeSnippetBase Snippet { get; }

    /// <summary>
    /// The parameterless constructor never sets Snippet, so a command built that way always reports
    /// itself disabled.
    /// </summary>
    public override bool Enabled => Snippet is not null;

    protected override void Perform()
    {
    }
}
