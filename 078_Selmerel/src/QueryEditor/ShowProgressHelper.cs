/*
 * Base progress operation that tracks a cancel request and raises Progress and Canceled events.
 * Cancel sets the flag before raising Canceled, so handlers see it already set.
 */
using System;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public abstract class ShowProgressHelper : IShowProgressOperation
{
    public bool CancelRequested { get; protected set; }
    public event EventHandler<ProgressEventArgs> Progress;
    public event EventHandler<EventArgs> Canceled;

    public virtual void Cancel()
    {
        CancelRequested = true;
        Canceled?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Does nothing by default, and subclasses override it to do their work.
    /// </summary>
    public virtual void Start()
    {
    }

    public virtual string Description => Localization.Localizable.Controls.ProgressOperation;

    public virtual void RaiseProgressEvent(string message, params object[] args)
    {
        // The message is formatted only when arguments are given, so text with braces but no
        // arguments passes through unchanged. These messages are never marked as completed.
        var formattedMessage = args.Length > 0 ? string.Format(message, args) : message;
        Progress?.Invoke(this, new ProgressEventArgs(formattedMessage, false));
    }

    public virtual void RaiseProgressEvent(string message, bool completed = false)
    {
        Progress?.Invoke(this, new ProgressEventArgs(message, completed));
    }
}
