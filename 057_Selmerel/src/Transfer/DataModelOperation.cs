/*
 * Base for data transfer operations that report all status through one Progress event: plain,
 * SQL-carrying, error, warning and completion messages each go out tagged with a severity. Error
 * and warning reports also set HasErrors and HasWarnings, which nothing here clears. Cancel only
 * records the request in CancelRequested and raises Canceled, so work stops only where code checks
 * that flag.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public abstract class DataModelOperation : IDataModelOperation
    {
        public bool HasErrors { get; private set; }
        public bool HasWarnings { get; private set; }
        public event EventHandler<ProgressEventArgs> Progress;
        
        /// <summary>
        /// Stops the execution of the current operation
        /// </summary>
        public virtual void Cancel()
        {
            // The flag is set before Canceled fires, so handlers already see CancelRequested as
            // true.
            CancelRequested = true;
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        public virtual void StartTask() { }

        /// <summary>
        /// Raises progress event with message formatted with args
        /// </summary>
        /// <param name="message">Message text or format</param>
        /// <param name="args">Formatting arguments</param>
        public virtual void RaiseProgressEvent(string message, params object[] args)
        {
            // Formatting runs only when arguments are given, so a message with literal braces and
            // no args passes unchanged; ("Copied {0} rows", 12) gives "Copied 12 rows".
            string formattedMsg = args.Length > 0 ? string.Format(message, args) : message;
            Progress?.Invoke(this, new ProgressEventArgs(formattedMsg, false));
        }

        public bool CancelRequested { get; private set; }
        public virtual string Description => "Data Model Operation";
        public event EventHandler<EventArgs> Canceled;

        /// <summary>
        /// A call with just a message binds here rather than to the params overload, which would
        /// need its expanded form.
        /// </summary>
        public void RaiseProgressEvent(string message, bool completed = false, TraceSeverity severity = TraceSeverity.Info)
        {
            Progress?.Invoke(this, new ProgressEventArgs(message, completed) { Severity = severity });
        }

        public void RaiseProgressEventWithSql(string message, string sqlStatement)
        {
            Progress?.Invoke(this, new ProgressEventArgs(message, sqlStatement) { Severity = TraceSeverity.Info });
        }

        protected void RaiseErrorEvent(string message, bool completed = false)
        {
            HasErrors = true;
            // The localized prefix is joined directly to the message with no separator added.
            Progress?.Invoke(this, new ProgressEventArgs(Localizable.Messages.Error.Text + message, completed) { Severity = TraceSeverity.Error });
        }

        protected void RaiseWarningEvent(string message, bool completed = false)
        {
            HasWarnings = true;
            Progress?.Invoke(this, new ProgressEventArgs(Localizable.Messages.Warning.Text + message, completed) { Severity = TraceSeverity.Warning });
        }

        protected void RaiseCompletedEvent(string message = null)
        {
            // Only null falls back to the default text; an empty string is sent as is.
            string text = message ?? Localizable.Messages.TaskCompletedSuccessfully.Text;
            Progress?.Invoke(this, new ProgressEventArgs(text, true) { Severity = TraceSeverity.Info });
        }
    }
}
