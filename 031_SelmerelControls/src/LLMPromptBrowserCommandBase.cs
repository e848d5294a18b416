/*
 * Provides toolbar commands that add and remove prompts in the prompt editor control, and a
 * builder that puts them on that control's toolbar. Each command reaches the editor through
 * ContextControl. The builder creates each command from its type and sets ContextControl to its
 * editor before wrapping the command in a popup-menu link. A command is enabled only once that
 * context is set, and the remove command also needs a selected prompt.
 */
#region Using Directives

using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;

#endregion

namespace Selmerel.Controls;

#region InterpolatedRequestListBoxCommandBase

public abstract class InterpolatedPromptBrowserCommandBase : CommandBaseWPF
{
    #region Properties

    /// <summary>
    /// ContextControl is cast directly, so a context of another type throws instead of disabling
    /// the command.
    /// </summary>
    public override bool Enabled => PromptControl != null;
    public override bool PopupEnabled => Enabled;

    protected LLMInterpolatedExpressionControlWpf PromptControl => (LLMInterpolatedExpressionControlWpf)ContextControl;

    #endregion Properties

    public InterpolatedPromptBrowserCommandBase()
    {
        Category = "InterpolatedPromptBrowser";
        // The runtime type name becomes the command name; for the add command this is
        // "InterpolatedPromptBrowserCommandAddNew".
        Name = GetType().Name;
        ContextControl = PromptControl;
    }
}

#endregion

#region InterpolatedRequestListBoxCommandAddNew
public class InterpolatedPromptBrowserCommandAddNew : InterpolatedPromptBrowserCommandBase
{
    public InterpolatedPromptBrowserCommandAddNew()
    {
        Descriptor = Localizable.Commands.LLMLayoutTemplateCommandAddPrompt;

        var image = IconManager.GetImage(Localizable.Images.Add);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override void Perform()
    {
        PromptControl.AddNewPrompt();
    }
}
#endregion InterpolatedRequestListBoxCommandAddNew

#region InterpolatedRequestListBoxCommandRemove
public class InterpolatedPromptBrowserCommandRemove : InterpolatedPromptBrowserCommandBase
{
    public InterpolatedPromptBrowserCommandRemove()
    {
        Descriptor = Localizable.Commands.LLMLayoutTemplateCommandDeletePrompt;

        var image = IconManager.GetImage(Localizable.Images.Remove16);
        MenuImage = image;
        ToolbarImage = image;
    }

    /// <summary>
    /// The &amp;&amp; is evaluated left to right, so CanRemovePrompt is called only when the editor
    /// is set.
    /// </summary>
    public override bool Enabled => base.Enabled && PromptControl.CanRemovePrompt();

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        PromptControl.RemoveSelectedPrompt();
    }
}
#endregion InterpolatedRequestListBoxCommandRemove

#region InterpolatedRequestListBoxToolbarBuilder

#region LLMPromptBrowserToolbarBuilder

public class LLMPromptBrowserToolbarBuilder : ToolBarBuilderBase
{
    #region Properties

    public LLMInterpolatedExpressionControlWpf Editor { get; }
    #endregion

    #region Constructors

    public LLMPromptBrowserToolbarBuilder(LLMInterpolatedExpressionControlWpf editor)
    {
        Editor = editor;
    }

    #endregion

    #region Public Methods

    public virtual void BuildToolbar(ISelmerelToolBar toolBar)
    {
        var barManager = IdeManager.BarManager;

        toolBar.CommandLinks.Add(CreateLink(typeof(InterpolatedPromptBrowserCommandAddNew), barManager));
        toolBar.CommandLinks.Add(CreateLink(typeof(InterpolatedPromptBrowserCommandRemove), barManager));

        toolBar.BarManager = barManager;
    }

    #endregion

    #region Private Methods

    private ISelmerelBarCommandLink CreateLink(System.Type commandClass, ISelmerelBarManager barManager)
    {
        // The cast requires each type passed in to derive from
        // InterpolatedPromptBrowserCommandBase, and Activator needs a public parameterless
        // constructor.
        var command = (InterpolatedPromptBrowserCommandBase)System.Activator.CreateInstance(commandClass);
        // Setting the context after construction is what makes Enabled true for the command.
        command.ContextControl = Editor;
        
        return MakePopupMenuLink(command, barManager);
    }
    #endregion
}

#endregion LLMPromptBrowserToolbarBuilder

#endregion InterpolatedRequestListBoxToolbarBuilder
