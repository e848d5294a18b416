/*
 * An untyped CollectionBase list of commands that raises CommandAdded after each insertion,
 * whether by Add or AddRange, passing the inserted item. The indexer returns null for an item that
 * is not an ICommand.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.IDE
{
    public class CommandListEventArgs : EventArgs
    {
        public ICommand Command;

        public CommandListEventArgs(ICommand command)
        {
            Command = command;
        }
    }

    public class ModuleCommandList : CollectionBase
    {
        public event EventHandler<CommandListEventArgs> CommandAdded;

        public ICommand this[int index] => List[index] as ICommand;

        public void Add(ICommand command)
        {
            List.Add(command);
        }

        public void AddRange(IList commands)
        {
            // The foreach casts each element, so a non-command element throws InvalidCastException
            // after the earlier elements have already been added.
            foreach (ICommand command in commands)
            {
                List.Add(command);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            CommandAdded?.Invoke(this, new CommandListEventArgs(value as ICommand));
        }
    }
}
