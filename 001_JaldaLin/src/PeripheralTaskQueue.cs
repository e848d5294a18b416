using System.Collections.Generic;

namespace JaldaLin
{
    /// <summary>
    /// Runs peripheral tasks one at a time: DequeueTask makes the next task pending, and it stays pending
    /// until TaskFinished hands its result to the task's completion source.
    /// </summary>
    public class PeripheralTaskQueue
    {
        private const string TAG = "Connection/PeripheralTaskQueue";

        private readonly Queue<PeripheralTask> _tasks = new Queue<PeripheralTask>();
        private readonly object _locker = new object();

        public PeripheralTask TaskPending { get; private set; }

        public void Enqueue(PeripheralTaskType type, byte[] data, object tcs)
        {
            lock (_locker)
            {
                _tasks.Enqueue(new PeripheralTask(type, data, tcs));
            }
        }

        /// <summary>
        /// Returns null when no task waits; otherwise the returned task becomes the pending one.
        /// </summary>
        public PeripheralTask DequeueTask()
        {
            lock (_locker)
            {
                if (_tasks.Count == 0)
                    return null;

                TaskPending = _tasks.Dequeue();
                return TaskPending;
            }
        }

        /// <summary>
        /// Completes the pending task with the result (the default of the source's type when the result
        /// does not fit it) and clears it.
        /// </summary>
        public void TaskFinished(object result = null)
        {
            PeripheralTask task;

            lock (_locker)
            {
                task = TaskPending;
                TaskPending = null;
            }

            if (task?.Tcs == null)
                return;

            Logger.Info(TAG, $"task:{task}, result:{result}");

            var tcsType = task.Tcs.GetType();
            var resultType = tcsType.IsGenericType ? tcsType.GetGenericArguments()[0] : typeof(object);
            var value = result != null && resultType.IsInstanceOfType(result)
                ? result
                : (resultType.IsValueType ? System.Activator.CreateInstance(resultType) : null);

            tcsType.GetMethod("TrySetResult")?.Invoke(task.Tcs, new[] { value });
        }

        /// <summary>
        /// Drops the queued tasks and the pending one without resolving their completion sources.
        /// </summary>
        public void Clear()
        {
            lock (_locker)
            {
                _tasks.Clear();
                TaskPending = null;
            }
        }
    }
}
