/*
 * Turns framework log calls into debug events on the global event manager. Each enabled entry is
 * formatted with the caller's formatter, and the text is raised as a DebugLogEvent whatever its
 * level.
 */
using System;
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Selmerel.ApiFramework.Events
{
    /// <summary>
    /// Sends logging messages to the Selmerel event manager.
    /// </summary>
    public class EventManagerLogger : ILogger
    {
        private readonly string categoryName;

        /// <summary>
        /// Initializes a new instance of <see cref="EventManagerLogger"/>.
        /// </summary>
        /// <param name="categoryName"></param>
        public EventManagerLogger(string categoryName)
        {
            this.categoryName = categoryName;
        }

        /// <inheritdoc />
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        /// <inheritdoc />
        public bool IsEnabled(LogLevel logLevel)
        {
            // Debug and every higher level pass, including None because its value is the highest,
            // so only Trace is filtered out.
            return logLevel >= LogLevel.Debug;
        }

        /// <inheritdoc />
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
            Func<TState, Exception, string> formatter)
        {
            // Without a formatter there is no way to build the text, so the entry is dropped.
            if (!IsEnabled(logLevel) || formatter == null)
                return;

            var message = formatter(state, exception);

            // Only the formatted text reaches the event; the level, event id and exception are
            // carried only as far as the formatter put them into the message.
            JaldaLinContext.EventManager.RaiseEvent(
                new Selmerel.DataContracts.Events.DebugLogEvent(message));
        }
    }
}
