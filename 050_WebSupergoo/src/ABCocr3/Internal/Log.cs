/*
 * Writes messages to the Windows event log through one lazily created EventLog shared by all
 * methods. Every write path swallows exceptions, so logging never throws to callers. UniqueError
 * adds de-duplication and a cap on distinct messages, guarded by the same lock that guards
 * creation of the log.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides logging.
    /// </summary>
    static class Log
    {
        private static EventLog _Log = null;
        private static System.Collections.Generic.List<string> _Errors = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The type object of Log serves as the shared lock for _Errors and _Log.
        /// </summary>
        private static object _Lock()
        {
            return typeof(Log);
        }

        /// <summary>
        /// Logs an error the first time it occurs.
        /// </summary>
        public static void UniqueError(string message)
        {
            UniqueError(message, string.Empty);
        }

        /// <summary>
        /// Logs an error the first time it occurs, with optional details.
        /// </summary>
        public static void UniqueError(string message, string details)
        {
            // Only message is the key, so the same message with different details is logged once.
            // At most 15 distinct messages are written: with 14 already held, the new one is
            // added, count + 1 is 15, and a closing notice follows it. Later calls return at the
            // Count check.
            int count;
            lock (_Lock())
            {
                count = _Errors.Count;
                if (_Errors.Count >= 15)
                    return;
                if (_Errors.Contains(message))
                    return;
                _Errors.Add(message);
            }
            // The write happens outside the lock, so a slow event-log write does not block other
            // callers.
            Error(message + details);
            if (count + 1 >= 15)
            {
                Error(h.bz(146977277));
            }
        }

        /// <summary>
        /// Logs an error to the eventlog.
        /// </summary>
        public static void Error(string message)
        {
            _Write(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Logs a succcess to the eventlog.
        /// </summary>
        public static void Success(string message)
        {
            _Write(message, EventLogEntryType.SuccessAudit);
        }

        /// <summary>
        /// Logs the details of an exception to the eventlog.
        /// </summary>
        public static void ExceptionDetails(Exception ex)
        {
            try
            {
                // A null exception throws here and is swallowed like any formatting failure.
                string texterror = string.Format(h.bz(146977181), ex.Source, ex.Message, ex.StackTrace);
                _Write(texterror, EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        [EventLogPermission(SecurityAction.Assert, PermissionAccess = EventLogPermissionAccess.Write)]
        private static void _Write(string message, EventLogEntryType logtype)
        {
            try
            {
                EventLog log = _GetLog();
                log.WriteEntry(message, logtype);
            }
            catch
            {
            }
        }

        [EventLogPermission(SecurityAction.Assert, PermissionAccess = EventLogPermissionAccess.Write)]
        private static EventLog _GetLog()
        {
            if (_Log != null) return _Log;
            lock (_Lock())
            {
                if (_Log != null)
                    return _Log;
                string logsource = h.bz(146976837);
                bool exists;
                try
                {
                    // Without permission to query sources, the source is treated as missing and
                    // creation is attempted. If that throws, _Log stays null, _Write swallows the
                    // exception, and the next write tries again.
                    exists = EventLog.SourceExists(logsource);
                }
                catch (System.Security.SecurityException)
                {
                    exists = false;
                }
                if (!exists) EventLog.CreateEventSource(logsource, h.bz(146976842));

                _Log = new EventLog(h.bz(146976842), h.bz(146976804), logsource);
            }
            return _Log;
        }
    }
}
