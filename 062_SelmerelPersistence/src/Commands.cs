/*
 * Records changes made to a CPTopObject's object graph as undoable commands and reverts them on
 * request. An UndoStack subscribes to the top object's value, database-value, child-insert and
 * child-delete events and turns each event into a command holding what it needs to reverse that
 * change. New commands go onto the innermost open group created by OpenNew, and CloseCurrent seals
 * that group so a later Undo reverts it as one step. While an undo runs, the root's _IsUndoing
 * flag makes the Push methods drop any events the reversal raises, so undoing records no new
 * commands.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Persistence
{

    /// <summary>
    /// Base of every undoable change: Undo passes the top object to _Undo, which each subclass
    /// overrides to reverse its own change.
    /// </summary>
    public abstract class Command
    {
        public Command()
        {
            CanUndo = true;
        }

        public bool CanUndo { get; private set; }

        public void Undo(CPTopObject obj)
        {
            _Undo(obj);
        }

        /// <summary>
        /// This base version allows one undo and throws on the next, but it takes effect only when
        /// an override calls it.
        /// </summary>
        protected virtual void _Undo(CPTopObject obj)
        {
            if (!CanUndo)
            {
                throw new CPPersistenceException(Messages.CannotUndoThisCommand.Text);
            }
            CanUndo = false;
        }
    }

    /// <summary>
    /// Reverses an element value change by writing the stored previous value back through SetValue.
    /// </summary>
    public class SetValueCommand : Command
    {
        private readonly int _ElementIndex;
        private readonly CPObject _Instance;
        private readonly object _OldValue;
        private object _NewValue;

        public SetValueCommand(CPObject instance, int elementIndex, object oldValue, object newValue)
        {
            _Instance = instance;
            _ElementIndex = elementIndex;
            _OldValue = oldValue;
            _NewValue = newValue;
        }

        protected override void _Undo(CPTopObject obj)
        {
            _Instance.SetValue(_ElementIndex, _OldValue);
        }
    }

    /// <summary>
    /// Like SetValueCommand, but restores the element's DBValue property directly instead of going
    /// through SetValue.
    /// </summary>
    public class SetDBValueCommand : Command
    {
        private readonly int _ElementIndex;
        private readonly CPObject _Instance;
        private readonly object _OldValue;
        private object _NewValue;

        public SetDBValueCommand(CPObject instance, int elementIndex, object oldValue, object newValue)
        {
            _Instance = instance;
            _ElementIndex = elementIndex;
            _OldValue = oldValue;
            _NewValue = newValue;
        }

        protected override void _Undo(CPTopObject obj)
        {
            _Instance.Elements[_ElementIndex].DBValue = _OldValue;
        }
    }

    /// <summary>
    /// Undoes an insertion by removing row _InstanceIndex from the parent's child collection at
    /// _ChildIndex, so it depends on that collection keeping the order it had when the insert was
    /// recorded.
    /// </summary>
    public class InsertChild : Command
    {
        private readonly int _ChildIndex;
        private readonly CPObject _ChildInstance;
        private readonly int _InstanceIndex;

        public InsertChild(CPObject childInstance, int childIndex, int instanceIndex)
        {
            _ChildInstance = childInstance;
            _ChildIndex = childIndex;
            _InstanceIndex = instanceIndex;
        }

        protected override void _Undo(CPTopObject obj)
        {
            _ChildInstance.Parent.Children[_ChildIndex].RemoveAt(_InstanceIndex);
        }
    }

    /// <summary>
    /// Undoes a deletion by reinserting the child at its old row and taking it out of the
    /// collection's Deleted list if it was recorded there.
    /// </summary>
    public class DeleteChild : Command
    {
        private readonly int _ChildIndex;
        private readonly CPObject _ChildInstance;
        private readonly int _InstanceIndex;

        public DeleteChild(CPObject childInstance, int childIndex, int instanceIndex)
        {
            _ChildInstance = childInstance;
            _ChildIndex = childIndex;
            _InstanceIndex = instanceIndex;
        }

        protected override void _Undo(CPTopObject obj)
        {
            var list = _ChildInstance.Parent.Children[_ChildIndex];
            list.Insert(_InstanceIndex, _ChildInstance);
            if (list.Deleted.Contains(_ChildInstance))
            {
                list.Deleted.Remove(_ChildInstance);
            }
        }
    }

    /// <summary>
    /// Acts as the root stack or as a nested group of commands; because a group is itself a
    /// Command, it can sit on its parent's stack and be undone as one unit.
    /// </summary>
    public class UndoStack : Command
    {
        /// <summary>
        /// The non-generic Stack enumerates from the most recently pushed item, which gives UndoAll
        /// its newest-first order.
        /// </summary>
        private readonly System.Collections.Stack _CommandStack = new System.Collections.Stack();

        /// <summary>
        /// The innermost open group, or null when commands go straight onto this stack; OpenNew and
        /// CloseCurrent move it.
        /// </summary>
        private UndoStack _CurrentCommand;
        /// <summary>
        /// Groups start open, and CloseCurrent clears the flag; a closed group reverts all of its
        /// commands at once.
        /// </summary>
        private bool _IsOpen = true;
        private bool _IsUndoing;
        private UndoStack _Parent;
        private CPTopObject _TopObject;

        public UndoStack(CPTopObject topObject)
        {
            _TopObject = topObject;
            // A stack without a top object receives no events and can only be filled through Push.
            if (_TopObject == null) return;
            _TopObject.ValueSet += ValueSet;
            _TopObject.DBValueSet += DBValueSet;
            _TopObject.ChildInserted += ChildInserted;
            _TopObject.ChildDeleted += ChildDeleted;
        }

        public UndoStack()
        {
            _TopObject = null;
        }

        /// <summary>
        /// Detaches the four handlers; removing a newly built delegate works because delegates for
        /// the same method and target compare equal.
        /// </summary>
        public void Unregister()
        {
            if (_TopObject != null)
            {
                _TopObject.ValueSet -= new CPElementEvent(ValueSet);
                _TopObject.DBValueSet -= new CPElementEvent(DBValueSet);
                _TopObject.ChildInserted -= new CPChildEvent(ChildInserted);
                _TopObject.ChildDeleted -= new CPChildEvent(ChildDeleted);
                _TopObject = null;
            }
        }

        public void ValueSet(CPTopObject sender, CPElementEventArgs args)
        {
            // The new value is read back from the element's current Value.
            PushSetValue(args.Instance, args.ElementIndex, args.PreviousValue,
                         args.Instance.Elements[args.ElementIndex].Value);
        }

        public void DBValueSet(CPTopObject sender, CPElementEventArgs args)
        {
            PushSetDBValue(args.Instance, args.ElementIndex, args.PreviousValue,
                           args.Instance.Elements[args.ElementIndex].DBValue);
        }

        public void ChildInserted(CPTopObject sender, CPChildEventArgs args)
        {
            // Stores the collection's ChildIndex and the row, which InsertChild later uses to find
            // and remove the child.
            PushInsertChild(args.Child, args.Collection.ChildIndex, args.Row);
        }

        public void ChildDeleted(CPTopObject sender, CPChildEventArgs args)
        {
            PushDeleteChild(args.Child, args.Collection.ChildIndex, args.Row);
        }

        protected override void _Undo(CPTopObject obj)
        {
            // Set before any branch runs, so that events raised while commands are reversed are
            // not pushed; finally clears it even when a command throws.
            _IsUndoing = true;
            try
            {
            // While a group is open, Undo is passed to that group, which reverts its latest
            // command rather than a whole sealed step.
            if (_CurrentCommand != null)
            {
                _CurrentCommand.Undo(obj);
            }
            else if (!_IsOpen)
            {
                // A closed group reverts everything it holds.
                UndoAll(obj);
            }
            else
            {
                // The command is popped only after its Undo returns, so a command whose undo
                // throws stays on the stack.
                var command = _CommandStack.Peek() as Command;
                if (command != null)
                {
                    command.Undo(obj);
                    _CommandStack.Pop();
                }
                else
                {
                    throw new CPPersistenceException(Messages.InvalidUndoStackState_CannotCallUndo.Text);
                }
            }
            }
            finally
            {
                _IsUndoing = false;
            }
        }

        /// <summary>
        /// Example: on a fresh root, OpenNew makes group G current; two value changes land in G;
        /// CloseCurrent seals G; one Undo on the root then pops G and reverts both changes.
        /// </summary>
        public void OpenNew()
        {
            // A second OpenNew before closing nests the new group inside the current one.
            var parentStack = _CurrentCommand ?? this;
            var command = new UndoStack();
            command._Parent = parentStack;
            parentStack.Push(command);
            _CurrentCommand = command;
        }

        public void CloseCurrent()
        {
            if (_CurrentCommand != null)
            {
                _CurrentCommand._IsOpen = false;
                _CurrentCommand = _CurrentCommand._Parent;
                // Getting back to the root means no group is open, so pushes go straight onto the
                // root stack again.
                if (_CurrentCommand == this) _CurrentCommand = null;
            }
        }

        public void UndoAll(CPTopObject obj)
        {
            _IsUndoing = true;
            // Runs newest first, so changes are reversed in the opposite order from the one they
            // were made in.
            foreach (Command command in _CommandStack)
            {
                command.Undo(obj);
            }
            _CommandStack.Clear();
            _IsUndoing = false;
        }

        public void PushSetValue(CPObject obj, int elementIndex, object oldValue, object newValue)
        {
            if (_IsUndoing) return;
            Push(new SetValueCommand(obj, elementIndex, oldValue, newValue));
        }

        public void PushSetDBValue(CPObject obj, int elementIndex, object oldValue, object newValue)
        {
            if (_IsUndoing) return;
            Push(new SetDBValueCommand(obj, elementIndex, oldValue, newValue));
        }

        public void PushInsertChild(CPObject child, int childIndex, int instanceIndex)
        {
            if (_IsUndoing) return;
            Push(new InsertChild(child, childIndex, instanceIndex));
        }

        public void PushDeleteChild(CPObject child, int childIndex, int instanceIndex)
        {
            if (_IsUndoing) return;
            Push(new DeleteChild(child, childIndex, instanceIndex));
        }

        /// <summary>
        /// Forwards to the current group, which pushes onto its own stack because that group's
        /// _CurrentCommand is null.
        /// </summary>
        public void Push(Command command)
        {
            if (_CurrentCommand != null)
            {
                _CurrentCommand.Push(command);
            }
            else
            {
                _CommandStack.Push(command);
            }
        }
    }
}
