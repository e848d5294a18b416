/*
 * Manages a set of background tasks: StartTask returns a long id that TerminateTask takes,
 * TerminateAll covers every task, and events report starts and unhandled errors.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public interface IBackgroundTaskManager
    {
        IEnumerable<IBackgroundTask> Tasks { get; }

        void TerminateTask(long taskId);

        /// <summary>
        /// Terminates all tasks in the collection.
        /// </summary>
        void TerminateAll();

        long StartTask(IBackgroundTask task);

        event EventHandler<UnhandledErrorEventArgs> UnhandledException;

        event EventHandler<BackgroundTaskEventArgs> TaskStarted;
    }
}
