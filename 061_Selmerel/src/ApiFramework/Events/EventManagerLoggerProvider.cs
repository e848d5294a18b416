using Microsoft.Extensions.Logging;

namespace Selmerel.ApiFramework.Events
{
    /// <summary>
    /// Sink for logging events from the framework.
    /// </summary>
    public class EventManagerLoggerProvider : ILoggerProvider
    {
        /// <inheritdoc />
        public ILogger CreateLogger(string categoryName)
        {
            return new EventManagerLogger(categoryName);
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
