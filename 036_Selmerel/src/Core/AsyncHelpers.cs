using System.Runtime.ExceptionServices;

namespace Selmerel.Core;

public class AsyncHelpers
{
    /// <summary>
    /// Uses Task.Run to execute a task synchronously. 
    /// </summary>
    /// <typeparam name="TResult">Type of result expected</typeparam>
    /// <param name="function">Function to be executed</param>
    public static TResult RunSyn<TResult>(Func<TResult> function, CancellationToken cancellationToken = default)
    {
        return Start(function, cancellationToken).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Uses Task.Run to execute a task synchronously. 
    /// </summary>
    /// <param name="action">Action to be executed</param>
    public static void RunSync(Action action, CancellationToken cancellationToken = default)
    {
        Task.Run(action, cancellationToken).ConfigureAwait(false).GetAwaiter().GetResult();
    }


    /// <summary>
    /// Uses Task.Run to execute a task asynchronously. 
    /// </summary>
    /// <typeparam name="TResult">Type of result expected</typeparam>
    /// <param name="function">Function to be executed</param>
    /// <returns>Task<TResult> containing result after execution </returns>
    public static Task<TResult> Run<TResult>(Func<Task<TResult>> function, CancellationToken cancellationToken = default)
    {
        return Task.Run(function, cancellationToken);
    }

    /// <summary>
    /// Uses Task.Run to execute a task synchronously. 
    /// </summary>
    /// <param name="action">Action to be executed</param>
    public static void RunAndWait(Func<Task> action, CancellationToken cancellationToken = default) 
    {
        Task.Run(action, cancellationToken).ConfigureAwait(false).GetAwaiter().GetResult();
    }
    /// <summary>
    /// Runs and waits for the provided action to complete synchronously
    /// </summary>
    /// <param name="action">Action to be executed</param>
    public static void RunAndWait(Action action, CancellationToken cancellationToken = default)
    {
        Task.Run(action, cancellationToken).ConfigureAwait(false).GetAwaiter().GetResult();
    }


    /// <summary>
    /// Runs some action synchronously and return its result. If some exception is thrown inside the
    /// action, catch it and rethrow it.
    /// </summary>
    public static TResult RunAndResult<TResult>(Func<Task<TResult>> function, CancellationToken cancellationToken = default)
    {
        return Task.Run(async () =>
        {
            try
            {
                var result = await function().ConfigureAwait(false);
                return result;
            }
            catch (Exception e)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
                return default;
            }
        }, cancellationToken).GetAwaiter().GetResult();
    }

    public void Run(Action  action, CancellationToken cancellationToken = default)
    {
        Task.Run(action, cancellationToken);   
    }

    ///<summary>
    /// This function uses Task.Run internally, but it does not block the calling thread.  
    /// It is equivalent to <code>Task.Run(function)</code>.
    ///</summary>
    /// <typeparam name="TResult">Type of result expected</typeparam>
    /// <param name="function">Function to be executed</param>
    /// <returns>Task<TResult> containing result after executing function</returns>
    public static Task<TResult> Start<TResult>(Func<TResult> function, CancellationToken cancellationToken = default)
    {
        var task = Task.Run(function, cancellationToken);
        task.ConfigureAwait(false);
        return task;
    }

    public static Task Start(Action action, CancellationToken cancellationToken = default)
    {
        var task = Task.Run(action, cancellationToken);
        task.ConfigureAwait(false);  
        return task;
    }

    ///Starts a task by calling Task.Start().
    public static void Start<TResult>(Task<TResult> task)
    {
        task.Start();
        task.ConfigureAwait(false);
    }
}
