/*
 * Base move command. Its Command getter calls the virtual IntializeMoveKey to set MoveKeyBase and
 * then wraps that key in an AtlMoveColumn. Subclasses override only IntializeMoveKey, and this
 * default moves the column to the start.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlMoveCommandControl : AtlCommandControlBase
{
    public AtlMoveCommandControl()
    {
        Descriptor = Localizable.Commands.AtlMove;
        var command = GetImage(Localizable.Images.Move36x36);
        ToolbarImage = command;
        MenuImage = command;
    }

    protected override bool SupportsDefaultColumn => true;

    /// <summary>
    /// Null when Nodes is empty.
    /// </summary>
    protected AtlColumn? MoveColumn => Nodes.FirstOrDefault();

    public virtual void IntializeMoveKey()
    {
        MoveKeyBase = new AtlMoveToStart(MoveColumn);
    }

    protected AtlMoveKeyBase? MoveKeyBase { get; set; }

    protected override AtlCommand Command
    {
        get
        {
            // The key is rebuilt on every read, so it always reflects the current first node.
            IntializeMoveKey();
            return new AtlMoveColumn(MoveKeyBase);
        }
    }
}
