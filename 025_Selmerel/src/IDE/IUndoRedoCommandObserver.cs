using System;

namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a notification class that provides information about the state of
    /// the undo and redo queues.
    /// </summary>
    public interface IUndoRedoCommandObserver
    {
        /// <summary>
        /// Notifies the subscriber that the state of the undo and redo queues has
        /// been updated.
        /// </summary>
        event EventHandler<EventArgs> UndoRedoUpdated;

        /// <summary>
        /// Returns a collection containing the string descriptions of the commands on
        /// the undo queue.
        /// </summary>
        string[] GetUndoCommands();
        /// <summary>
        /// Returns a collection containing the string descriptions of the commands on
        /// the redo queue.
        /// </summary>
        string[] GetRedoCommands();
    }
}
