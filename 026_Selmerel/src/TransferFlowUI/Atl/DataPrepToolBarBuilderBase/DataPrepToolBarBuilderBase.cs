/*
 * Shared base for dataprep toolbar builders. Subclasses supply their buttons by overriding
 * ToolbarCommands. The Add helpers turn each ICommand into a UI command through WPFUiFactory,
 * register it with the builder's bar manager and append a link for it to the given link
 * collection.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.TransferFlowUI.Atl.DataPrepToolBarBuilderBase;
public abstract class DataPrepToolBarBuilderBase : ToolBarBuilderBase
{
    /// <summary>
    /// Each builder instance creates its own bar manager during construction.
    /// </summary>
    protected readonly ISelmerelBarManager BarManager = BaseControlFactory.CreateBarManager();

    /// <summary>
    /// This runs ToolbarCommands again on every enumeration instead of caching the result.
    /// </summary>
    public IEnumerable<AtlToolbarCommand> Commands => ToolbarCommands();

    /// <summary>
    /// Yields nothing unless a subclass overrides it.
    /// </summary>
    protected virtual IEnumerable<AtlToolbarCommand> ToolbarCommands()
    {
        yield break;
    }

    /// <summary>
    /// The bar manager is optional. A null one skips registration, but the link is still created,
    /// given the beginAGroup flag and appended.
    /// </summary>
    protected void AddCommand(ISelmerelBarCommandLinkCollection commandLinks,
        ICommand command,
        bool beginAGroup,
        ISelmerelBarManager barManager,
        SelmerelCommandType commandType)
    {
        var factory = new WPFUiFactory();

        var commandToAdd = factory.CreateCommand(commandType, command);

        barManager?.Commands.Add(commandToAdd);

        var commandLink = commandToAdd.CreateCommandLink();

        commandLink.BeginAGroup = beginAGroup;

        commandLinks.Add(commandLink);
    }

    /// <summary>
    /// Differs from AddImageButtonCommand only in the command type passed on.
    /// </summary>
    protected void AddLabelAndImageButtonCommand(ISelmerelBarCommandLinkCollection commandLinks,
        ICommand command,
        bool beginAGroup,
        ISelmerelBarManager barManager)
    {
        AddCommand(commandLinks,
            command,
            beginAGroup,
            barManager,
            SelmerelCommandType.ImageAndTextButton);
    }

    protected void AddImageButtonCommand(ISelmerelBarCommandLinkCollection commandLinks,
        ICommand command,
        bool beginAGroup,
        ISelmerelBarManager barManager)
    {
        AddCommand(commandLinks,
            command,
            beginAGroup,
            barManager,
            SelmerelCommandType.Button);
    }
}
