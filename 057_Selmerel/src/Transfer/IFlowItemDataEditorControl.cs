/*
 * Editor control for an action that holds a designer context, the action, a title and commands,
 * and raises a CommandsChanged event.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataEditorControl
    {
        DesignerContext DesignerContext { get; set; }
        IFlowItemData Action { get; set; }
        ICommand[] Commands { get; }
        string Title { get; set; }

        event EventHandler CommandsChanged;
    }
}
